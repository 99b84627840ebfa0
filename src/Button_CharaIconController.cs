using UnityEngine;

public class Button_CharaIconController : MonoBehaviour {
	private CharaSelectController controllerclass;
	private UISprite selectCharaMaker;
	private UISprite selectedMark;
	
	private void Awake()
	{
		// Looked up by name in Awake, as Button_panelController does; the icons are made under the
		// scroll panel of that screen.
		controllerclass = GameObject.Find("Panel_CharaSelect_UI").transform.GetComponent<CharaSelectController>();
		selectCharaMaker = transform.Find("Sprite_SelectCharaMaker").GetComponent<UISprite>();
		selectedMark = transform.Find("Sprite_SelectedMark").GetComponent<UISprite>();
	}
	
	private void OnClick()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		// The character number is the two digits this object's name ends in (MakeCharaButton names
		// it "Button_CharaIcon07").
		controllerclass.SetCharacter(GetStringNum2(this.name));
	}
	
	/// <summary>
	/// 右に表示中のキャラ（選択枠表示）
	/// </summary>
	private void ShowSelectChara()
	{
		ColorEnable(selectCharaMaker, true);
	}
	
	/// <summary>
	/// 右に表示中でないキャラ（選択枠非表示）
	/// </summary>
	private void ShowUnSelectChara()
	{
		ColorEnable(selectCharaMaker, false);
	}
	
	/// <summary>
	/// 編成済みマーク表示
	/// </summary>
	private void ShowSelectedMark()
	{
		ColorEnable(selectedMark, true);
	}
	
	/// <summary>
	/// 編成済みマーク非表示
	/// </summary>
	private void ShowUnSelectedMark()
	{
		ColorEnable(selectedMark, false);
	}
	
	/// <summary>
	/// キャラアイコンボタンのオブジェクト名から数字を取得　例）Button_CharaIcon07
	/// </summary>
	private int GetStringNum2(string str)
	{
		int length = str.Length;
		string numstring = str.Substring(length - 2, 2);
		return int.Parse(numstring);	
	}
	
	/// <summary>
	/// アルファ値変更
	/// </summary>
	private void ColorEnable(UISprite sprite, bool bAlpha)
	{
		Color col = sprite.color;
		
		if(bAlpha)
			col.a = 1.0f;
		else
			col.a = 0.0f;
		
		sprite.color = col;
	}
}
