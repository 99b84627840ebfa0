using UnityEngine;

public class Button_DressChangeController : MonoBehaviour {
	private CharaSelectController controllerclass;
	
	private void Awake()
	{
		controllerclass = GameObject.Find("Panel_CharaSelect_UI").transform.GetComponent<CharaSelectController>();
	}
	
	private void OnClick()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		// The slot number is the last character of this object's name: Button_panelController names
		// it "Button_DressChange" plus its slot digit.
		controllerclass.ChangeCharaDoress(GetStringNum1(this.name));
	}
	
	/// <summary>
	/// ドレスチェンジボタンのオブジェクト名から数字を取得　例）Button_DressChange1
	/// </summary>
	private int GetStringNum1(string str)
	{
		int length = str.Length;
		string numstring = str.Substring(length - 1, 1);
		return int.Parse(numstring);	
	}
}
