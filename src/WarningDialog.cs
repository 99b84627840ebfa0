/*
 * Shows a restore warning once: a stored WarningRestore of 1 hides it on later starts, and every
 * close path stores that value.
 */
using UnityEngine;
using System.Collections;


public class WarningDialog : MonoBehaviour {
	private GameObject messageDialog;
	private UILabel messageLabel;

	void Start () {
		messageDialog = transform.Find("MessageDialog").gameObject;
		if(PlayerPrefs.GetInt("WarningRestore") == 1){
			messageDialog.SetActive(false);
		}
	}
	
	/// <summary>
	/// エスケープキー処理
	/// </summary>
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape) == true) {
			StartCoroutine(CloseDialog());
		}
	}

	/// <summary>
	/// ボタン　
	/// </summary>
    private IEnumerator Button(GameObject obj) {
		switch (obj.name)
		{			/*  OKボタン 復元処理へ */
			case "ok":
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				// OK asks the PanelBilling object to run Restore, with no error if it lacks a
				// receiver, and then closes.
				GameObject.Find("PanelBilling").SendMessage("Restore",SendMessageOptions.DontRequireReceiver);
				StartCoroutine(CloseDialog());
				break;
			/* 戻るボタン */
			case "cancel":
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				StartCoroutine(CloseDialog());
				break;
			default:
				break;
		}
		yield return 0;
	}

	private IEnumerator CloseDialog(){
		// WaitForSeconds runs on scaled time and would not finish while timeScale is 0, so the
		// short delay is skipped when paused.
		if(Time.timeScale != 0){
			yield return new WaitForSeconds(0.1f);
		}
		PlayerPrefs.SetInt("WarningRestore", 1);
		PlayerPrefs.Save();
		messageDialog.SetActive(false);
		yield return 0;
	}
}
