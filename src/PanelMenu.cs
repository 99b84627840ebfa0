/*
 * Runs the main menu: it loads the menu panel, animates its buttons in, starts the title music and
 * either shows a one-time tutorial or fades in. Button taps arrive by name in onButtonTapped,
 * which either loads another scene or calls showPanel with a tab number. showPanel creates that
 * tab's prefab under the menu panel, keeps the previous one in m_oldTab, wires every button back
 * to onButtonTapped and slides the new tab in with moveL2R. moveL slides the current tab out and
 * resets the index to 0. Escape and the back buttons use moveL, and Escape on the top menu returns
 * to the title scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PanelMenu : PanelBase {
	//アニメーション開始時刻
	private float m_animTabChangeTime;
	//ボタンオブジェクト
	private UIButton m_menuBtnStage;
	/// <summary>
	/// Each of these six is found by object name in Start, and showMenuButtons uses all six without
	/// null checks, so the menu prefab must contain every one of them.
	/// </summary>
	private UIButton m_menuBtnChara;
	private UIButton m_menuBtnOption;
	private UIButton m_menuBtnHelp;
	private UIButton m_menuBtnRecord;
	private UIButton m_menuBtnBrisanex;
	private UISlider m_optionSliderBGM;
	private UISlider m_optionSliderSE;
	/// <summary>
	/// Help page number, kept within 0 to 4 by the wrap-around in showPanel.
	/// </summary>
	private int m_helpPage;//ヘルプページカウンタ

  /// <summary>
  /// Only assigned when the record tab (10) is created, so it stays null until that tab has been
  /// opened once.
  /// </summary>
  RecordController _record;   //ハイスコアなどを制御する

	//メニュー内で切り替わるパネルのGameObject
	private GameObject m_curTab;
	/// <summary>
	/// Tab being replaced; held so it can slide out before it is destroyed.
	/// </summary>
	private GameObject m_oldTab;
	/// <summary>
	/// 0 means no tab is open (moveL sets it back to 0); otherwise it holds the last number
	/// showPanel or showDialog set.
	/// </summary>
	private int m_curTabIdx;
	/// <summary>
	/// Dialog instance made by showDialog and destroyed by onDialogTweenFinish.
	/// </summary>
	private GameObject m_dialog;

  /// <summary>
  /// While this exists and is active, Escape is ignored in Update.
  /// </summary>
  GameObject tutorialObject  = null;


	public void Start () {
		//メニューパネルのロード
		loadPanel();
		
		//メニューパネル上の各ボタン
		UIButton[] btns = m_curPanelGameObject.GetComponentsInChildren<UIButton>();
		// Buttons whose names match none of the checks are ignored.
		foreach(UIButton btn in btns){
			if("menuBtnStage".Equals(btn.name)){
				m_menuBtnStage = btn;
			}else if("menuBtnChara".Equals(btn.name)){
				m_menuBtnChara = btn;
			}else if("menuBtnOption".Equals(btn.name)){
				m_menuBtnOption = btn;
			}else if("menuBtnHelp".Equals(btn.name)){
				m_menuBtnHelp = btn;
			}else if("menuBtnRecord".Equals (btn.name)){
				m_menuBtnRecord = btn;
			}else if("menuBtnBrisanex".Equals (btn.name)){
				m_menuBtnBrisanex = btn;
			}
		}
		
		//メニューボタンリストのアニメーションを開始する
		StartCoroutine(showMenuButtons());

    //メニューBGM開始
    StartCoroutine(AudioManager.instance.LoopPointBGMPlay(
                  AudioManager.BGMTYPE.BGM_00_Title_Intro,
                  AudioManager.BGMTYPE.BGM_00_Title_Loop));

    //メニューのチュートリアル
    if( PlayerPrefs.GetInt("menuTutorial") == 0 ){
      // GetInt returns 0 when the key was never set, so the tutorial shows on first launch.
      UnityEngine.Object prefab = Resources.Load("Prefabs/Panels/MenuTutorial");  
      tutorialObject = Instantiate(prefab) as GameObject;
      // Setting the parent keeps world values and recomputes local ones; restoring the saved local
      // position and scale makes the prefab's own offsets apply under Anchor instead.
      Vector3 vecPos = tutorialObject.transform.localPosition;
      Vector3 vecScale = tutorialObject.transform.localScale;
      tutorialObject.transform.parent = GameObject.Find("Anchor").transform;
      tutorialObject.transform.localPosition = vecPos;
      tutorialObject.transform.localScale = vecScale;
      prefab = null;

      TutorialController tutorial = tutorialObject.GetComponent<TutorialController>();
      tutorial.prefsName = "menuTutorial";
      tutorial.imageName = "tutorial_menu0";
      // Runs after the prefab reference is dropped on the line above, so the loaded prefab can be
      // unloaded.
      Resources.UnloadUnusedAssets();

      // フェードイン
      StartCoroutine (Fade.Instance.changeAlpha (false));

    }
    else {
      // フェードイン
      StartCoroutine (Fade.Instance.startOut ());
    }

  }
	
  public void Update(){
    // Escape counts only when no tutorial overlay is showing.
    if( Input.GetKeyUp( KeyCode.Escape ) &&
      (tutorialObject == null || !tutorialObject.activeSelf)){
      // モノリス関連のダイアログが開いていたら、閉じるのが優先。
      if(GameObject.Find("BrisanexAlreadyDialog") != null){
        // While that dialog exists, this handler does nothing.
        return;
      }

      // With no tab open, Escape leaves the menu. The fade is started but not awaited before the
      // scene load.
      if(!m_curTab){//トップ画面の場合　タイトル画面へ戻る
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				StartCoroutine(Fade.Instance.startIn());
        Application.LoadLevel("Title");
      }else{
				// The tutorial tab cannot be closed with Escape.
				if(m_curTab.name == "PanelTutorial(Clone)"){
          return;
        }

        // Same sound as the closeStaffRoll button, which also goes back through moveL.
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));

				//ヒストリに戻って隣の画面を表示する処理
        StartCoroutine(moveL());
      }
    }
  }
	
	//初回または前画面よりデータを受け取った場合のパネル表示処理
	public override void loadPanel () {
		// Creates the menu prefab; the button lookup in Start depends on it existing.
		initPanel ("Prefabs/Panels/PanelMenu");
	}
	
	
	/*---------------------------------------
	 *  メニューボタンリスト
	 *--------------------------------------*/
	private IEnumerator onButtonTapped(GameObject sender){
		
		// The tap sound plays for every sender, including names no case matches.
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

		// Sender names come from buttons wired by showPanel and showDialog, and from the menu
		// buttons.
		switch(sender.name){
			case "menuBtnStage":
				Input.enabled = false;
				// Waits for the fade to finish before saving and loading the scene.
				yield return StartCoroutine(Fade.Instance.startIn());
				// 現在の状態をセーブする
				GlobalGameData.SaveInvokerEpisodeWindowNum(GlobalGameData.INVOKER_EPISODE_WINDOW.menu);
				Application.LoadLevel("LoadStage");
			break;
			case "menuBtnChara":
				Input.enabled = false;
				yield return StartCoroutine(Fade.Instance.startIn());
        // 仲間枠選択
        Application.LoadLevel("CharaSelect");
			break;
			case "menuBtnOption":
				Input.enabled = false;
				// Tab numbers: 3 stage, 4 stage detail, 7 chara, 8 option, 9 help, 10 record, 12
				// and 13 help page turns, 14 staff roll, 15 tutorial.
				StartCoroutine(showPanel(8));
				Input.enabled = true;
			break;
			case "menuBtnHelp":
				Input.enabled = false;
				StartCoroutine(showPanel(9));
				Input.enabled = true;
			break;
				//ヘルプ画面　次のページへ
			case "helpBtnNext":
				Input.enabled = false;
				// 13 moves to the next help page and 12 to the previous one, inside the help tab
				// that is already shown.
				StartCoroutine(showPanel(13));
				Input.enabled = true;
			break;
			case "helpBtnPrev":
				Input.enabled = false;
				StartCoroutine(showPanel(12));
				Input.enabled = true;
			break;
			case "menuBtnRecord":
				Input.enabled = false;
				StartCoroutine(showPanel(10));		//記録検索画面へ遷移
								
				Input.enabled = true;
			break;
			case "RecordBtnHiScore":				//ハイスコア画面へ遷移
				Input.enabled = false;
        // These three record actions need _record, which exists only after tab 10 was opened.
        StartCoroutine(_record.HiScore());
				Input.enabled = true;				
			break;
			
			case "RecordBtnTrophy":					//トロフィー画面へ遷移
				Input.enabled = false;
        StartCoroutine(_record.Trophy());
				Input.enabled = true;				
			break;
			case "RecordBtnBack":
				Input.enabled = false;
        StartCoroutine(_record.topRecord());
				Input.enabled = true;	
			break;

			case "HiScoreBtnTransmission":
				Input.enabled = false;

				//通信の通知
				StartCoroutine(_record.HighScoreCommunication());
				Input.enabled = true;
			break;

			case "TrophyBtnTransmission":
				
				Input.enabled = false;
				StartCoroutine(_record.TrophyCommunication());
				Input.enabled = true;
			break;

				/*
                 * モノリス関連処理
                */
			case "menuBtnBrisanex":
				// Input is not toggled here, unlike the other panel cases.
				StartCoroutine(NetworkController.Instance.Example_ClickLinkBrisanex());
				break;

			case "StaffRoll":
				Input.enabled = false;
				StartCoroutine(showPanel(14));
				Input.enabled = true;
				break;

			case "closeStaffRoll":
				Input.enabled = false;
				// Closes the staff roll the same way Escape closes a tab.
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));

				//前と同じ画面に戻る
				StartCoroutine(moveL());
				Input.enabled = true;
				break;



		case "Tutorial":
			Input.enabled = false;
			StartCoroutine(showPanel(15));
			Input.enabled = true;
			break;

			case "menuBtnSupport":	// サポートページへ
				// Opens the support address in the platform's browser; the menu stays as it is.
				Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_Support));
				break;

			case "menuBtnPolicy":	// プライバシーポリシーページへ
				StartCoroutine(NetworkController.Instance.Example_ClickLinkUserPolicy(transform));
					break;
		}
		// A final yield keeps every path a valid coroutine, including names no case matches.
		yield return null;
	}
	
	
	/*----------------------------------
	 *  BGM変更イベントのコールバック
	 *---------------------------------*/
	void OnBgmChanged(float val){
		// The value is saved first, then the audio manager reloads it, so the change is audible at
		// once.
		GlobalGameData.SaveBGMVolume(val);
		AudioManager.instance.LoadBGMVolume();
	}
	
	
	/*----------------------------------
	 *  SE変更イベントのコールバック
	 *---------------------------------*/
	void OnSeChanged(float val){
		GlobalGameData.SaveSEVolume(val);
		AudioManager.instance.LoadSEVolume();
	}
	


	/*-----------------------------------------------------
	 * メニューボタンリストを表示する処理
	 * 	 ボタンを表示し、移動アニメーションを開始する
	-----------------------------------------------------*/
	private IEnumerator showMenuButtons(){
		// Input stays off until the buttons are tweening and any pending stage tab has opened.
		Input.enabled = false;
		
		//ボタンを表示
		m_menuBtnStage.gameObject.SetActive(true);
		m_menuBtnChara.gameObject.SetActive(true);
		m_menuBtnOption.gameObject.SetActive(true);
		m_menuBtnHelp.gameObject.SetActive(true);
		m_menuBtnRecord.gameObject.SetActive(true);
		m_menuBtnBrisanex.gameObject.SetActive(true);
		
		// Buttons appear at rest for half a second before their position tweens start.
		yield return new WaitForSeconds(0.5f);
		
		m_menuBtnStage.gameObject.GetComponent<TweenPosition>().enabled = true;
		m_menuBtnChara.gameObject.GetComponent<TweenPosition>().enabled = true;
		m_menuBtnOption.gameObject.GetComponent<TweenPosition>().enabled = true;
		m_menuBtnHelp.gameObject.GetComponent<TweenPosition>().enabled = true;
		m_menuBtnRecord.gameObject.GetComponent<TweenPosition>().enabled = true;
		m_menuBtnBrisanex.gameObject.GetComponent<TweenPosition>().enabled = true;
		
		// An object tagged NextPanel and named StageSelect opens the stage tab at once. Any
		// NextPanel object is then destroyed so it is handled only once.
		GameObject nextPanelObj = GameObject.FindGameObjectWithTag("NextPanel");
		if(nextPanelObj != null){
			if(nextPanelObj.name == "StageSelect"){
				yield return StartCoroutine(showPanel(3));
			}
			
			Destroy (nextPanelObj);
		}
		Input.enabled = true;
	}
	
	
	
	/*-------------------------------------
	 *  パネル表示処理
	 * 	   通常のタブ処理
	 * 	     - パネルをロードする
	 * 	     - 初期データをロードする（Debug表示）
	 * 	     - ボタンのコールバック処理をセット
	-------------------------------------*/
	private IEnumerator showPanel(int tab){
		// Reopening the current tab does nothing, except for page turns 12 and 13, which always
		// run.
		if(tab == m_curTabIdx && tab != 13 && tab != 12){
			yield break;
		}
		else if(tab == 9 && (m_curTabIdx == 13 || m_curTabIdx == 12)){
			// Opening help is refused while the index shows a help page turn.
			yield break;
		}

    // 他画面に遷移したばあいはRecord画面を非表示に
    if( tab != 10 && _record != null ){
		  // Any tab other than the record tab hides the record display first.
		  _record.hideen();
    }
			
		Input.enabled = false;
		
		// An empty path is left only for 12 and 13, which reuse the help tab already shown.
		string prefab = string.Empty;
		switch(tab){
		case 3:	//ステージ選択へ
			prefab = "Prefabs/Panels/PanelStage";
			break;
		case 4:
			prefab = "Prefabs/Panels/PanelStageDetail";
			break;
		case 7:
			prefab = "Prefabs/Panels/PanelChara";
			break;
		case 8:	//オプションへ
			prefab = "Prefabs/Panels/PanelOption";
			break;
		case 9:
			prefab = "Prefabs/Panels/PanelHelp";
			break;
		case 10:
			prefab = "Prefabs/Panels/PanelRecord";
			break;
		case 12:
		case 13:
			//静的に用意してあるので、prefabのロードは不要
			break;

		case 14:
			prefab = "Prefabs/Panels/StaffRoll";
			break;

		case 15:
			prefab = "Prefabs/Panels/PanelTutorial";
			break;

		default:
			Debug.LogError("PanelMenu.showPanel: Tab does not exist.");
			yield break;
		}
		if(!prefab.Equals(string.Empty)){
			// Every tab with a prefab replaces the current one; the old one is destroyed later by
			// the slide code.
			m_oldTab = m_curTab;
			
			//次のパネルを初期化
			UnityEngine.Object data = Resources.Load(prefab, typeof(GameObject));
			m_curTab = (GameObject)Instantiate(data);
			m_curTabIdx = tab;
			
			Vector3 vecPos = m_curTab.transform.position;
			Quaternion vecRotation = m_curTab.transform.rotation;
			Vector3 vecScale = m_curTab.transform.localScale;
			// World position, rotation and local scale are saved and restored so the new tab keeps
			// the prefab's values under the menu panel.
			m_curTab.transform.parent = m_curPanelGameObject.transform;
			m_curTab.transform.position = vecPos;
			m_curTab.transform.rotation = vecRotation;
			m_curTab.transform.localScale = vecScale;

      // ハイスコアなどの記録画面であれば、RecordControllerを追加
      if(prefab == "Prefabs/Panels/PanelRecord"){
        // The record controller is added at run time and set up before any record button can reach
        // it.
        _record = m_curTab.gameObject.AddComponent<RecordController>();
        _record.setup();
      }
			
			//次のタブ内のボタンコールバックをここで初期化する
			UIButton[] btns = m_curPanelGameObject.GetComponentsInChildren<UIButton>();
			// Searches the whole menu panel, not just the new tab, so every button is pointed at
			// onButtonTapped. An existing message component is reused, so buttons never get a
			// second one.
			foreach(UIButton btn in btns){
				UIButtonMessage msg = btn.gameObject.GetComponent<UIButtonMessage>();
				if(msg == null){
					msg = btn.gameObject.AddComponent<UIButtonMessage>();
				}
				msg.target = this.gameObject;
				msg.functionName = "onButtonTapped";
			}
			
			// Sliders are bound only for the option tab; case 8 below then reads the stored
			// volumes into them.
			if(m_curTabIdx == 8){		// オプションの場合
				UISlider[] sliders = m_curPanelGameObject.GetComponentsInChildren<UISlider>();
				foreach(UISlider slider in sliders){
					if("optionSliderBGM".Equals(slider.name)){
						m_optionSliderBGM = slider;
						slider.eventReceiver = this.gameObject;
						slider.functionName = "OnBgmChanged";
					}else if("optionSliderSE".Equals(slider.name)){
						m_optionSliderSE = slider;
						slider.eventReceiver = this.gameObject;
						slider.functionName = "OnSeChanged";
					}
				}
			}
		}
		
		switch (tab){
		case 3:
			//ステージ選択をクリック
			Transform panel = m_curTab.transform.Find("panelScroll");
			panel.gameObject.SetActive(false);
			break;
		case 7:
			break;
		case 8:	//オプション
			m_optionSliderBGM.sliderValue = GlobalGameData.LoadBGMVolume();
			m_optionSliderSE.sliderValue = GlobalGameData.LoadSEVolume();
			break;
		case 9:	//ヘルプ
			m_helpPage = 0;
			break;
		case 10:	//記録
			//over ride methodでパネル生成時に対象データをセットする為、ここでは処理を行わない。
			break;
		case 13:	//ヘルプページ次をクリック
			// Pages wrap around: next from 4 gives 0, and previous from 0 (case 12) gives 4, so
			// five pages 0 to 4 cycle.
			if(m_helpPage >= 4){
				m_helpPage = 0;
			}else{
				m_helpPage++;
			}
			UISprite[] spriteNext = m_curTab.GetComponentsInChildren<UISprite>();
			foreach(UISprite spr in spriteNext){
				if("helpWindow".Equals(spr.name)){
					// Both sprite names end in the page number; page 2 selects
					// "Dommy_HELPWindow_exp_2" for the description.
					spr.spriteName = "Dommy_OPTION_BGM_Gameimage_"+m_helpPage.ToString();
				}else if("helpDescription".Equals(spr.name)){
					spr.spriteName = "Dommy_HELPWindow_exp_"+m_helpPage.ToString();
				}
			}
			// Page turns return here, skipping the slide and leaving the help tab in place.
			Input.enabled = true;
			yield break;
		case 12:	//ヘルプページ前をクリック
			if(m_helpPage <= 0){
				m_helpPage = 4;
			}else{
				m_helpPage--;
			}
			UISprite[] spritePrev = m_curTab.GetComponentsInChildren<UISprite>();
			foreach(UISprite spr in spritePrev){
				if("helpWindow".Equals(spr.name)){
					spr.spriteName = "Dommy_OPTION_BGM_Gameimage_"+m_helpPage.ToString();
				}else if("helpDescription".Equals(spr.name)){
					spr.spriteName = "Dommy_HELPWindow_exp_"+m_helpPage.ToString();
				}
			}
			Input.enabled = true;
			yield break;
		}
		
		m_animTabChangeTime = Time.time;
		
		//次のタブへアニメーションしながら移動する
		yield return StartCoroutine(moveL2R());
		// Input comes back only after the slide coroutine has finished.
		Input.enabled = true;
	}
	
	
	
	/*--------------------------------
	 * パネル固有表示処理
	 * 	 ダイアログなどの、通常の画面遷移条件でない表示処理
	--------------------------------*/
	private IEnumerator showDialog(int tab){
		// Same-index requests are ignored, as in showPanel.
		if(tab == m_curTabIdx){
			yield break;
		}
		
		Input.enabled = false;
		
		//パネルの遷移条件でない、固有のウィンドウで必要なアクション処理
    // この処理ではダイアログ表示のみしか行われてはいない。
		string prefab = string.Empty;
		switch (tab) {
		case 5:
			prefab = "Prefabs/Panels/PanelStageDialog";
			UnityEngine.Object data = Resources.Load(prefab, typeof(GameObject));
			// Created and wired like a tab, but hidden until moveDialogR2L activates it.
			m_dialog = (GameObject)Instantiate(data);
			Vector3 vecPos = m_dialog.transform.position;
			Quaternion vecRotation = m_dialog.transform.rotation;
			Vector3 vecScale = m_dialog.transform.localScale;
			m_dialog.transform.parent = m_curPanelGameObject.transform;
			m_dialog.transform.position = vecPos;
			m_dialog.transform.rotation = vecRotation;
			m_dialog.transform.localScale = vecScale;
			
			//コールバック初期化
			UIButton[] btns = m_curPanelGameObject.GetComponentsInChildren<UIButton>();
			foreach(UIButton btn in btns){
				UIButtonMessage msg = btn.gameObject.GetComponent<UIButtonMessage>();
				if(msg == null){
					msg = btn.gameObject.AddComponent<UIButtonMessage>();
				}
				msg.target = this.gameObject;
				msg.functionName = "onButtonTapped";
			}
			
			m_dialog.SetActive(false);
			break;
		case 6:
			break;
		default:
			Debug.LogError("PanelMenu.showDialog: Tab does not exist.");
			yield break;
		}
		
		
		// The dialog takes over the tab index, so showPanel's same-tab check compares against the
		// dialog.
		m_curTabIdx = tab;
		m_animTabChangeTime = Time.time;
		//次のダイアログへアニメーションしながら移動する
		switch (tab) {
		case 5:
			// One frame passes before the dialog tween is added.
			yield return 0; //描画されないオブジェクトが在るので、1フレーム飛ばす
			moveDialogR2L();
			break;
		case 6:
			yield return 0; //描画されないオブジェクトが在るので、1フレーム飛ばす
			moveDialogL2R();
			break;
		}
		
		Input.enabled = true;
	}
	
	
	/*---------------------------------------
	 * 「次へ」「戻る」などの画面推移アニメーション
	  ---------------------------------------*/
	private IEnumerator moveR2L(){
		//画面外から移動アニメーション
		float widthCur = NGUIMath.CalculateRelativeWidgetBounds(this.transform, m_curTab.transform).extents.x;
		// Start x lies just past the right edge in screen-aspect units: at 1920x1080 it is 1.78
		// plus the tab's half width.
		float curFrom = 1f * Screen.width/Screen.height+widthCur;
		float curTo = m_curTab.gameObject.transform.position.x;
		
		//画面外へ移動アニメーション
		float widthOld = 0;
		float oldFrom = 0;
		float oldTo = 0;
		if(m_oldTab != null){
			widthOld = NGUIMath.CalculateRelativeWidgetBounds(this.transform, m_oldTab.transform).extents.x;
			oldFrom = m_oldTab.gameObject.transform.position.x;
			// The old tab goes to the mirror point past the left edge.
			oldTo = -1f * Screen.width/Screen.height-widthOld;
		}
		
		if(m_curTabIdx == 13 || m_curTabIdx == 12){ //ヘルプページ前後の場合は、アニメーションせず直接表示
			yield return 0;
		}else{
			// Fraction equals elapsed time over DURATION; with DURATION 0.5, 0.25 s elapsed puts
			// both tabs halfway.
			float timeDiff = Time.time - m_animTabChangeTime;
			while(timeDiff <= DURATION) {
				if(m_oldTab != null){
					m_oldTab.transform.position = new Vector3(Mathf.Lerp(oldFrom, oldTo, timeDiff/DURATION),
											m_oldTab.transform.position.y,
											m_oldTab.transform.position.z);
				}
				m_curTab.transform.position = new Vector3(Mathf.Lerp(curFrom, curTo, timeDiff/DURATION),
											m_curTab.transform.position.y,
											m_curTab.transform.position.z);
				yield return 0;
				timeDiff = Time.time - m_animTabChangeTime;
			}
		}
		// Both tabs snap to their end positions afterwards, since the last frame of the loop may
		// not reach 1.
		if(m_oldTab != null){
			m_oldTab.transform.position = new Vector3(oldTo,
											m_oldTab.transform.position.y,
											m_oldTab.transform.position.z);
			Destroy(m_oldTab);
			m_oldTab = null;
		}
		
		//設定次の画面の設定
		m_curTab.transform.position = new Vector3(curTo,
										m_curTab.transform.position.y,
										m_curTab.transform.position.z);
		// Releases assets left unreferenced by the destroyed old tab.
		Resources.UnloadUnusedAssets();
	}
	
	
	/* パネル表示時の画面推移アニメーション*/
	private IEnumerator moveL2R(){
		//アニメーション中、ユーザ操作を無効化
		Input.enabled = false;
		
		//画面外から移動アニメーション
		float curTo = m_curTab.gameObject.transform.position.x;
		
		//画面外へ移動アニメーション
		if(m_curTabIdx != 13 && m_curTabIdx != 12){ //ヘルプページ前後の場合は、アニメーションせず直接表示
			// The old tab slides from its x to 1200 and onTweenFinish destroys it; any earlier
			// tween is removed first so only the new one runs.
			if(m_oldTab != null){
				float oldFrom = m_oldTab.gameObject.transform.position.x;
				
				Destroy(m_oldTab.GetComponent<TweenPosition>());
				TweenPosition tpo = m_oldTab.AddComponent<TweenPosition>();
				tpo.duration = DURATION;
				tpo.from.x = oldFrom;
				tpo.from.y = m_oldTab.transform.position.y;
				tpo.from.z = -1;
				tpo.to.x = 1200;
				tpo.to.y = m_oldTab.transform.position.y;
				tpo.to.z = -1;
				tpo.eventReceiver = this.gameObject;
				tpo.callWhenFinished = "onTweenFinish";
			}
			
			Destroy(m_curTab.GetComponent<TweenPosition>());
			TweenPosition tpc = m_curTab.AddComponent<TweenPosition>();
			tpc.duration = DURATION;
			// The new tab enters from x = -1200 and ends at the position it was instantiated at.
			tpc.from.x = -1200;
			tpc.from.y = m_curTab.transform.position.y;
			tpc.from.z = -1;
			tpc.to.x = curTo;
			tpc.to.y = m_curTab.transform.position.y;
			tpc.to.z = -1;
			tpc.eventReceiver = this.gameObject;
			// Only the stage tab gets a finish callback, which reveals its scroll area.
			if(m_curTabIdx == 3){// ステージ選択の場合はアニメーションで表示
				tpc.callWhenFinished = "onStageBaseTweenFinish";
			}
			// Waits while the tween stays enabled; it disables itself when it finishes.
			while(tpc.enabled){
				yield return null;
			}
		}else{//直接削除
			// Page turns have no slide, so any old tab is destroyed at once.
			if(m_oldTab != null){
				Destroy(m_oldTab);
				m_oldTab = null;
			}
		}
		
		Resources.UnloadUnusedAssets();
		Input.enabled = true;
		yield return 0;
	}

	/// <summary>
	/// Slides the current tab off to the right, destroys it and sets the index back to 0, which
	/// means the top menu with no tab open. Input is off until then.
	/// </summary>
	public IEnumerator moveL () {
		//アニメーション中、ユーザ操作を無効化
		Input.enabled = false;

		// 戻った際の場所を変更
		TweenPosition tpc = m_curTab.AddComponent<TweenPosition>();

    // ハイスコアについては右によってそのまま非表示に
    if(_record != null){
      // Record contents are hidden before the tab starts sliding.
      _record.hideen();
    }


		tpc.duration = DURATION;
		// Start x comes from the local position while y comes from the world position.
		tpc.from.x = m_curTab.transform.localPosition.x;
		tpc.from.y = m_curTab.transform.position.y;
		tpc.from.z = -1;
		tpc.to.x = 1200;
		tpc.to.y = m_curTab.transform.position.y;
		tpc.to.z = -1;

		// Reset and Play restart the tween from "from"; the loop below then waits for it to end.
		tpc.Reset ();
		tpc.Play (true);


		while(tpc.enabled){
      yield return null;
    }


		Destroy(m_curTab);
		m_curTab = null;

	
		// Back to the top menu state, so the next Escape loads the title scene.
		m_curTabIdx = 0;
		Input.enabled = true;
		yield return 0;
	}
	
	private void moveDialogR2L(){
		//画面外から移動アニメーション
		float width = 1f * Screen.width;
		
		// The dialog starts at the right screen edge at z = -3, then becomes visible.
		TweenPosition tpn = m_dialog.AddComponent<TweenPosition>();
		tpn.duration = DURATION;
		tpn.from.x = width;
		tpn.to.z = -3;
		tpn.from.z = -3;
		m_dialog.SetActive(true);
		Resources.UnloadUnusedAssets();
	}
	
	private void moveDialogL2R(){
		//画面外から移動アニメーション
		float width = 1f * Screen.width;
		
		// Any earlier tween is removed so only the closing one runs; when it ends,
		// onDialogTweenFinish destroys the dialog.
		Destroy(m_dialog.GetComponent<TweenPosition>());
		TweenPosition tpn = m_dialog.AddComponent<TweenPosition>();
		tpn.duration = DURATION;
		tpn.to.x = width;
		tpn.to.z = -3;
		tpn.from.x = m_dialog.transform.position.x;
		tpn.from.z = -3;
		tpn.eventReceiver = this.gameObject;
		tpn.callWhenFinished = "onDialogTweenFinish";
		
		Resources.UnloadUnusedAssets();
	}
	
	
	
	//------------------------------------------------
	//move modal
	//------------------------------------------------
	private void onTweenFinish(){
		// Finish callback of the old tab's slide-out in moveL2R.
		Destroy(m_oldTab);
	}
	private void onDialogTweenFinish(){
		Destroy(m_dialog);
	}	
	private void onStageBaseTweenFinish(){
		// The tab's final x becomes the end point of the scroll area, which enters from one screen
		// width left at y = 33.
		float from = m_curTab.gameObject.transform.position.x;
		float to = -1f*Screen.width;
		
		Transform panel = m_curTab.transform.Find("panelScroll");
		panel.gameObject.SetActive(true);
		TweenPosition tp = panel.gameObject.AddComponent<TweenPosition>();
		tp.duration = DURATION;
		tp.from.x = to;
		tp.from.y = 33;
		tp.from.z = -1;
		tp.to.x = from;
		tp.to.y = 33;
		tp.to.z = -1;
	}
}
