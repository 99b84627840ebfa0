using UnityEngine;
using System.Collections;

public class PanelLogo : MonoBehaviour
{
	GameObject Dialog;
	GameObject anchor;

	int isAgree;

	void Start ()
	{
		anchor = GameObject.Find("Anchor");
		isAgree = GlobalGameData.LoadIsAgreed();
		StartCoroutine(setup());
	}

	/// <summary>
	/// Matches the 3-second wait in PanelGARRIREXLogo before the fade. A player who has not agreed
	/// stays here on the agreement dialog.
	/// </summary>
	IEnumerator setup ()
	{
		yield return new WaitForSeconds(0.1f);
		Input.enabled = true;
		
		yield return new WaitForSeconds(2.9f);

		yield return StartCoroutine (Fade.Instance.startIn ());
		
		if (isAgree == 1)
		{
			Application.LoadLevel("Title");
		}
		// ダイアログ表示
		else
		{
			Dialog = transform.Find("PanelAgreeDialog").gameObject;
			Dialog.SetActive(true);
		}
	}
	
	void Update ()
	{
		///Skip
		if(Input.GetMouseButtonDown(0) && isAgree == 1)
		{
			Debug.Log("Skip BrisanexLogo");
			Application.LoadLevel("Title");
		}
	}

	/// <summary>
	/// Loading starts right away, so the sound effect may be cut off by the scene change.
	/// </summary>
	void AgreeClicked()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		// 許可フラグ上げ
		GlobalGameData.SaveAgreed();
		// ロード開始
		Application.LoadLevel("Title");
	}

	void AcceptableUsePolicyClick ()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

		// 利用規約ページへ飛ばす
		StartCoroutine(NetworkController.Instance.Example_ClickLinkUserPolicy (anchor.transform));
	}
}
