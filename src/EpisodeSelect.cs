//
// ゲームタイトル
//
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームタイトル用クラス（タイトル画面以外で使わないこと）
/// </summary>
public class EpisodeSelect : LoadResources
{

    /// <summary>
    /// Scrollオブジェクト（アタッチ用）
    /// </summary>
    GameObject scroll;
    /// <summary>
    /// stageDetailPanelオブジェクト（アタッチ用）
    /// </summary>
    GameObject stageDetail;
    /// <summary>
    /// PanelStageDialogオブジェクト（アタッチ用）
    /// </summary>		
    GameObject stageDialog;
    /// <summary>
    /// DialogFadeオブジェクト（アタッチ用）
    /// </summary>		
    GameObject stageDialogFade;
    /// <summary>
    /// BillingCheckオブジェクト（アタッチ用）
    /// </summary>		
    GameObject billingCheck;
    /// <summary>
    /// 課金用ステージオブジェクト
    /// </summary>		
    GameObject billingStage;
    /// <summary>
    /// 課金用ステージスクリプト
    /// </summary>
    BillingStage billingScript;
    /// <summary>
    /// エピソード名Panel
    /// </summary>
    UISprite EpsodeName;
    /// <summary>
    /// Shipオブジェクト
    /// </summary>
    TweenPosition Ship;
    /// <summary>
    /// リストアダイアログ
    /// </summary>
    GameObject restoreDialog;
    /// <summary>
    /// レビューダイアログ
    /// </summary>
    AppReview reviewDialog;

    /// <summary>
    /// Holds the tutorial panel spawned in SetUp and is null otherwise. While it exists, Update
    /// ignores the back key; Unity's null check turns true once the object is destroyed.
    /// </summary>
    GameObject tutorialObject;

    /// <summary>
    /// ステージ詳細
    /// </summary>
    Dictionary<string, string> stageName = new Dictionary<string, string>()
	{
		{"endress", "epsode_01"},
		{"stage1", "epsode_02"},
		{"stage2", "epsode_03"},
		{"stage3", "epsode_04"},
		{"stage4", "epsode_05"},
		{"stage5", "epsode_06"},
		{"stage6", "epsode_07"},
		{"stage7", "epsode_08"},
		{"stage8", "epsode_09"},
	};
    /// <summary>
    /// ステージの場所
    /// </summary>
    Dictionary<string, Vector2> stagePos = new Dictionary<string, Vector2>()
	{
		{"endress", new Vector2(-325.0f, -115.0f)},
		{"stage1", new Vector2(10.0f, 15.0f)},
		{"stage2", new Vector2(275.0f, -150.0f)},
		{"stage3", new Vector2(550.0f, 25.0f)},
		{"stage4", new Vector2(820.0f, -130.0f)},
		{"stage5", new Vector2(1100.0f, 40.0f)},
		{"stage6", new Vector2(1360.0f, -140.0f)},
		{"stage7", new Vector2(1680.0f, 40.0f)},
		{"stage8", new Vector2(2010.0f, -65.0f)},
	};
    /// <summary>
    /// 購入しているかどうか
    /// </summary>
    bool[] stageCharge = new bool[7];
    /// <summary>
    /// エピソード名List
    /// </summary>
    string[] episodeList = new string[]{
		"アラバスタ編",
		"空島編",
		"ウォーターセブン編",
		"スリラーバーク編",
		"マリンフォード編",
		"魚人島編",
		"パンクハザード編"};

    /// <summary>
    /// キャラ名List
    /// </summary>
    string[] charaList = new string[]{
		"チョッパー",
		"ロビン",
		"フランキー",
		"ブルック",
		"シャンクス",
		"新世界編衣装",
		"ロー"
	};
    /// <summary>
    /// 選択ステージ
    /// </summary>
    string selectStage;
    /// <summary>
    /// Message label inside BillingDialog. Its text is rewritten before each showing, per stage in
    /// Button or for the whole set in AllStageDialog.
    /// </summary>
    UILabel label_;
    /// <summary>
    /// Alpha tween on the blocking fade layer, shared by every dialog. Each use sets from and to,
    /// then calls Reset and Play, and polls enabled where the fade must finish before the next
    /// step.
    /// </summary>
    TweenAlpha ta;

    /// <summary>
    /// Load直後の処理。
    /// </summary>
    /// <returns>The up.</returns>
    public IEnumerator SetUp()
    {
        // 入力を有効化.
        if (!Input.enabled)
        {
            Input.enabled = true;
        }

        // ゲーム内で使用するオブジェクトを指定.
        this.stageDetail = this.transform.Find("panelStageDetail").gameObject;
        // Each Find looks up a child by name under this panel. If a child is renamed, Find returns
        // null and the following .gameObject or GetComponent access throws, so SetUp stops here.
        this.stageDialog = this.transform.Find("PanelStageDialog").gameObject;
        this.stageDialogFade = this.transform.Find("PanelStageDialogFade").gameObject;
        // Taken from the fade layer before that layer is deactivated below; GetComponent still
        // works on inactive objects.
        this.ta = stageDialogFade.transform.GetComponent<TweenAlpha>();
        this.billingCheck = this.transform.Find("BillingDialog").gameObject;
        this.label_ = this.billingCheck.transform.Find("Label").GetComponent<UILabel>();
        this.EpsodeName = this.transform.Find("stageSprtStageName").gameObject.GetComponent<UISprite>();
        // scroll must be assigned before CheckChargeItem runs, because that method looks up the
        // lock icons beneath it.
        this.scroll = this.transform.Find("panelScroll").gameObject;
        // Update drives this tween to sail the ship, and it treats the tween's enabled flag as the
        // "ship is moving" signal.
        this.Ship = this.scroll.transform.Find("ship").gameObject.GetComponent<TweenPosition>();
        this.reviewDialog = this.transform.Find("AppReview").GetComponent<AppReview>();
        this.restoreDialog = this.transform.Find("RestoreDialog").gameObject;
        this.billingStage = this.transform.Find("PanelBilling").gameObject;
        // billingScript.stage is later written by Button or AllStageDialog and read back by the
        // "buy" case.
        this.billingScript = billingStage.GetComponent<BillingStage>();

        /// ダイアログ関係は非表示化
        this.reviewDialog.gameObject.SetActive(false);
        this.stageDetail.SetActive(false);
        this.stageDialog.SetActive(false);
        this.stageDialogFade.SetActive(false);
        this.billingCheck.SetActive(false);
        this.EpsodeName.gameObject.SetActive(false);
        this.restoreDialog.SetActive(false);

        /// 課金アイテム確認
        CheckChargeItem();

        // Plays the intro track and then the loop track through AudioManager's coroutine; it is
        // not awaited, so setup carries on.
        StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_00_Title_Intro, AudioManager.BGMTYPE.BGM_00_Title_Loop));

        /// バックには戻って来た場合は制御
        if (!GlobalGameData.LoadEndressMode() && GlobalGameData.LoadInvokerEpisodeWindowNum() == 1)
        {
            // Restores the previous selection when coming back to this screen. stageCharge has
            // already been filled by CheckChargeItem above, and ReturnEpisodeSelect needs it for
            // its lock test. The review dialog is shown only in this case.
            StartCoroutine(ReturnEpisodeSelect());
            this.reviewDialog.gameObject.SetActive(true);
            this.reviewDialog.SetUp();
        }

        // GetInt returns 0 for a key that was never saved, so the tutorial appears on the first
        // visit. TutorialController receives the same key name through prefsName.
        if (PlayerPrefs.GetInt("episodeTutorial") == 0)
        {
            // チュートリアル表示.
            Object ob = Resources.Load("Prefabs/Panels/EpisodeTutorial");
            tutorialObject = Instantiate(ob) as GameObject;
            Vector3 pos = tutorialObject.transform.localPosition;
            Vector3 sca = tutorialObject.transform.localScale;
            // Reparenting under Anchor changes the local position and scale values, so the values
            // read from the fresh instance are written back afterwards.
            tutorialObject.transform.parent = GameObject.Find("Anchor").transform;
            tutorialObject.transform.localPosition = pos;
            tutorialObject.transform.localScale = sca;
            ob = null;
            TutorialController tuCon = tutorialObject.GetComponent<TutorialController>();
            tuCon.prefsName = "episodeTutorial";
            tuCon.imageName = "tutorial_episode0";
            // Frees the loaded prefab asset now that ob no longer refers to it.
            Resources.UnloadUnusedAssets();
            // With the tutorial on top, the fade cover is cleared at once instead of animated.
            StartCoroutine(Fade.Instance.changeAlpha(false));
        }
        else
        {
#pragma warning disable
            // ロード場面からの画面遷移.
            StartCoroutine(Fade.Instance.startOut());
#pragma warning restore
        }

        yield return 0;
    }
    #region チャージアイテムの確認
    /// <summary>
    /// Reads the saved purchase flag for each of the seven paid episodes and shows a stage's lock
    /// icon while its flag is false. Index i maps to stage i+2: i=0 is stage2 and i=6 is stage8.
    /// stage1 and endress have no entry.
    /// </summary>
    public void CheckChargeItem()
    {
        // Product ids kept in the same order as stageCharge, episodeList and charaList; the loop
        // reads exactly stageCharge.Length (7) of them.
        string[] stageStringList = new string[]{
			"com.elrira.spmoja008.arabasta",
			"com.elrira.spmoja008.skypiea",
			"com.elrira.spmoja008.waterseven",
			"com.elrira.spmoja008.thrillerbark",
			"com.elrira.spmoja008.marineford",
			"com.elrira.spmoja008.fishmanisland",
			"com.elrira.spmoja008.punkhazard",
		};

        for (int i = 0; i < this.stageCharge.Length; i++)
        {
            this.stageCharge[i] = GlobalGameData.LoadChargeGame(stageStringList[i]);
            // Looks under panelScroll for "stage"+(i+2) and its "lock" child; for example, i=3
            // toggles stage5/lock.
            this.scroll.transform.Find("stage" + (i + 2).ToString()).gameObject.transform.Find("lock").gameObject.SetActive(!stageCharge[i]);
        }

        // フルバンドル.
        int bundleNum = 0;
        // Counts the bought episodes. The buy-all button is hidden only when all seven are bought;
        // this method never shows it again.
        foreach (bool bGameBuy in this.stageCharge)
        {
            if (bGameBuy == true)
            {
                ++bundleNum;
            }
        }
        if (bundleNum == this.stageCharge.Length)
        {
            this.transform.Find("AllStageCharge").gameObject.SetActive(false);
        }
        else
        {
        }
    }
    #endregion
    /// <summary>
    /// 更新関数。 毎フレーム更新したいので。
    /// </summary>
    void Update()
    {
        /// Androidのバックキー対応
        if (Input.GetKeyUp(KeyCode.Escape) && !reviewDialog.gameObject.activeSelf && tutorialObject == null && PlayerPrefs.GetInt("WarningRestore") == 1)
        {
            // The back key runs the same closing chain as the Back button. It is blocked while the
            // review dialog or the tutorial is up, and until the WarningRestore pref is 1.
            StartCoroutine(BackFunc());
        }

        /// ステージが選択されていないなら終了する
        if (this.selectStage == null)
        {
            // There is nothing to sail to until a first stage tap or ReturnEpisodeSelect sets
            // selectStage.
            return;
        }

        /// 船が動いているときは処理無し
        /// 移動させる船の位置情報取得
        if (!this.Ship.enabled)
        {
            /// 同じステージを選択したときに移動を行わないように
            if (new Vector2(this.Ship.transform.localPosition.x, this.Ship.transform.localPosition.y) != this.stagePos[this.selectStage])
            {
                /// 今いる座標(入力できないので初期座標から移動してないことになる)
                this.Ship.from = this.Ship.transform.localPosition;
                /// ステージ全体取得
                foreach (var data in this.stagePos)
                {
                    /// from(移動する座標)がdata(ステージ全体)から見て左にある場合
                    if (Ship.from.x < data.Value.x)
                    {
                        /// dataが移動先と同じ座標もしくは他のステージの座標ならば
                        if (data.Value.x <= this.stagePos[this.selectStage].x)
                        {
                            /// 進行方向に向かせる
                            this.Ship.transform.localRotation = new Quaternion(
                                this.Ship.transform.localRotation.x,
                                0.0f,
                                this.Ship.transform.localRotation.z,
                                this.Ship.transform.localRotation.w);
                            // Rightward hop: the first entry to the ship's right that does not
                            // pass the target becomes the next stop, so the ship moves one stage
                            // per tween. Example: going from stage1 (x 10) to stage3 (x 550),
                            // endress and stage1 fail the x test and stage2 (275) is taken. After
                            // that tween stops, the next Update repeats the search and reaches
                            // stage3.
                            this.Ship.to = data.Value;
                            // Stopping at the first match keeps nearer stages from being skipped.
                            // This relies on the entries being enumerated in ascending x, as
                            // declared.
                            break;
                        }
                    }
                    /// 上記のif文の逆
                    if (Ship.from.x > data.Value.x) {
                        // The leftward hop has no break, so the last match in enumeration order
                        // wins, which is the stage nearest the ship. Example: going from stage3 (x
                        // 550) to endress, the entries endress, stage1 and stage2 all pass, and
                        // stage2 (275) is kept.
                        if (data.Value.x >= this.stagePos [this.selectStage].x)
                        {
                            // Sets the rotation's y component for leftward travel, the counterpart
                            // of the 0 set for rightward travel.
                            this.Ship.transform.localRotation = new Quaternion (
                            this.Ship.transform.localRotation.x,
                            180.0f,
                            this.Ship.transform.localRotation.z,
                            this.Ship.transform.localRotation.w);
                            this.Ship.to = data.Value;
                        }
                    }
                }
                // Reset rewinds the tween to from, and Play(true) runs it forward. A finished NGUI
                // tween disables itself, which lets the next Update pick the following hop.
                this.Ship.Reset ();
                this.Ship.Play (true);
            }
        }
    }
    /// <summary>
    /// 各ボタンが押されたときの処理
    /// </summary>
    /// <returns>The button.</returns>
    /// <param name="obj">Object.</param>
    public IEnumerator Button(GameObject obj)
    {
        // Shared by the branches that slide a panel in.
        TweenPosition pos;
        // Dispatch goes by the tapped object's name, so each scene button must carry exactly one
        // of these case names.
        switch (obj.name)
        {
            case "endress":
            case "stage1":
            case "stage2":
            case "stage3":
            case "stage4":
            case "stage5":
            case "stage6":
            case "stage7":
            case "stage8":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // The first tap on a stage only selects it, and Update then sails the ship there.
                // A second tap on the already selected stage opens that stage's dialog.
                if (obj.name == this.selectStage)
                {
                    /// EndressStageダイアログの場合
                    if (obj.name == "endress")
                    {
                        yield return StartCoroutine(EndressDialog(obj));
                        yield break;
                    }
                    // Input stays off until the panel has slid in. The ship tween is stopped and
                    // the ship snapped onto the stage in case it was still travelling.
                    Input.enabled = false;
                    this.Ship.enabled = false;
                    this.Ship.transform.localPosition = this.stagePos [this.selectStage];
                    // Substring(5) takes the digit after "stage", and subtracting 2 gives the
                    // stageCharge index (stage4 → 2). The stage1 test comes first so that stage1
                    // never indexes -1.
                    if (obj.name != "stage1" && this.stageCharge[int.Parse(this.selectStage.Substring(5)) - 2] == false)
                    {
                        /// 課金ダイアログの場合
                        this.stageDialogFade.SetActive(true);
                        // Fades the blocking layer from 0 to 1 and waits for it to finish before
                        // the dialog appears.
                        ta.from = 0.0f;
                        ta.to = 1.0f;
                        ta.Reset();
                        ta.Play(true);
                        while (ta.enabled)
                        {
							yield return null;
                        }
                        // Episode and character names share the stageCharge index, so stage4 uses
                        // the third entry of each list.
                        label_.text = episodeList[int.Parse(selectStage.Substring(5)) - 2] + "は\n購入するとプレイできるぞ！！\n購入すると" + charaList[int.Parse(selectStage.Substring(5)) - 2] + "が使用可能に！！";
                        this.billingCheck.SetActive(true);
                        pos = this.billingCheck.GetComponent<TweenPosition>();
                        // The dialog slides from 1000 units right of where it currently sits back
                        // to that spot.
                        pos.from = this.billingCheck.transform.localPosition + Vector3.right * 1000.0f;
                        pos.to = this.billingCheck.transform.localPosition;
                        // Remembers which stage the "buy" case should pass on.
                        this.billingScript.stage = obj.name;
                        pos.Reset();
                        pos.Play(true);
						while(pos.enabled)
                        {
							yield return null;
						}
                    }
                    else
                    {
                        this.stageDetail.SetActive(true);
                        /// 選択したステージをGlobalGameDataに保存
                        int stageNum = int.Parse(obj.name.Substring(5));
                        GlobalGameData.SaveEpisodeNum(stageNum);
                        /// ステージ詳細ダイアログの場合
                        PanelStageDetail det = this.stageDetail.GetComponent<PanelStageDetail>();
                        det.Hidden(true);
                        det.FirstHidden(false);
                        det.stageEnabled(this.stageCharge);
                        det.ChangeLogo(stageNum);
                        det.ChangeRank(stageNum);
                        pos = this.stageDetail.GetComponent<TweenPosition>();
                        pos.from = this.stageDetail.transform.localPosition + Vector3.right * 1000.0f;
                        pos.to = this.stageDetail.transform.localPosition;
                        pos.Reset();
                        pos.Play(true);
						while(pos.enabled)
                        {
							yield return null;
						}
                    }
                    var det2 = this.stageDetail.GetComponent<PanelStageDetail>();
                    // Runs after either branch, including the billing one, once the slide has
                    // ended.
                    det2.FirstHidden(true);
                    Input.enabled = true;
                }
                else
                {
                    // A tap on a different stage shows the episode-name sprite mapped in stageName
                    // and fits the sprite's size with MakePixelPerfect. It also makes this stage
                    // the new target for Update.
                    if (this.EpsodeName.gameObject.activeSelf == false)
                    {
                        this.EpsodeName.gameObject.SetActive(true);
                    }
                    this.EpsodeName.spriteName = this.stageName [obj.name];
                    this.EpsodeName.MakePixelPerfect();
                    this.selectStage = obj.name;
                }
                break;

            case "AllStageCharge":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Waits for AllStageDialog, which tags billingScript.stage with this button's
                // name.
                yield return StartCoroutine(AllStageDialog(obj));
                break;
            case "stage1Btn":
            case "stage2Btn":
            case "stage3Btn":
            case "stage4Btn":
            case "stage5Btn":
            case "stage6Btn":
            case "stage7Btn":
            case "stage8Btn":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                Input.enabled = false;
                /// ボタンを選択させないレイヤーを有効化
                this.stageDialogFade.SetActive(true);
                ta.from = 0.0f;
                ta.to = 1.0f;
                ta.Reset();
                ta.Play(true);
                while(ta.enabled)
                {
                    yield return null;
                }
                /// 選択ステージダイアログを有効化
                this.stageDialog.SetActive(true);
                // For "stage3Btn", Substring(5,1) is "3". Only a single digit is read.
                string stageNumStr = obj.name.Substring(5, 1);
                GlobalGameData.SaveStageNum(int.Parse(stageNumStr));
                // エンドレスもしくはストーリーモードを保存.

                GlobalGameData.SaveQuizModeNum(obj.transform.parent.name);
                // The mode saved just above is the name of the button's parent object.
                pos = this.stageDialog.GetComponent<TweenPosition>();
                string epName = this.EpsodeName.spriteName;
                // StageDialog receives the tapped button and the name of the sprite currently
                // shown as the episode title.
                this.stageDialog.GetComponent<StageDialog>().Setup(obj, epName);
                pos.from = this.stageDialog.transform.localPosition + Vector3.right * 1000.0f;
                pos.to = this.stageDialog.transform.localPosition;
                pos.Reset();
                pos.Play(true);
				while(pos.enabled)
                {
					yield return null;
				}
                Input.enabled = true;
                break;
            case "playGame":
                // Input is locked during the fade to opaque. The sound is played and input
                // re-enabled just before the LoadGame scene is requested.
                Input.enabled = false;
#pragma warning disable
                yield return StartCoroutine(Fade.Instance.startIn());
#pragma warning restore
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                Input.enabled = true;
                Application.LoadLevel("LoadGame");
                break;
            case "Restore":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Same fade-then-slide pattern as the stage dialog, applied to the restore dialog.
                Input.enabled = false;
                /// ボタンを選択させないレイヤーを有効化
                this.stageDialogFade.SetActive(true);
                ta.from = 0.0f;
                ta.to = 1.0f;
                ta.Reset();
                ta.Play(true);
                while(ta.enabled)
                {
                    yield return null;
                }
                /// リストアダイアログを有効化
                this.restoreDialog.SetActive(true);
                var pos1 = this.restoreDialog.GetComponent<TweenPosition>();
                pos1.from = this.restoreDialog.transform.localPosition + Vector3.right * 1000.0f;
                pos1.to = this.restoreDialog.transform.localPosition;
                pos1.Reset();
                pos1.Play(true);
				while(pos1.enabled)
                {
					yield return null;
				}
                Input.enabled = true;
                break;
            case "Back":
                // The Back button shares BackFunc with the Escape key handling in Update.
                StartCoroutine(BackFunc());
                break;
            case "panelBilling":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Closes the billing dialog without waiting: the layer's alpha tween runs toward 0
                // while the dialog is hidden at once.
                ta.from = 1.0f;
                ta.to = 0.0f;
                ta.Reset();
                ta.Play(true);
                this.billingCheck.SetActive(false);
                break;
            case "buy":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Hides the layer and dialog right away and hands the remembered stage name to
                // StartCharge, which runs in its own coroutine.
                this.stageDialogFade.SetActive(false);
                this.billingCheck.SetActive(false);
                /// 課金スクリプトに通知
                StartCoroutine(billingScript.StartCharge(billingScript.stage));
                break;
            case "restoreStart":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Same as "buy", but calls Restore, which takes no stage.
                this.stageDialogFade.SetActive(false);
                this.restoreDialog.SetActive(false);
                /// 課金スクリプトに通知
                StartCoroutine(billingScript.Restore());
                break;
            case "LinkActOnSpecComm":
                StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
                // Starts NetworkController's coroutine and passes it this panel's transform.
                StartCoroutine(NetworkController.Instance.Example_ClickLinkActOnSpecCommTrans(this.transform));
                break;
            default:
                break;
        }
        yield return 0;
    }
    /// <summary>
    /// Closes only the topmost open panel per press, checked in this order: billing dialog, stage
    /// dialog, detail panel, restore dialog. When none is open, it fades to opaque and loads
    /// MainScene. Input is off during the animation.
    /// </summary>
    private IEnumerator BackFunc()
    {
        PanelStageDetail det = this.stageDetail.GetComponent<PanelStageDetail>();
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
        Input.enabled = false;
        if (this.billingCheck.activeSelf)
        {
            // The billing dialog slides 1000 units left first; the layer's fade-out then starts
            // without being waited for.
            ta.from = 1.0f;
            ta.to = 0.0f;
            var pos = this.billingCheck.GetComponent<TweenPosition>();
            pos.from = this.billingCheck.transform.localPosition;
            pos.to = this.billingCheck.transform.localPosition + Vector3.left * 1000.0f;
            pos.Reset();
            pos.Play(true);
            while(pos.enabled)
            {
                yield return null;
            }
            ta.Reset();
            ta.Play(true);
            this.billingCheck.SetActive(false);
            pos.Reset();
        }
        else if (this.stageDialog.activeSelf)
        {
            // The stage dialog slides out, then the code waits for the fade to reach 0 before
            // switching off both the layer and the dialog.
            ta.from = 1.0f;
            ta.to = 0.0f;
            var pos = this.stageDialog.GetComponent<TweenPosition>();
            pos.from = this.stageDialog.transform.localPosition;
            pos.to = this.stageDialog.transform.localPosition + Vector3.left * 1000.0f;
            pos.Reset();
            pos.Play(true);
            while(pos.enabled)
            {
                yield return null;
            }
            ta.Reset();
            ta.Play(true);
			while(ta.enabled)
            {
				yield return null;
			}
            this.stageDialogFade.SetActive(false);
            this.stageDialog.SetActive(false);
            /// 最初のアニメーションをするために初期化
            pos.Reset();
        }
        else if (this.stageDetail.activeSelf)
        {
            // The detail panel has no fade layer under it; Hidden(false) is set before it slides
            // out.
            det.Hidden(false);
            var pos = this.stageDetail.GetComponent<TweenPosition>();
            pos.from = this.stageDetail.transform.localPosition;
            pos.to = this.stageDetail.transform.localPosition + Vector3.left * 1000.0f;
            pos.Reset();
            pos.Play(true);
			while(pos.enabled)
            {
				yield return null;
			}
            this.stageDetail.SetActive(false);
            /// 最初のアニメーションをするために初期化
            pos.Reset();
        }
        else if (this.restoreDialog.activeSelf)
        {
            var pos = this.restoreDialog.GetComponent<TweenPosition>();
            pos.from = this.restoreDialog.transform.localPosition;
            pos.to = this.restoreDialog.transform.localPosition + Vector3.left * 1000.0f;
            pos.Reset();
            pos.Play(true);
            while(pos.enabled)
            {
                yield return null;
            }
            this.restoreDialog.SetActive(false);
            /// 最初のアニメーションをするために初期化
            pos.Reset();
            // The restore path switches the layer off directly, with no alpha tween.
            this.stageDialogFade.SetActive(false);
        }
        else
        {
#pragma warning disable
            yield return StartCoroutine(Fade.Instance.startIn());
#pragma warning restore
            Application.LoadLevel("MainScene");
        }
        // Reached by every branch; on the scene-load branch it runs after LoadLevel is called.
        Input.enabled = true;
    }
    /// <summary>
    /// バックから戻ってきたときに制御
    /// </summary>
    IEnumerator ReturnEpisodeSelect()
    {
        /// 何番目のストーリーか調べて文字列として取得
        int epNum = GlobalGameData.LoadEpisodeNum();
        // Builds the stage key from the saved episode number, so 3 becomes "stage3". A number
        // outside 1 to 8 matches no case below, but selectStage is set anyway.
        string epName = "stage" + epNum;
        // Because selectStage is set before the switch, the comparison below holds for every
        // matching case.
        this.selectStage = epName;
        switch (epName)
        {
            case "endress":
            case "stage1":
            case "stage2":
            case "stage3":
            case "stage4":
            case "stage5":
            case "stage6":
            case "stage7":
            case "stage8":
                if (epName == this.selectStage)
                {
                    // Snaps the ship onto the saved stage instead of sailing. With the position
                    // now equal to stagePos, Update starts no tween.
                    Input.enabled = false;
                    this.Ship.enabled = false;
                    this.Ship.transform.localPosition = this.stagePos [this.selectStage];

                    // A locked stage opens no panel and only its name is shown. Otherwise the
                    // detail panel reappears at its resting place without the slide that Button
                    // uses.
                    if (epName != "stage1" && this.stageCharge [int.Parse (this.selectStage.Substring (5)) - 2] == false) {
                    } else {
                        this.stageDetail.SetActive (true);
                        /// 選択したステージをGlobalGameDataに保存
                        int stageNum = int.Parse (epName.Substring (5));
                        GlobalGameData.SaveEpisodeNum (stageNum);
                        /// ステージ詳細ダイアログの場合
                        PanelStageDetail det = this.stageDetail.GetComponent<PanelStageDetail> ();
                        det.Hidden (true);
                        det.stageEnabled (this.stageCharge);
                        det.ChangeLogo (stageNum);
                        det.ChangeRank (stageNum);
                    }
                    EpsodeName.gameObject.SetActive (true);
                    EpsodeName.spriteName = stageName [epName];
                    EpsodeName.MakePixelPerfect ();
                    Input.enabled = true;
                }
                else
                {
                    if (this.EpsodeName.gameObject.activeSelf == false)
                    {
                        this.EpsodeName.gameObject.SetActive(true);
                    }
                    this.EpsodeName.spriteName = this.stageName [epName];
                    this.EpsodeName.MakePixelPerfect();
                    this.selectStage = epName;
                }
                break;
            default:
                break;
        }

        yield return 0;
    }
    #region ストーリー/エンドレスダイアログの場合(動きが特殊)
    /// <summary>
    /// Endless counterpart of a second stage tap: snaps the ship to endress, fades the layer in and
    /// slides the stage dialog in. The endless stage has no lock test.
    /// </summary>
    private IEnumerator EndressDialog(GameObject obj)
    {
        Input.enabled = false;
        this.Ship.enabled = false;
        this.Ship.transform.localPosition = this.stagePos ["endress"];
        /// ボタンを選択させないレイヤーを有効化
        this.stageDialogFade.SetActive(true);
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.Reset();
        ta.Play(true);
        while(ta.enabled)
        {
            yield return null;
        }
        /// 選択ステージダイアログを有効化
        this.stageDialog.SetActive(true);
        var pos = this.stageDialog.GetComponent<TweenPosition>();

        // After the first endless tap, this is the sprite that stageName maps to "endress".
        string epName = this.EpsodeName.spriteName;
        
        this.stageDialog.GetComponent <StageDialog> ().Setup (obj, epName);
        pos.from = this.stageDialog.transform.localPosition + Vector3.right * 1000.0f;
        pos.to = this.stageDialog.transform.localPosition;
        pos.Reset();
        pos.Play(true);
		while(pos.enabled)
        {
			yield return null;
		}
        Input.enabled = true;
    }
    #endregion
    #region 全部購入の場合(動きが特殊)
    /// <summary>
    /// Same fade-then-slide sequence as per-stage billing, with a fixed question text.
    /// billingScript.stage is set to the button's name only after the slide, and "buy" later passes
    /// that name to StartCharge.
    /// </summary>
    private IEnumerator AllStageDialog(GameObject obj)
    {
        Input.enabled = false;
        /// ボタンを選択させないレイヤーを有効化
        this.stageDialogFade.SetActive(true);
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.Reset();
        ta.Play(true);
        while(ta.enabled)
        {
            yield return null;
        }
        label_.text = "全てのステージを購入しますか？";
        this.billingCheck.SetActive(true);
        var pos = this.billingCheck.GetComponent<TweenPosition>();
        pos.from = this.billingCheck.transform.localPosition + Vector3.right * 1000.0f;
        pos.to = this.billingCheck.transform.localPosition;
        pos.Reset();
        pos.Play(true);
		while(pos.enabled)
        {
			yield return null;
		}
        this.billingScript.stage = obj.name;
        Input.enabled = true;
    }
    #endregion
}
