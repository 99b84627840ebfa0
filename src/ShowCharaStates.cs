/*
 * Shows a character's level-adjusted HP and ATK as three digit sprites each, together with its
 * nameplate and skill text, plus the summed HP of five formation slots as four digit sprites.
 * Start first loads stats from the textdata/CharacterStates CSV into charadata, combining base
 * values with per-level growth and levels stored in PlayerPrefs, and then displays character 1.
 * ChangeShowState is the entry point that redraws everything for a character number; it finds the
 * UI objects by name on each call, so those GameObjects must exist in the scene. The total HP
 * reads the current formation from CharaSelectController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShowCharaStates : MonoBehaviour {
	private int charaLV;
	private string hpspritename;
	private string atkspritename;
	private string allspritename;
	private CharaStatesData[] charadata;
	private Dictionary<string,string> charaPlate;

	/// <summary>
	/// charadata has 21 slots indexed by the character number in the CSV's first column, so those
	/// numbers must lie in 0..20; charaPlate maps the CSV name column to a nameplate sprite name.
	/// </summary>
	public ShowCharaStates() {
		hpspritename = "HP_";
		atkspritename = "ATK_";
		allspritename = "all_";
		charadata = new CharaStatesData[21];
		
		charaPlate = new Dictionary<string, string>(){
			{"ルフィ","charaname_01"},
			{"ゾロ","charaname_02"},
			{"ナミ","charaname_03"},
			{"ウソップ","charaname_04"},
			{"サンジ","charaname_05"},
			{"チョッパー","charaname_06"},
			{"ロビン","charaname_07"},
			{"フランキー","charaname_08"},
			{"ブルック","charaname_09"},
			{"シャンクス","charaname_10"},
			{"ロー","charaname_11"}
		};
	}

	private void Awake() {
	}

	// Use this for initialization
	private void Start () {

		LoadStateData();

		// This must follow LoadStateData, because every display step reads charadata.
		ChangeShowState(1);



	}
	
	public void ChangeShowState (int charanum) {

		ChangeShowStateHP(charanum);
		ChangeShowStateATK(charanum);
		ChangeShowTextData(charanum);
		ChangeShowTotalHP();
	}

	private void LoadStateData() {
		string filePass = "textdata/CharacterStates";
		TextAsset textAsset = Instantiate(Resources.Load(filePass)) as TextAsset;
		string textData = textAsset.text;
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		// RemoveEmptyEntries drops the blank entries left by CRLF line endings, and in the comma
		// split below it also drops empty fields, so every CSV field must be filled for the column
		// positions to hold.
		string[] lines = textData.Split(new char[] { '\r', '\n' },option);
		
		for(int i=1;i<charadata.Length;i++)
		{
			string[] wordInfo = lines[i].Split(new char[] { ',' },option);
			int num = int.Parse(wordInfo[0]);
			// The level comes from the PlayerPrefs key "CHARA<num>LV", defaults to 1, and is
			// raised to 1 if lower.
			string charaPlayerKey = "CHARA" + num + "LV";
			charaLV = PlayerPrefs.GetInt(charaPlayerKey, 1);
			if(charaLV < 1) {
				charaLV = 1;
			}
			// The columns are 0 number, 1 name, 2 base HP, 3 base ATK, 4 HP per level, 5 ATK per
			// level, 6 skill name and 7 skill effect. Each stat is base + growth × (level − 1),
			// capped at 999: base HP 120, growth 15 and level 5 give 120 + 15 × 4 = 180.
			charadata[num].hp = (int.Parse(wordInfo[2])+(int.Parse(wordInfo[4]) * (charaLV-1)));
			if( charadata[num].hp > 999 ) {
				charadata[num].hp = 999;
			}
			charadata[num].atk = (int.Parse(wordInfo[3])+(int.Parse(wordInfo[5]) * (charaLV-1)));
			if( charadata[num].atk > 999 ) {
				charadata[num].atk = 999;
			}
			charadata[num].name = wordInfo[1];
			// The name must be a key in charaPlate, otherwise this lookup throws
			// KeyNotFoundException.
			charadata[num].nameplate = charaPlate[wordInfo[1]];
			charadata[num].skillname = wordInfo[6];
			charadata[num].skillefect = wordInfo[7];
		}
	}

	/// <summary>
	/// Splits the HP into ones, tens and hundreds digits and sets the sprites "HP_&lt;digit&gt;" on
	/// HPNum1..3, using the sprite named "null" for missing leading places; 247 gives HP_7, HP_4,
	/// HP_2, while 47 gives HP_7, HP_4, "null".
	/// </summary>
	private void ChangeShowStateHP(int charanum) {
		int sphere;
		int satan = charadata[charanum].hp;
		string spriteName;
		UISprite HPnum1 = GameObject.Find("HPNum1").GetComponent<UISprite>();
		UISprite HPnum2 = GameObject.Find("HPNum2").GetComponent<UISprite>();
		UISprite HPnum3 = GameObject.Find("HPNum3").GetComponent<UISprite>();

		sphere = satan % 10;
		spriteName = hpspritename + sphere;
		HPnum1.spriteName = spriteName;
		if( charanum == 0 ) {
			HPnum1.spriteName = spriteName;
			HPnum2.spriteName = spriteName;
			HPnum3.spriteName = spriteName;
		}
		sphere = (int)((satan * 0.1) % 10);
		if( satan < 10) {
			spriteName = "null";
		}
		else {
			spriteName = hpspritename + sphere;
		}
		HPnum2.spriteName = spriteName;
		sphere = (int)((satan * 0.01) % 10);
		if( satan < 100) {
			spriteName = "null";
		}
		else {
			spriteName = hpspritename + sphere;
		}
		HPnum3.spriteName = spriteName;
	}

	/// <summary>
	/// Uses the same digit layout as ChangeShowStateHP, with the ATK value and the "ATK_" sprites
	/// on ATKNum1..3.
	/// </summary>
	private void ChangeShowStateATK(int charanum) {
		int sphere;
		int satan = charadata[charanum].atk;
		string spriteName;
		UISprite ATKnum1 = GameObject.Find("ATKNum1").GetComponent<UISprite>();
		UISprite ATKnum2 = GameObject.Find("ATKNum2").GetComponent<UISprite>();
		UISprite ATKnum3 = GameObject.Find("ATKNum3").GetComponent<UISprite>();

		sphere = satan % 10;
		spriteName = atkspritename + sphere;
		ATKnum1.spriteName = spriteName;
		if( charanum == 0 ) {
			ATKnum1.spriteName = spriteName;
			ATKnum2.spriteName = spriteName;
			ATKnum3.spriteName = spriteName;
		}
		sphere = (int)((satan * 0.1) % 10);
		if( satan < 10) {
			spriteName = "null";
		}
		else {
			spriteName = atkspritename + sphere;
		}
		ATKnum2.spriteName = spriteName;
		sphere = (int)((satan * 0.01) % 10);
		if( satan < 100) {
			spriteName = "null";
		}
		else {
			spriteName = atkspritename + sphere;
		}
		ATKnum3.spriteName = spriteName;
	}

	private void ChangeShowTextData(int charanum) {

		UILabel skillEfect = GameObject.Find("Label_SkillEfect").GetComponent<UILabel>();
		UISprite plateName = GameObject.Find("Label_CharaName").GetComponent<UISprite>();
		// Number 0 blanks the nameplate with the "null" sprite in black; any other number shows
		// the plate mapped through charaPlate.
		if( charanum == 0 ) {
			plateName.color = new Color(0,0,0);
			plateName.spriteName = "null";
		} else {
			plateName.color = new Color(255,255,255);
			plateName.spriteName = charadata[charanum].nameplate;
		}
		skillEfect.text = charadata[charanum].skillefect;
	}
	private void ChangeShowTotalHP() {
		
		CharaSelectController charaSelect = GameObject.Find("Panel_CharaSelect_UI").GetComponent<CharaSelectController>();
		int totalhp = 0;
		// Slots holding 0 are skipped as empty; five slots capped at 999 each keep the total at or
		// below 4995, which fits in four digits.
		for(int i=0; i<5; i++) {
			int charaNum = charaSelect.GetFormationCharaNum(i);
			if( charaNum != 0 ) {
				totalhp = totalhp + charadata[charaNum].hp;
			}
		}
		int sphere;
		int satan = totalhp;
		string spriteName;
		UISprite HPnum1 = GameObject.Find("Sprite_Num_TotalHP1").GetComponent<UISprite>();
		UISprite HPnum2 = GameObject.Find("Sprite_Num_TotalHP2").GetComponent<UISprite>();
		UISprite HPnum3 = GameObject.Find("Sprite_Num_TotalHP3").GetComponent<UISprite>();
		UISprite HPnum4 = GameObject.Find("Sprite_Num_TotalHP4").GetComponent<UISprite>();


		sphere = satan % 10;
		spriteName = allspritename + sphere;
		HPnum1.spriteName = spriteName;
		// An empty formation shows "all_0" on all four digits and stops here.
		if( totalhp == 0 ) {
			HPnum2.spriteName = spriteName;
			HPnum3.spriteName = spriteName;
			HPnum4.spriteName = spriteName;
			return;
		}

		sphere = (int)((satan * 0.1) % 10);
		if( satan < 10) {
			spriteName = "null";
		}
		else {
			spriteName = allspritename + sphere;
		}
		HPnum2.spriteName = spriteName;
		sphere = (int)((satan * 0.01) % 10);
		if( satan < 100) {
			spriteName = "null";
		}
		else {
			spriteName = allspritename + sphere;
		}
		HPnum3.spriteName = spriteName;
		// Unlike the lower places, a missing thousands digit shows "all_0" instead of "null"; 1350
		// displays all_0, all_5, all_3 and all_1 across Sprite_Num_TotalHP1..4.
		sphere = (int)((satan * 0.001) % 10);
		if( satan < 1000) {
			spriteName = "all_0";
		}
		else {
			spriteName = allspritename + sphere;
		}
		HPnum4.spriteName = spriteName;
	}
}
