/*
 * Drives one of the five formation panels on the character select screen. A click plays a sound
 * and passes this panel's number, taken from the object name, to
 * CharaSelectController.ChangeSelectPanel. The controller calls back by SendMessage into
 * ShowCharacter, ShowSelectPanel and ShowUnSelectPanel. Those methods show or hide sprites by
 * setting their alpha to 1 or 0, and ShowCharacter also adds or removes a dress-change button
 * under this panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Button_panelController : MonoBehaviour {
	public GameObject dresschangeobjplefab;
	private GameObject dresschangeobj;
	
	//数字⇔文字列
	private Dictionary<int, string> charaImageNum = new Dictionary<int, string>(){
		{1, "character01"},
		{2, "character02"},
		{3, "character03"},
		{4, "character04"},
		{5, "character05"},
		{6, "character06"},
		{7, "character07"},
		{8, "character08"},
		{9, "character09"},
		{10, "character01b"},
		{11, "character02b"},
		{12, "character03b"},
		{13, "character04b"},
		{14, "character05b"},
		{15, "character06b"},
		{16, "character07b"},
		{17, "character08b"},
		{18, "character09b"},
		{19, "character10"},
		{20, "character11"}
	};
	
	private CharaSelectController controllerclass;
	private UISprite selectPanelMaker;
	private UISprite selectPanelArrow;
	private UISprite charactor;
	private UISprite charactorMaker;
	
	private void Awake()
	{
		// Looks the controller up by object name across the whole scene, so that object must exist
		// when Awake runs.
		controllerclass = GameObject.Find("Panel_CharaSelect_UI").transform.GetComponent<CharaSelectController>();
		selectPanelMaker = transform.Find("Sprite_SelectPanelMaker").GetComponent<UISprite>();
		selectPanelArrow = transform.Find("Sprite_SelectPanelArrow").GetComponent<UISprite>();
		charactor = transform.Find("Sprite_Character").GetComponent<UISprite>();
		charactorMaker = transform.Find("Sprite_CharacterMaker").GetComponent<UISprite>();
	}
	
	private void OnClick()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		controllerclass.ChangeSelectPanel(GetStringNum1(this.name));	
	}
	
	/// <summary>
	/// ドレスチェンジボタンの選択状態表示
	/// </summary>
	private void ShowSelectPanel()
	{
		ColorEnable(selectPanelMaker, true);
		ColorEnable(selectPanelArrow, true);
		
		// The marker overlays the character sprite, so it is shown only while a character is
		// visible; an empty panel gets just the frame and arrow.
		if(charactor.alpha != 0f)
			ColorEnable(charactorMaker, true);
	}
	
	/// <summary>
	/// ドレスチェンジボタンの非選択状態表示
	/// </summary>
	private void ShowUnSelectPanel()
	{
		ColorEnable(selectPanelMaker, false);
		ColorEnable(selectPanelArrow, false);
		ColorEnable(charactorMaker, false);
	}
	
	/// <summary>
	/// ドレスチェンジボタンのオブジェクト名から数字を取得　例）Button_panel1
	/// </summary>
	private int GetStringNum1(string str)
	{
		// Reads only the last character, so Button_panel3 gives 3. The name must end in one digit
		// or int.Parse throws.
		int length = str.Length;
		string numstring = str.Substring(length - 1, 1);
		return int.Parse(numstring);	
	}
	
	/// <summary>
	/// 指定キャラクター表示(引数のキャラ番号は1〜20)
	/// </summary>
	private void ShowCharacter(int charanum)
	{
		// The marker is hidden first so a newly set character never appears with a marker up;
		// ShowSelectPanel shows it again.
		ColorEnable(charactorMaker, false);

		//キャラクター情報セット
		if(charanum == 0)
		{
			ColorEnable(charactor, false);
			DestroyButtonDoressChange();
			
			return;	
		}

		ColorEnable(charactor, true);						
		charactor.spriteName = charaImageNum[charanum];
		// The marker sprite is the character sprite name plus _select, so 12 gives
		// character03b_select.
		charactorMaker.spriteName = charaImageNum[charanum] + "_select";
		charactor.MakePixelPerfect();
		charactorMaker.MakePixelPerfect();

		//水着は新世界のみ使用可能
		if(charanum <= 18){
			if(controllerclass.CheckStageShinsekai())
			{
				MakeButtonDoressChange();
				return;
			}
		}

		DestroyButtonDoressChange();
	}
	
	/// <summary>
	/// ドレス切り替えボタン生成
	/// </summary>
	private void MakeButtonDoressChange()
	{
		string name = "Button_DressChange" + GetStringNum1(this.name);
		// The search is global by name, so an existing button for this panel is kept rather than a
		// second copy being made.
		GameObject dress = GameObject.Find(name);
		if(dress == null)
		{
			dresschangeobj = Instantiate(dresschangeobjplefab) as GameObject;
			dresschangeobj.name = name;
			// Parenting comes before setting local position and scale, so the button lands at a
			// fixed offset inside this panel.
			dresschangeobj.transform.parent = this.transform;
			dresschangeobj.transform.localPosition = new Vector3(-65, 135, 0);
			dresschangeobj.transform.localScale = new Vector3(1, 1, 1);
		}		
	}

	/// <summary>
	/// ドレス切り替えボタン消去
	/// </summary>
	private void DestroyButtonDoressChange()
	{
		string name = "Button_DressChange" + GetStringNum1(this.name);
		GameObject dress = GameObject.Find(name);
		if(dress != null)
		{
			Destroy(dress);			
		}		
	}	
	
	/// <summary>
	/// アルファ値変更
	/// </summary>
	private void ColorEnable(UISprite sprite, bool bAlpha)
	{
		// Only alpha changes; the colour channels are kept.
		Color col = sprite.color;
		
		if(bAlpha)
			col.a = 1.0f;
		else
			col.a = 0.0f;
		
		sprite.color = col;
	}
}
