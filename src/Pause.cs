/*
 * Runs the pause window. Start finds the Check and CheckAgain children and points every child
 * UIButton's UIButtonMessage at this object's "button" method, and Check is shown first. Pressing
 * the stage-select button swaps in the CheckAgain confirmation. OK there leaves for StageSelect,
 * and NO goes back to Check. Replay and Escape resume play by setting timeScale to 1 and hiding
 * PauseWindow. mCorrection records how many times SetUp's loop ran, and resuming counts it back to
 * zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pause : MonoBehaviour
{
	GameObject CheckAgainObj;
	GameObject CheckObj;
	int mCorrection;
	
	// Use this for initialization
	void Start ()
	{
		CheckObj = transform.Find ("Check").gameObject;
		CheckAgainObj = transform.Find ("CheckAgain").gameObject;
		
		UIButton[] buttons = transform.GetComponentsInChildren<UIButton> ();
		foreach (UIButton b in buttons) {
			// A button without a UIButtonMessage gets one added, so every child button reports its
			// clicks here.
			UIButtonMessage message = b.gameObject.GetComponent<UIButtonMessage> ();
			
			if (message == null)
				message = b.gameObject.AddComponent<UIButtonMessage> ();
			
			message.target = this.gameObject;
			message.functionName = "button";
		}
		
		CheckObj.SetActive (true);
		CheckAgainObj.SetActive (false);
	}
	
	public void SetUp()
	{
		while(Input.m_animCount > 0)
		{
			mCorrection++;
			Input.enabled = true;
			Debug.Log(mCorrection);
		}
	}
	
	/// <summary>
	/// UIButtonMessage calls this by the name "button", so the method must keep that name. The
	/// pressed GameObject's name picks the case, and any other name does nothing.
	/// </summary>
	private IEnumerator button (GameObject button)
	{
		switch (button.name) {
			case "Button_GotoSelectStage" :
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_00_Common00));
				CheckAgainObj.SetActive (true);
				CheckObj.SetActive (false);
				break;
			case "Button_Replay" :
				GlobalGameData.pauseFlag = true;
				Time.timeScale = 1;							//ゲーム進めます
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_01_Common01));
				GameObject.Find ("PauseWindow").SetActive (false);
				// Each step sets Input.enabled to false until the count that SetUp built up
				// reaches zero.
				while(mCorrection != 0)
				{
					mCorrection--;
					Input.enabled = false;
					Debug.Log(mCorrection);
				}
				break;
			case "Button_OK" :
				// Pause画面におけるステージへ戻るボタンを押したときのみTimeScaleを１に戻す
				Time.timeScale = 1;
				GlobalGameData.pauseFlag = true;
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_00_Common00));
				
				// ステージ選択画面へ戻るためにエピソード選択画面を識別
				GlobalGameData.SaveInvokerEpisodeWindowNum(GlobalGameData.INVOKER_EPISODE_WINDOW.game);
				
				// ラベルテクスチャを開放
				Resources.UnloadUnusedAssets();
				
				Application.LoadLevel ("StageSelect");
				break;
			case "Button_NO" :
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_01_Common01));
				CheckAgainObj.SetActive (false);
				CheckObj.SetActive (true);
				break;
		}
		yield return null;
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// With the confirmation hidden, Escape acts like Replay. With it showing, Escape acts
			// like NO.
			if (!(CheckAgainObj.activeSelf))
			{
				GlobalGameData.pauseFlag = true;
				Time.timeScale = 1;							//ゲーム進めます
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_01_Common01));
				GameObject.Find ("PauseWindow").SetActive (false);
				while(mCorrection != 0)
				{
					mCorrection--;
					Input.enabled = false;
					Debug.Log(mCorrection);
				}
			}
			else
			{
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_01_Common01));
				CheckAgainObj.SetActive (false);
				CheckObj.SetActive (true);
			}
		}
	}
}
