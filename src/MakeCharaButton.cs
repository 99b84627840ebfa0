/*
 * Builds the scrollable row of character icon buttons. For each plain character number that
 * CheckCharaValid allows, it clones the prefab, spaces it along x, and sets its name and sprites.
 * CharaSelectController later reads the number back from that name.
 */
using UnityEngine;

public class MakeCharaButton : MonoBehaviour {
	public GameObject charabuttonPrefab;
	
	// Made in Awake, so the icons stand before CharaSelectController's Start finds them.
	void Awake () {
		MakeCharaIconButton();	
	}
	
	/// <summary>
	/// キャラアイコンボタン生成
	/// </summary>
	private void MakeCharaIconButton()
	{
		// makecount is 1 for the first button made, so x is -340 + 110 * n, giving -230 for the
		// first icon and -120 for the second.
		int makecount = 0;
		
		for(int i=1;i<=20;i++){
			// Costume numbers 10–18 get no icon of their own.
			if(i >= 10 && i <= 18)//水着
				continue;
			if(CheckCharaValid(i)){
				makecount++;
				GameObject newObj = Instantiate(charabuttonPrefab) as GameObject;
				newObj.transform.parent = this.transform;
				newObj.transform.localPosition = new Vector3(-340 + 110 * makecount, -27, 0);
				newObj.transform.localScale = new Vector3(1, 1, 1);
				
				UISprite charaSprite = newObj.transform.Find("Background").GetComponent<UISprite>();
				UISprite charaSelect = newObj.transform.Find("Sprite_SelectCharaMaker").GetComponent<UISprite>();
				if(i < 10)//仮置き名
				{
					// The name must end in two digits for GetStringNum2 to read back, so numbers
					// under 10 are padded and 7 gives Button_CharaIcon07.
					newObj.name = "Button_CharaIcon0" + i;//ここでオブジェクト名変えれる
					charaSprite.spriteName = "charaicon_0" + i;
					charaSelect.spriteName = "charaicon_0" + i + "_on";
				}else
				{
					newObj.name = "Button_CharaIcon" + i;//ここでオブジェクト名変えれる
					// Sprites for 19 and 20 are numbered 10 and 11.
					charaSprite.spriteName = "charaicon_" + (i - 9);
					charaSelect.spriteName = "charaicon_" + (i - 9) + "_on";
				}
				newObj.AddComponent<UIDragPanelContents>();
			}
		}
		
		UIDraggablePanel monked = this.transform.GetComponent<UIDraggablePanel>();
		// With six or fewer icons, dragging is turned off.
		if(this.transform.childCount <= 6)
			monked.enabled = false;
		else
			monked.enabled = true;
	}
	
	/// <summary>
	/// キャラ有効チェック
	/// </summary>
	private bool CheckCharaValid(int num)
	{			
		CharaSelectController script = GameObject.Find("Panel_CharaSelect_UI").transform.GetComponent<CharaSelectController>();
		
		// 1–5 are allowed outright, while 6–9, 19 and 20 depend on CheckStageValid; any other
		// number is refused.
		switch(num){
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				return true;
			case 6:
			case 7:
				if(script.CheckStageValid(2))
					return true;
				else
					return false;
			case 8:
				if(script.CheckStageValid(4))
					return true;
				else
					return false;
			case 9:
				if(script.CheckStageValid(5))
					return true;
				else
					return false;
			case 19:
			case 20:
				if(script.CheckStageValid(6))
					return true;
				else
					return false;
		}
		return false;
	}
}
