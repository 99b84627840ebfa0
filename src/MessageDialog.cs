/*
 * StartDialog shows or hides the dialog and writes the text into the "label" child. ButtonFlag
 * shows or hides the "ok" child, and Button plays a sound effect, then hides the dialog.
 */
using UnityEngine;
using System.Collections;

public class MessageDialog : MonoBehaviour
{
	private UILabel messageLabel;
	private GameObject btn;
	
	private string message;
	
	void Start()
	{
	}

	public void StartDialog(bool active, string s)
	{
		this.gameObject.SetActive(active);
		message = s;
		SetMessage();
	}

	public void ButtonFlag(bool flag)
	{
		btn = transform.Find("ok").gameObject;
		
		btn.SetActive(flag);
	}

	private void SetMessage()
	{
		messageLabel = transform.Find("label").GetComponent<UILabel>();
		messageLabel.text = message;
	}
	
	public IEnumerator Button()
	{
		//NGUIButton OnClick Share関数
		yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		this.gameObject.SetActive(false);
		yield return 0;
	}
}
