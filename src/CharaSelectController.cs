/*
 * Runs the character formation screen, where five panel slots in formationlist hold character
 * numbers loaded from PlayerPrefs in Start and written back when the save dialog is confirmed.
 * Panel clicks arrive through ChangeSelectPanel and icon picks through SetCharacter. Both edit
 * formationlist and selectpanelnum, then redraw the icon buttons, the status view and the five
 * panels by SendMessage. A character tied to an unowned purchase item opens a dialog whose Buy
 * button starts BillingStage. Dialog buttons are routed by object name through Button and
 * SaveFormation, and Escape toggles the cancel dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharaSelectController : LoadResources 
{
	/// <summary>
	/// One slot per panel with index equal to panel number minus one; 0 means empty, 1–9 and 19–20
	/// are characters, and 10–18 are the n+9 costume forms.
	/// </summary>
	private int[] formationlist = new int[5];
	/// <summary>
	/// 0 means no panel is selected, which SetCharacter treats as a pick that places nothing.
	/// </summary>
	private int selectpanelnum;		//1が左上、2が真ん中、3が右上、4が左下、5が右下
	private int selectcharanum = 1;		//右に表示されている選択キャラ番号
	
	private GameObject Dialog;		//StageNo0の購入ダイアログ
	private UILabel labelDialog;	
	private GameObject btnContinue;
	private GameObject cancelDialog;
	private GameObject saveDialog;
	private GameObject tutorialObject;	
	
	//購入画面
	private GameObject billingObject;
	private BillingStage billingScript;
	
	/// <summary>
	/// Scroll icon names coloured by SetSelectPanel from purchase state, in the same order as the
	/// keys 6, 7, 8, 9, 19, 20 used there.
	/// </summary>
	private string[] scrollPanelNames = new string[]{"Button_CharaIcon06", "Button_CharaIcon07", "Button_CharaIcon08", "Button_CharaIcon09", "Button_CharaIcon19", "Button_CharaIcon20"};

	//キャラと対応しているアイテム文字列
	private Dictionary<int, string> chargeCharas = new Dictionary<int, string>(){
		{6, "com.elrira.spmoja008.arabasta"},
		{7, "com.elrira.spmoja008.skypiea"},
		{8, "com.elrira.spmoja008.waterseven"},
		{9, "com.elrira.spmoja008.thrillerbark"},
		{19, "com.elrira.spmoja008.marineford"},
		{0, string.Empty},
		{20, "com.elrira.spmoja008.punkhazard"}
	};
	
	/// <summary>
	/// Holds "stage" plus an index; LabelSet and Button parse the number after those five letters.
	/// </summary>
	string stageName;
	
	//選択中のキャラ番号取得
	public int GetFormationCharaNum(int pos)
	{
		// pos is zero-based, so 0–4 are valid.
		return formationlist[pos];
	}
	
	void Start () {
		
		if(!Input.enabled)
			Input.enabled = true;
		
		Dialog = transform.Find("BillingStage").gameObject;
		labelDialog = Dialog.transform.Find("Label").GetComponent<UILabel>();
		Dialog.SetActive(false);
		
		// The formation must be loaded before the icons, status view and panels are drawn from it.
		// selectpanelnum is still 0 here, so ChangeSelectPanel only clears the panel highlights.
		LoadFormation();
		ChangeSelectCharaButtonController(selectcharanum);
		ChangeCharaState(selectcharanum);
		ChangePanelCharacter();
		
		ChangeSelectPanel(selectpanelnum);
		
		// btnContinue is found only after ChangePanelCharacter has already started SetBtnContinue,
		// whose null check makes that first call end at once.
		btnContinue = transform.Find("Button_OK").gameObject;
		cancelDialog = transform.Find("CancelDialog").gameObject;
		cancelDialog.SetActive(false);
		saveDialog = transform.Find("SaveDialog").gameObject;
		saveDialog.SetActive(false);
		
		billingObject = transform.Find("PanelBilling").gameObject;
		billingScript = billingObject.GetComponent<BillingStage>();
		
		//購入ロック表示
		StartCoroutine(SetSelectPanel());
		
		// A stored 0, which is also what a missing key reads as, means the tutorial is shown.
		if(PlayerPrefs.GetInt("charaTutorial") == 0)
		{
			Object tutorialPrefab = Resources.Load("Prefabs/Panels/CharaSelectTutorial");
			tutorialObject = Instantiate(tutorialPrefab) as GameObject;
			Vector3 initPos = tutorialObject.transform.localPosition;
			Vector3 initScale = tutorialObject.transform.localScale;
			
			// Setting parent keeps the world position, so the prefab's own local position and
			// scale are put back afterwards.
			tutorialObject.transform.parent = this.transform;
			tutorialObject.transform.localPosition = initPos;
			tutorialObject.transform.localScale = initScale;
			tutorialPrefab = null;
			
			TutorialController tutorialScript = tutorialObject.GetComponent<TutorialController>();
			tutorialScript.prefsName = "charaTutorial";
			tutorialScript.imageName = "tutorial_chara0";
			
			Resources.UnloadUnusedAssets();
			
			StartCoroutine(Fade.Instance.changeAlpha(false));
		}else
		{
			StartCoroutine(Fade.Instance.startOut());
		}
	}
		
	public IEnumerator SetSelectPanel()
	{
		GameObject scrollPanel = transform.Find("Panel_CharaSelect_Scroll").gameObject;
				
				
		
		// Each coroutine does all its work before its first yield, so all six icons are coloured
		// during this call.
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[6], scrollPanel.transform.Find(scrollPanelNames[0]).gameObject));
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[7], scrollPanel.transform.Find(scrollPanelNames[1]).gameObject));
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[8], scrollPanel.transform.Find(scrollPanelNames[2]).gameObject));
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[9], scrollPanel.transform.Find(scrollPanelNames[3]).gameObject));
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[19], scrollPanel.transform.Find(scrollPanelNames[4]).gameObject));
		StartCoroutine(ChangeSelectPanelColor(chargeCharas[20], scrollPanel.transform.Find(scrollPanelNames[5]).gameObject));
		
		yield return 0;
	}

	private IEnumerator ChangeSelectPanelColor(string itemName, GameObject panelName)		
	{
		UISprite sprite = panelName.transform.Find("Background").GetComponent<UISprite>(); 
		Color color = sprite.color; 
		
		// Owned items leave the icon white and others grey it. defaultColor is set too, so the
		// button returns to the same colour after hover or press.
		if(GlobalGameData.LoadChargeGame(itemName))		//課金ステージ有効状態にする
		{
			color = Color.white;
		}else
		{
			color = Color.gray;
		}
		
		sprite.color = color;
		panelName.GetComponent<UIButton>().defaultColor = color;
		
		yield return 0;
	}
	
	void Update()
	{
		// Escape is ignored until the WarningRestore pref is non-zero, and also while the tutorial
		// is on screen.
		if(PlayerPrefs.GetInt("WarningRestore") == 0)
			return;

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(tutorialObject != null && tutorialObject.activeSelf)
				return;
				
			StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
			
			// An open cancel dialog is closed. With neither dialog open, the cancel dialog opens.
			// An open save dialog is closed instead of opening the cancel dialog.
			if(cancelDialog.activeSelf)
				cancelDialog.SetActive(false);
			else if(!saveDialog.activeSelf)
				cancelDialog.SetActive(true);
			
			if(saveDialog.activeSelf)
				saveDialog.SetActive(false);
		}
	}

	public int GetSelectPanelNum()
	{
		return selectpanelnum;	
	}
	
	/// <summary>
	/// 編成画面の選択中ボタンを変更する
	/// </summary>
	public void ChangeSelectPanel(int num)
	{
		//同じパネル番号のボタンをもう１度押した場合はキャラ情報を消去し、
		//未選択状態にする
		if(num != 0 && selectpanelnum == num && formationlist[num-1] > 0)
		{
			//キャラクター情報削除
			int charanum = formationlist[num-1];
			// Pressing the selected panel again while it holds a character empties it and leaves
			// no panel selected. The old number stays in charanum so the views are redrawn for it.
			formationlist[selectpanelnum-1] = 0;

			//水着情報変更
			ChangeSelectCharaButtonController(charanum);
			
			//キャラ左表示切り替えボタンの変更処理
			ChangeCharaState(charanum);
			
			//キャラ左表示側の変更
			ChangePanelCharacter();
			
			//パネル非選択表示切り替え			
			RemoveSelectPanel();
			selectpanelnum = 0;
		}
		else	
		{
			//選択中パネルを切り替える
			selectpanelnum = num;
			
			// num 0 means deselect. Otherwise an empty panel is only highlighted, and a filled one
			// also makes its character the shown one.
			if(selectpanelnum == 0)
			{
				RemoveSelectPanel();
			}
			else
			{
				int panelcharanum = formationlist[ num - 1 ];
				
				if(panelcharanum > 0){
					//左表示のキャラクター情報を切り替える
					ChangeSelectCharaButtonController(panelcharanum);
					
					//キャラ左表示切り替えボタンの変更処理
					ChangeCharaState(panelcharanum);
				}
				//編成情報の表示変更
				RenovateSelectPanel();
			}
			
		}
	}
	
	/// <summary>
	/// 選択中パネルキャラの削除
	/// </summary>
	public void CharacterDelete(int charanum)
	{
		// Needs a selected panel, since selectpanelnum 0 would index -1 and throw.
		formationlist[selectpanelnum-1] = 0;
		
		//水着情報変更
		ChangeSelectCharaButtonController(charanum);
		
		//キャラ左表示切り替えボタンの変更処理
		ChangeCharaState(charanum);
		
		//パネルのキャラクターを変更する
		ChangePanelCharacter();

		
	}
	
	//キャラ情報セット
	public void SetCharacter(int charanum)
	{
		int i;
		
		//パネル未選択時
		if(selectpanelnum == 0){
			// With no panel selected, picking a character already in the formation selects its
			// panel, clears it and drops the selection again.
			for(i=0;i<formationlist.Length;i++)
			{
				//既に選択されているキャラなら選択が外れる
				if(formationlist[i] == charanum){
					ChangeSelectPanel(i + 1);
					CharacterDelete(charanum);
					RemoveSelectPanel();
					selectpanelnum = 0;
					break;
				}	
			}
	
			//止め。ムキムキチョッパーが選ばれたら分岐
			i = 0;
			// i counts entries in enumeration order. For a character whose purchase item is not
			// owned, that count picks the dialog text, so key 8 at position 2 gives stage2.
			foreach(KeyValuePair<int, string> pair in chargeCharas)
			{
				if(pair.Key == charanum)
				{
					if(!GlobalGameData.LoadChargeGame(pair.Value))
					{
						stageName = "stage" + i;
						LabelSet();
						Dialog.SetActive(true);
						return;
					}
				}
				i++;
			}

			// With no panel selected the formation keeps its contents; only the highlighted icon,
			// the status view and the panels are redrawn.
			ChangeSelectCharaButtonController(charanum);
			ChangeCharaState(charanum);
			ChangePanelCharacter();
			return;	
		}

		
		//止め。ムキムキチョッパーが選ばれたら分岐
		i = 0;
		// The same purchase check runs before any placement, so a locked character never enters
		// the formation.
		foreach(KeyValuePair<int, string> pair in chargeCharas)
		{
			if(pair.Key == charanum)
			{
				if(!GlobalGameData.LoadChargeGame(pair.Value))
				{
					stageName = "stage" + i;
					LabelSet();
					Dialog.SetActive(true);
					return;
				}
			}
			i++;
		}
		
		// Picking the character the selected panel already holds removes it and deselects.
		if(formationlist[selectpanelnum-1] == charanum){
			formationlist[selectpanelnum-1] = 0;
		
			//水着情報変更
			ChangeSelectCharaButtonController(charanum);
			
			//キャラ左表示切り替えボタンの変更処理
			ChangeCharaState(charanum);
			
			//パネルのキャラクターを変更する
			ChangePanelCharacter();
			
			//未選択表示切り替え			
			RemoveSelectPanel();
			selectpanelnum = 0;
			return;
			
		}
		
		// Clears the character from the first other panel holding it in either costume. Picking 12
		// clears a panel holding 3 or 12, picking 3 clears 3 or 12, and 19 or 20 clear only
		// themselves.
		for(i=0;i<5;i++){
			if(charanum < 10)//通常キャラ（水着分取り除く）
			{
				if(formationlist[i] == charanum || formationlist[i] == charanum+9){
				
					formationlist[i] = 0;
					break;
				}
			}else if(charanum < 19)//水着キャラ（通常キャラ取り除く）
			{
				if(formationlist[i] == charanum || formationlist[i] == charanum-9){
				
					formationlist[i] = 0;
					break;
				}
			}else
			{
				if(formationlist[i] == charanum){
				
					formationlist[i] = 0;
					break;
				}
			}

		}
		
		//パネルのキャラクターを変更する	
		formationlist[selectpanelnum -1] = charanum;
		
		//未選択表示切り替え
		RemoveSelectPanel();
		// The placing path ends with no panel selected.
		selectpanelnum = 0;
		
		//水着情報変更
		ChangeSelectCharaButtonController(charanum);
		
		//キャラ左表示切り替えボタンの変更処理
		ChangeCharaState(charanum);
		
		//パネルのキャラクターを変更する
		ChangePanelCharacter();
	}
	
	/// <summary>
	/// キャラ水着変更
	/// </summary>
	public void ChangeCharaDoress(int panelnum)
	{
		// panelnum is 1–5, and it becomes the selected panel so that SetCharacter replaces that
		// panel's character in place.
		int charanum = formationlist[panelnum - 1];
		selectpanelnum = panelnum;
		
		//対象キャラが水着表示の場合は水着キャラを通常コスチュームにする
		//通常コスチュームの場合は水着表示になる
		if(charanum < 10){
			// Switching to the costume needs this item, and its dialog text uses index 5.
			if(!GlobalGameData.LoadChargeGame("com.elrira.spmoja008.fishmanisland")){
				stageName = "stage5";
				LabelSet();
				Dialog.SetActive(true);
				return;
			}
			
			// SetCharacter's removal loop clears the plain form from this panel before storing
			// n+9; for example, 4 becomes 13.
			SetCharacter(charanum + 9);	//通常コスチュームを水着にする
		}else
		{
			SetCharacter(charanum - 9);//水着コスチュームを通常表示する
		}
	}
	
	//パネル上の表示キャラを変更する
	private void ChangePanelCharacter()
	{
		// Each panel receives its own slot value, and ShowCharacter hides the character for 0. All
		// five Button_panel objects must exist or SendMessage is called on null.
		for(int i=1;i<=5;i++)
		{
			string panelname = "Button_panel" + i;
			GameObject panelObj = GameObject.Find(panelname);
			panelObj.SendMessage("ShowCharacter", formationlist[i-1]);	
		}
		
		StartCoroutine(SetBtnContinue());
	}
	
	private void ChangeSelectCharaButtonController(int charanum)
	{
		
		//コスチュームキャラを通常キャラボタンにセットするときはコスチュームキャラ番号を変更する
		if(charanum > 9 && charanum < 19){
			// Only plain icons exist, so costume numbers are mapped back to their plain form, for
			// example 12 highlights icon 3.
			charanum -= 9;	
		}
		
		GameObject[] charabuttons = GameObject.FindGameObjectsWithTag("SelectCharaButton");
		foreach(GameObject obj in charabuttons)
		{
			int objNum = GetStringNum2(obj.name);
			
			//今選択しているキャラならば
			if(objNum == charanum)
				obj.SendMessage("ShowSelectChara");
			else
				obj.SendMessage("ShowUnSelectChara");
			
			//既に編成にいれられていれば
			bool existFlg = false;
			// An icon gets the in-formation mark when its number, or for 1–9 its n+9 costume, sits
			// in any slot.
			for(int i=0;i<formationlist.Length;i++)
			{
				//通常キャラならば水着キャラはいれない
				if(objNum < 10)
				{
					if(formationlist[i] == objNum || formationlist[i] == objNum + 9 )
					{
						existFlg = true;
						break;
					}
				}else
				{
					if(formationlist[i] == objNum)
					{
						existFlg = true;
						break;
					}
				}
			}
			if(existFlg)
				obj.SendMessage("ShowSelectedMark");
			else
				obj.SendMessage("ShowUnSelectedMark");			
		}		
	}
	
	/// <summary>
	/// 編成選択中のキャラボタンナンバー取得(キャラボタンの名前に使ってます)
	/// </summary>
	private int GetStringNum2(string str)
	{
		int length = str.Length;
		
		// Reads the last two characters, so Button_CharaIcon07 gives 7 and Button_CharaIcon19
		// gives 19.
		string numstring = str.Substring(length - 2, 2);
		
		return int.Parse(numstring);
	}

	private void ChangeCharaState(int charanum)
	{
		ShowCharaStates characonstates = GetComponent<ShowCharaStates>();
		characonstates.ChangeShowState(charanum);
	}

	private void LoadFormation()
	{
		//保存キャラ読み込み
		int characount = 0;
		for(int i=0;i<5;i++)
		{
			string keyname = "SELECTCHARA" + i;
			// Keys SELECTCHARA0–4 map to slots 0–4, and a missing key reads as 0.
			formationlist[i] = PlayerPrefs.GetInt(keyname, 0);
			
			//未購入のキャラが編成済みの場合は削除（アカウント移行など）
			if(formationlist[i] == 20 && !GlobalGameData.LoadChargeGame(chargeCharas[20]))
			{
				formationlist[i] = 0;
			}
			
			if(formationlist[i] > 0)
				characount++;
		}
		
		//保存キャラなしの場合はデフォルトキャラをセット
		if(characount == 0)
		{
			// An all-empty save gives the default formation of characters 1–5.
			for(int i=0;i<5;i++)
			{
				formationlist[i] = i + 1;	
			}
		}
		
	}
	
	/// <summary>
	/// キャラ編成保存
	/// </summary>
	private IEnumerator SaveFormation(GameObject trg)
	{
		// Input stays off while sounds play, and each listed case turns it back on before moving
		// on.
		Input.enabled = false;
		GameObject obj = null;
		int count = 0;
		
		// Chooses the action by the pressed button's object name.
		switch(trg.name)
		{
			case "Button_OK":
				//編成数チェック
				for(int i=0;i<5;i++)
				{
					if(formationlist[i] > 0)
						count++;
				}
				// Saving needs at least one filled slot and is refused while the cancel dialog is
				// open.
				if(count == 0 || cancelDialog.activeSelf)
				{
					Input.enabled = true;
					yield break;				
				}
		
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		
				saveDialog.SetActive(true);
				
				Input.enabled = true;
				break;
			case "Button_Cancel":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
		
				cancelDialog.SetActive(true);
				
				Input.enabled = true;
				break;
				
			case "Back_Cancel":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				
				cancelDialog.SetActive(false);
				
				Input.enabled = true;
				break;
				
			case "Back_OK":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				// Both exits leave the same way: a NextPanel named Menu is made, the fade runs to
				// its end, then MainScene loads. Only Save_OK writes the slots first.
				obj = Instantiate(Resources.Load("Prefabs/NextPanel")) as GameObject;
				obj.name = "Menu";
				
				Input.enabled = true;
						
				yield return StartCoroutine(Fade.Instance.startIn());								
						
				Application.LoadLevel("MainScene");
				break;
				
			case "Save_Cancel":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				
				saveDialog.SetActive(false);
				
				Input.enabled = true;
				break;
				
			case "Save_OK":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
		
				//y編成保存
				for(int i=0;i<5;i++)
				{
					string keyname = "SELECTCHARA" + i;
					GlobalGameData.SaveCharaName(keyname, formationlist[i]);
				}

				obj = Instantiate(Resources.Load("Prefabs/NextPanel")) as GameObject;
				obj.name = "Menu";
							
				Input.enabled = true;
				
				yield return StartCoroutine(Fade.Instance.startIn());								
						
				Application.LoadLevel("MainScene");
				break;				
		}
	}
	
	//決定ボタン切り替え
	private IEnumerator SetBtnContinue()
	{
		if(btnContinue == null)	yield break;
		int count = 0;
		for(int i=0;i<5;i++)
		{
			if(formationlist[i] > 0)
				count++;	
		}
		// The continue button is enabled only while at least one slot is filled.
		if(count == 0)
		{
			btnContinue.GetComponent<UIButton>().isEnabled = false;
		}else
		{
			btnContinue.GetComponent<UIButton>().isEnabled = true;
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// 編成画面の選択パネル表示切り替え
	/// </summary>
	private void RenovateSelectPanel()
	{
		for(int i=1;i<=5;i++)
		{
			string panelname = "Button_panel" + i;
			GameObject panelObj = GameObject.Find(panelname);
			if(selectpanelnum == i)
					panelObj.SendMessage("ShowSelectPanel");
				else
					panelObj.SendMessage("ShowUnSelectPanel");
		}
	}
	
	/// <summary>
	/// 全ての編成画面の選択パネルを非選択状態にする
	/// </summary>
	private void RemoveSelectPanel()
	{
		for(int i=1;i<=5;i++)
		{
			string panelname = "Button_panel" + i;
			GameObject panelObj = GameObject.Find(panelname);
			// Unlike RenovateSelectPanel, missing panels are skipped here.
			if(panelObj != null)
				panelObj.SendMessage("ShowUnSelectPanel");
		}
	}	
	
	//指定キャラが既に選択されているかチェック
	public bool CheckSelectCharacter(int charanum)
	{
		for(int i=0;i<5;i++)
		{
			if(formationlist[i] == charanum)
				return true;
		}
		return false;
	}	
	
	//編成数確認
	public int CheckSetting()
	{
		int ret = 0;
		for(int i=0;i<5;i++)
		{
			if(formationlist[i] != 0)
				ret++;
		}
		return ret;
	}
	
	/// <summary>
	/// 新世界 課金のマニピュレータがあるかどうかで水着処理を判定
	/// </summary>
	public bool CheckStageShinsekai()
	{
		if(CheckStageValid(8))
			return true;
		if(CheckStageValid(9))
			return true;
		return false;
	}
	
	public bool CheckStageValid(int num)
	{
		// Returns true for every number, so every check through it passes.
		return true;
	}
	
	private void LabelSet()
	{
		string[] stageStr = new string[] {"アラバスタ編", "空島編", "ウォーターセブン編", "スリラーバーク編", "マリンフォード編", "魚人島編", "パンクハザード編"};
		string[] charaStr = new string[] {"チョッパー", "ロビン", "フランキー", "ブルック", "シャンクス", "新世界編衣装", "ロー"};
		// The number after the five letters of stageName indexes both arrays, so stage2 picks the
		// third stage and third character name.
		int num = int.Parse(stageName.Substring(5));
		labelDialog.text = stageStr[num] + "を購入すると\n\n" + charaStr[num] + "が使用可能に！";
	}	
	
	/// <summary>
	/// 一時的に追加。ボタンのメッセージ受け取って各機能に飛ばしてる
	/// </summary>
	public IEnumerator Button(GameObject obj)
	{
		// Chooses the action by the pressed object's name; Buy and Cancel both close the purchase
		// dialog.
		switch(obj.name)
		{
			case "Buy":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				
				// The billing stage number is the dialog index plus 2, so stage2 becomes stage4.
				string sendStageName = "stage" + (int.Parse(stageName.Substring(5)) + 2);
				
				billingScript.stage = sendStageName;
				StartCoroutine(billingScript.StartCharge(sendStageName));
			
				Dialog.SetActive(false);
				break;
				
			case "Cancel":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				Dialog.SetActive(false);
				break;
				
			case "LinkActOnSpecComm":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				StartCoroutine(NetworkController.Instance.Example_ClickLinkActOnSpecCommTrans(this.transform));
				break;
		}		
		
		yield return 0;		
	}
}
