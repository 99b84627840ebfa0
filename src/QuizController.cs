/*
 * Runs the quiz side of a battle. SetUp builds the answer buttons, finds the panel objects and
 * picks the per-question time limit from the stored quiz mode. It then starts QuizInitialize,
 * which loads and shuffles the question lines. Once Cache sets the state to non, Update counts
 * unpaused time: in non it opens a normal or boss panel every quizinterval seconds, and in nomal
 * or boss it starts an enemy attack each time the limit passes. MarkAnswer and BossQuizMarkAnswer
 * score an answer, show a mark and, after a second, clear the panel through DestroyQuizePanel,
 * which returns to non or starts the SP attack. GameEnd saves the score and loads the Result
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Needs child objects Label_Question, Sprite_QuestionBord, Sprite_mark, BossQuiz (with its own
/// children), Sprite_End and Button_Pause, and AttackController, SkillController and
/// SPGageController on the same GameObject. Update does nothing while table is still null, so SetUp
/// has to run first.
/// </summary>
public class QuizController : MonoBehaviour {

    string resourcesRootName = "Prefabs/Game/";

    //クイズ表示関連
	private DataTable table;
	private CharaController posscript;
	/// <summary>
	/// Each entry is one comma-separated line from a quiz text file. Field 1 is the question, field
	/// 2 the correct answer, fields 3 to 5 the wrong answers and field 6 the difficulty.
	/// </summary>
	private List<String> questiondatalist = new List<string>();
	/// <summary>
	/// Index of the next question to show. It wraps to 0 after the last entry, so the shuffled
	/// order repeats.
	/// </summary>
	private int questionnum;

	/// <summary>
	/// Update counts the answer limit only in nomal and boss, and counts toward the next quiz only
	/// in non. Both mark methods ignore answers in non and sp. The state is held at stop during the
	/// boss intro.
	/// </summary>
	private enum QUIZESTATE{
		init,
		non,
		nomal,
		boss,
		sp,
		stop
	}
	/// <summary>
	/// Starts at init, the first enum value, so no quiz timing happens until Cache sets non.
	/// </summary>
	private QUIZESTATE state;

	//制限時間関連
	private float questiontimer;
	/// <summary>
	/// Overwritten in SetUp from quizMode: 3, 2.5 or 2 seconds.
	/// </summary>
	private float questiontimelimit = 3.0f;
	private float quizintervaltimer;
	/// <summary>
	/// SetUp replaces this with 1, so the next quiz opens just over one unpaused second after the
	/// state returns to non.
	/// </summary>
	private float quizinterval = 20.0f;

    //スコア関連
    private int anscount;
    private int anssuccesscount;
    private int playerDown;
	
	//連続正解フィーバー関連
	private int chainbouas;
	/// <summary>
	/// Each correct answer adds chainbouasbase times the square of the current chain. Three in a
	/// row add 100 + 400 + 900 = 1400.
	/// </summary>
	private int chainbouasbase = 100;
	private int chaincount;
	private int chaincountmax;
	
	//プレイ時間関連
	private float playtime;
	
	//連続ボスクイズ防止関連
	private bool bossquizflag = false;
	
	//ボスクイズ関連
	
	private GameObject gameVSobj;
	private GameObject bossNameObj;
	private GameObject bossCommentObj;
	private GameObject bossBackObj;
	/// <summary>
	/// Index 0 is the boss intro background and index 1 the background once the answers appear.
	/// </summary>
	private Material[] bossTex = new Material[2];
	/// <summary>
	/// Indexed with the front player's character number minus one, so those numbers run from 1 to
	/// 20.
	/// </summary>
	private string[] playerName = { "ikki_luffy", "ikki_zoro", "ikki_nami", "ikki_usopp", "ikki_sanji", "ikki_chopper", "ikki_robin", "ikki_fracky", "ikki_brook",
		"ikki_luffy02", "ikki_zoro02", "ikki_nami02", "ikki_usopp02", "ikki_sanji02", "ikki_chopper02", "ikki_robin02", "ikki_fracky02", "ikki_brook02", "ikki_shanks", "ikki_low"};
	/// <summary>
	/// Indexed with the boss's GetCharanum() minus one, so those numbers run from 1 to 16.
	/// Substring(5) of the chosen name builds the name and talk sprite names; "ikki_hachi" gives
	/// name_hachi and talk_hachi_01 to _03.
	/// </summary>
	private string[] bossName = { "ikki_hachi", "ikki_arlong", "ikki_bon", "ikki_croco", "ikki_ohm", "ikki_enel", 
		"ikki_kaku", "ikki_rucchi", "ikki_oz", "ikki_moria", "ikki_sengoku", "ikki_akainu", "ikki_dekken", "ikki_hody", "ikki_mone", "ikki_siza" };
	/// <summary>
	/// Added to timerObj when a boss quiz opens and destroyed in DestroyQuizePanel. A destroyed
	/// component compares equal to null in Unity, so the next boss quiz adds a fresh one.
	/// </summary>
	private TimerController time;
	// ボスクイズの際はどのキャラでもこのスプライトが適用される
	private GameObject bordobj;
	private GameObject timerObj;
	private UnityEngine.GameObject boss_question_obj;
	
	//ゲーム終了エンド演出用オブジェクト
	private UnityEngine.GameObject end;
	
	//SP関連
	private AttackController attackScript;
	/// <summary>
	/// MarkAnswer sets -1 when the SP gauge is full, and EndSPMode resets it to 0. While it is
	/// nonzero, Update skips all quiz timing and DestroyQuizePanel starts the SP attack instead of
	/// returning to non.
	/// </summary>
	private int spmode = 0;   //0:通常攻撃　1:SP攻撃
	
	private GameObject question_obj;      //問題のテキスト
	private GameObject questionbord_obj;  //問題の背景
	private GameObject mark_obj;          //正解×のマーク表示画像
	private UISprite markSprite;          //マークのスプライト格納用変数
	private GameObject[] answer_obj = new GameObject[4];      //通常のクイズ時の答えテキスト
	private GameObject[] boss_answer_obj = new GameObject[2]; //ボスクイズの答えテキスト

	/// <summary>
	/// Indexed by chapter minus one. Story mode reads only the saved episode's file; endless mode
	/// always reads index 0 and adds indices 1 to 7 when those stages are cleared.
	/// </summary>
	private string[] mQuizeFileName = new string[8]{"textdata/quize1", "textdata/quize2", "textdata/quize3", "textdata/quize4", "textdata/quize5", "textdata/quize6", "textdata/quize7", "textdata/quize8"};

	// 攻撃フラグ
	private bool atkFlag = false;
	private const float FONTSIZE_WIDTH_BOSSCOMMENT = 40.0f;
	private const float FONTSIZE_HIGHT_BOSSCOMMENT = 40.0f;
	//ボスクイズ文字サイズ
	private const float FONTSIZE_WIDTH_QUIZQUESTION = 25.0f;
	private const float FONTSIZE_HIGHT_QUIZQUESTION = 25.0f;
	//クイズ文字サイズ
	private const float FONTSIZE_WIDTH_QUIZANS = 32.0f;
	private const float FONTSIZE_HIGHT_QUIZANS = 32.0f;

	/// <summary>
	/// Saved difficulty. It sets the time limit and, in story mode, keeps only questions whose
	/// field 6 is at most this value.
	/// </summary>
	private int quizMode;

	// Use this for initialization
	public IEnumerator SetUp () {

        // A one-second gap between quizzes replaces the field's initial 20.
        quizinterval = 1;

		//初期セットアップ
		table = DataTable.Instance;
		
		//問題用obj読み込み　プリペア
        UnityEngine.Object quizButton = Resources.Load(resourcesRootName + "Button_Ans");
		// Makes four buttons named Button_Ans0 to Button_Ans3. Index 0 always gets the correct
		// answer, and HalfQuestion finds buttons by these names.
		for(int i = 0;i < answer_obj.Length;i++){
			answer_obj[i] = GameObject.Instantiate(quizButton) as GameObject;
			answer_obj[i].transform.parent = transform;
			answer_obj[i].name = "Button_Ans" + i;
			answer_obj[i].SetActive(false);
		}
		// The boss buttons get the names Button_Ans0 and Button_Ans1 later, in MakeBossQuizePanel.
		for(int i = 0;i < boss_answer_obj.Length;i++){
			boss_answer_obj[i] = GameObject.Instantiate(quizButton) as GameObject;
			boss_answer_obj[i].transform.parent = transform;
			boss_answer_obj[i].SetActive(false);
		}
		quizButton = null;
		question_obj = transform.Find("Label_Question").gameObject;
		questionbord_obj =transform.Find("Sprite_QuestionBord").gameObject;
		mark_obj =transform.Find("Sprite_mark").gameObject;
		markSprite = mark_obj.transform.Find("sprite").GetComponent<UISprite>();
		//ボスクイズ用obj読み込み
		bordobj = transform.Find("BossQuiz").gameObject;
		gameVSobj = bordobj.transform.Find("BossQuiz_VS").gameObject;
        bossNameObj = bordobj.transform.Find("BossName").gameObject;
        bossCommentObj = bordobj.transform.Find("BossComment").gameObject;
        bossBackObj = bordobj.transform.Find("BossQuiz_Back").gameObject;
        timerObj = bordobj.transform.Find("BossQuiz_TimeCounter").gameObject;
		boss_question_obj = bordobj.transform.Find("Label_Question2").gameObject;
		end = transform.Find("Sprite_End").gameObject;
		
		// Everything stays hidden until a quiz opens.
		question_obj.SetActive(false);
		questionbord_obj.SetActive(false);
		mark_obj.SetActive(false);
		bordobj.SetActive(false);
		timerObj.SetActive(false);
		boss_question_obj.SetActive(false);
		// Resetting the tween lets LoadSceanCoroutine play the end logo from its starting alpha.
		end.GetComponent<TweenAlpha>().Reset();
		end.SetActive(false);
		bossTex[0] = Resources.Load("Images/ikkiFrame_01") as Material;
		bossTex[1] = Resources.Load("Images/ikkiFrame_02") as Material;
		
        // Mode 1 gives 3 seconds, mode 2 gives 2.5, and any other value gives 2.
        quizMode = GlobalGameData.LoadQuizModeNum();
        if (quizMode == 1)
        {
			questiontimelimit = 3.0f;
		}
        else if(quizMode == 2)
        {
			questiontimelimit = 2.5f;
		}
		else
        {
			questiontimelimit = 2.0f;
        }
		
		// These setup coroutines run side by side. SetUp does not wait for them, only yields once
		// after starting them.
		StartCoroutine(table.GetEndressScript().SetUp());

		attackScript = this.gameObject.GetComponent<AttackController>();
		StartCoroutine(attackScript.SetUp ());
		StartCoroutine(this.gameObject.GetComponent<SkillController>().SetUp());
		StartCoroutine(QuizInitialize());
		yield return 0;
	}

	private IEnumerator QuizInitialize(){
		// プレイするバックミュージック開始
		StartCoroutine(PlayGameBGM());
		
		// Cached front-player script. CheckBossAtack, the boss panel and the SP check read
		// positions and character numbers from it.
		posscript = table.GetCharaScript();
		// Endless mode pools several files without the difficulty filter; story mode reads one
		// chapter filtered by quizMode.
		if(table.GetEndressMode()){
			yield return StartCoroutine(LoadEndressQuiz());
		}else{
			yield return StartCoroutine(LoadQuizeData());
		}

		// Shuffled once, so questionnum then walks the pool in random order.
		yield return StartCoroutine(RandamSortQuizeData());

		// The fade finishes before any tutorial is shown.
		yield return StartCoroutine(Fade.Instance.startOut());

		// チュートリアルの表示↓

			if (!table.GetEndressMode() && PlayerPrefs.GetInt("gameTutorial") == 0) {
				// 一時停止
				StopMotionAllCharacter();
				
				// チュートリアル画像準備
				UnityEngine.Object tutorialImage = Resources.Load("Prefabs/Panels/ButtleTutorial");
				GameObject tu = GameObject.Instantiate(tutorialImage) as GameObject;
				
				// Assigning transform.parent keeps the world transform and changes the local
				// values, so the prefab's local position and scale are saved and put back after
				// reparenting.
				Vector3 pos = tu.transform.localPosition;
				Vector3 sca = tu.transform.localScale;
				tu.transform.parent = transform;
				tu.transform.localPosition = pos;
				tu.transform.localScale = sca;
				
				TutorialController tuCon = tu.GetComponent<TutorialController>();
				// The tutorial calls RecoveryStopMotionAllCharacter by name on this object to
				// resume the battle that StopMotionAllCharacter paused.
				tuCon.afterCallObject = this.gameObject; // チュートリアル終了時に呼び出してほしいスプリクトがアタッチされた親オブジェクト
				tuCon.afterCallMethod = "RecoveryStopMotionAllCharacter"; // チュートリアル終了時に呼び出してほしいメソッド
				tuCon.prefsName = "gameTutorial"; // PrefsName チュートリアルを終了したらバトルシーン上で見れないようにする用
				tuCon.imageName = "tutorial_buttle0";
				tutorialImage = null;
			}else if(table.GetEndressMode() && PlayerPrefs.GetInt("endressTutorial") == 0) {
				
				// チュートリアル停止状態
				StopMotionAllCharacter();
				
				// チュートリアル画像準備
				UnityEngine.Object tutorialImage = Resources.Load("Prefabs/Panels/EndressTutorial");
				GameObject tu = GameObject.Instantiate(tutorialImage) as GameObject;
				
				// Same reparenting step as the story tutorial, so the prefab keeps its own layout.
				Vector3 pos = tu.transform.localPosition;
				Vector3 sca = tu.transform.localScale;
				tu.transform.parent = transform;
				tu.transform.localPosition = pos;
				tu.transform.localScale = sca;
				
				TutorialController tuCon = tu.GetComponent<TutorialController>();
				tuCon.afterCallObject = this.gameObject; // チュートリアル終了時に呼び出してほしいスプリクトがアタッチされた親オブジェクト
				tuCon.afterCallMethod = "RecoveryStopMotionAllCharacter"; // チュートリアル終了時に呼び出してほしいメソッド
				tuCon.prefsName = "endressTutorial"; // PrefsName チュートリアルを終了したらバトルシーン上で見れないようにする用
				tuCon.imageName = "tutorial_endress0";
				tutorialImage = null;
			}
		// チュートリアルの表示↑
		yield return 0;
	}

	/// <summary>
	/// Turns each panel on and off once so it is prepared before its first real use. Setting non at
	/// the end lets Update start counting toward the first quiz.
	/// </summary>
	public IEnumerator Cache(){
		// メモリキャッシュのために一度表示状態しておく
		StopMotionAllCharacter();
		questionbord_obj.SetActive (true); questionbord_obj.SetActive (false);
		question_obj.SetActive (true); question_obj.SetActive (false);
		bordobj.SetActive (true); bordobj.SetActive (false);
		mark_obj.SetActive (true); mark_obj.SetActive (false);
		
		RecoveryStopMotionAllCharacter();
		state = QUIZESTATE.non;
		yield return 0;
	}
	
	//ゲーム中のBGMを再び再生するメソッド
	public IEnumerator PlayGameBGM(){
		
		//エンドレスのときは別のBGMを流す
		if (table.GetEndressMode()) {
			// Endless mode has its own intro and loop pair.
			yield return StartCoroutine (AudioManager.instance.LoopPointBGMPlay (AudioManager.BGMTYPE.BGM_03_Endress_Intro, AudioManager.BGMTYPE.BGM_03_Endress_Loop));
		} else {
			// Episodes below 7 use the first track pair and episode 7 and later the second. The
			// same choice restores the music after a boss quiz.
			if (table.GetEpisodeNum () < 7) {
				yield return StartCoroutine (AudioManager.instance.LoopPointBGMPlay (AudioManager.BGMTYPE.BGM_01_Rookie_Intro, AudioManager.BGMTYPE.BGM_01_Rookie_Loop));
			} else {
				yield return StartCoroutine (AudioManager.instance.LoopPointBGMPlay (AudioManager.BGMTYPE.BGM_02_NewWorld_Intro, AudioManager.BGMTYPE.BGM_02_NewWorld_Loop));
			}
		}
		yield return 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing runs before SetUp, while the battle is paused, or after GameEnd.
		if(table == null){
			return;
		}
		if(table.GetStop()){
			return ;
		}
		if(table.GetGameEnd()){
			return;
		}
		
		// Only unpaused time counts. SaveScoreData stores it as the clear time.
		playtime += Time.deltaTime;  
		// A nonzero spmode suspends both the answer timer and the gap between quizzes.
		if(spmode == 0){
			
			if(state == QUIZESTATE.nomal || state == QUIZESTATE.boss){
				questiontimer += Time.deltaTime;
				// atkFlag blocks the timeout attack while MarkAnswer is handling an answer.
				if(questiontimer > questiontimelimit && !atkFlag){
					StartCoroutine(attackScript.EnemyAttack());
					// Subtracting keeps the overshoot. With a 2 s limit and the timer at 2.03, it
					// drops to 0.03, and enemy attacks repeat every 2 s until the player answers.
					this.questiontimer -= questiontimelimit;
				}
			}else if(state == QUIZESTATE.non){
				quizintervaltimer += Time.deltaTime;
				if(quizintervaltimer > quizinterval){
					// The gap restarts from zero whichever panel opens.
					quizintervaltimer = 0;
					if(CheckBossAtack()){
						// Range(0, 101) gives 0 to 100, so "below 25" is 25 of 101 values.
						// bossquizflag is set only after a normal quiz, so two boss quizzes never
						// follow each other.
						int randam = UnityEngine.Random.Range (0, 101);
						if (randam < 25 && bossquizflag) {
							StartCoroutine ("MakeBossQuizePanel");
							bossquizflag = false;
							// Returning skips the normal panel; the boss coroutine sets its own
							// state later.
							return;
						}
					}
					MakeNomalQuizePanel();
					bossquizflag = true;
				}	
			}	
		}
		
	}
	
	/// <summary>
	/// Takes the given amount off the elapsed answer time, which pushes back the next timeout
	/// attack.
	/// </summary>
	private void SubtractionQuestiontimer(float num){
		this.questiontimer -= num;
	}


	// ボスのアタックの判定処理(ボス出現の際のクイズに使用)
	private bool CheckBossAtack () {
		
		// With no players left, no boss quiz is offered.
		if(posscript.GetPlayerNum () <= 0){
			return false;
		}
		
		GameObject[] enemyObj = GameObject.FindGameObjectsWithTag("GameEnemyBoss");
		if (enemyObj.Length <= 0)
		{
			return false;
		}
		// Starts at 1200 and keeps the smallest local x, which is the leftmost boss.
		float posx = 12.0f * 100;
		for (int i = 0; i < enemyObj.Length; i++) {
			
			if(posx > enemyObj[i].transform.localPosition.x){
				posx = enemyObj[i].transform.localPosition.x;
			}
		}
		
		// 左端は200分
		if(posscript.GetPosX_FrontPlayer() + 220f + 168 > posx) {
			// True when the leftmost boss is less than 388 (220 + 168) to the right of the front
			// player. With the player at 100, a boss at 480 counts and one at 490 does not.
			return true;
		}
		return false;
	}
	

	private IEnumerator LoadQuizeData(){
		// The saved episode number is used one-based here: the file index is chapternum - 1, so it
		// has to be 1 to 8.
		int chapternum = GlobalGameData.LoadEpisodeNum();
		transform.Find("Sprite_Enemy").GetComponent<UISprite>().spriteName = "main_hpicon_0"+(chapternum + 1).ToString();
		string filename = mQuizeFileName[chapternum - 1]; //クリアしたエピソード数に合わせたステージのクイズを読み込む
		
		// Works on an instantiated copy of the loaded TextAsset.
		TextAsset file = GameObject.Instantiate(Resources.Load(filename)) as TextAsset;
		string txtData = file.text;
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		// Splitting on both CR and LF with RemoveEmptyEntries leaves no blank entries for CRLF
		// endings or empty lines.
		string [] lines = txtData.Split(new char[] { '\r', '\n' }, option);
		string[] quizedata = new string[6];
		
		//難易度に対応する問題のみを抽出する
		string d_num = null;
		// Starts at 1 to skip the header row.
		for( int i = 1; i < lines.Length; i++){
			// RemoveEmptyEntries also drops empty fields, which shifts later ones. Every line
			// needs at least seven non-empty fields to reach index 6.
			quizedata = lines[i].Split(new char[]{','},option);
			d_num = quizedata[6];
			// With quizMode 2, difficulties 1 and 2 are kept and 3 is dropped. int.Parse throws on
			// a non-numeric field.
			if(int.Parse(d_num) <= quizMode){
				questiondatalist.Add(lines[i]);
			}else{
				continue;
			}
		}
		yield return null;
	}
	
	//エンドレスクイズは通常のステージから読み込んだデータも用いる

	private IEnumerator LoadEndressQuiz(){
		//通常クイズの読み込み
		string filename = mQuizeFileName[0]; //１章が完了しているのは大前提なのでエンドレスでは必ず１章のクイズのみ読み込まれる
		
		TextAsset file = GameObject.Instantiate(Resources.Load(filename)) as TextAsset;
		string txtData = file.text;
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		string [] lines = txtData.Split(new char[] { '\r', '\n' }, option);

		//問題の抽出処理は省く（１章は奇跡的に今のところ全部エンドレスモードで使われるので）
		for( int i = 1; i < lines.Length; i++){
			// Every line of the chapter 1 file is added with no difficulty check.
			questiondatalist.Add(lines[i]);
		}
		yield return new WaitForSeconds(0.1f);
		//通常クイズ２章～ステージ８クリア済みの場合はそちらも読み込む
		for(int sNum = 2; sNum < 9; sNum++){
			// Files for chapters 2 to 8 (indices 1 to 7) join the pool only when GetStageCharge
			// reports that stage.
			if(table.GetStageCharge(sNum-1)){
				filename = mQuizeFileName[sNum-1];
				file = GameObject.Instantiate(Resources.Load(filename)) as TextAsset;
				txtData = file.text;
				option = StringSplitOptions.RemoveEmptyEntries;
				lines = txtData.Split(new char[] { '\r', '\n' }, option);
				for( int i = 1; i < lines.Length; i++){
					questiondatalist.Add(lines[i]);
				}
			}
		}
		
		//エンドレスクイズの読み込み
		file = GameObject.Instantiate(Resources.Load("textdata/quizeEndress")) as TextAsset;
		txtData = file.text;
		option = StringSplitOptions.RemoveEmptyEntries;
		lines = txtData.Split(new char[] { '\r', '\n' }, option);
		for( int i = 1; i < lines.Length; i++){
			questiondatalist.Add(lines[i]);
		}
		
		yield return 0;
	}
	
	//読み込んだQuizeデータを難易度に沿った問題のみに選別するメソッド
	private IEnumerator SeparateQuizeData(){
		//難易度に対応する問題のみを抽出する
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		string[] quizedata = new string[6];
		string d_num = null;
		// Walks backwards so that removing an entry does not shift ones still waiting to be
		// checked.
		for( int i = questiondatalist.Count -1 ; i >= 0 ; i--){
			quizedata = questiondatalist[i].Split(new char[]{','},option);
			d_num = quizedata[6];
			if(int.Parse(d_num) > quizMode){
				questiondatalist.Remove(questiondatalist[i]);
			}
		}
		yield return 0;
	}
	
	//フィッシャー-イェーツのシャッフル
	private IEnumerator RandamSortQuizeData(){
		// Fisher–Yates shuffle. The integer Range(0, i + 1) includes i, so any element, itself
		// included, can land at position i. An empty or one-item list skips the loop.
		int n = questiondatalist.Count;
		int i = n -1;
		string tmp;
		while(i > 0){
			int randam = UnityEngine.Random.Range (0, i + 1);
			tmp = questiondatalist[i];
			questiondatalist[i] = questiondatalist[randam];
			questiondatalist[randam] = tmp;
			i--;
		}
		yield return null;
	}

	//通常クイズのパネルの作成
	public void MakeNomalQuizePanel(){
		// Does nothing unless the state is non, so a second call while a panel is up is ignored.
		if(state != QUIZESTATE.non){
			return;
		}
		state = QUIZESTATE.nomal;
		
		

		//選択肢の位置
		Vector3[] questionpanelpos = new Vector3[]{
			new Vector3(-360f, -258f, -100),
			new Vector3(-120f, -258f, -100),
			new Vector3(120f, -258f, -100),
			new Vector3(360f, -258f, -100)
		};
		
		//制限時間リセット
		questiontimer = 0;		
		
		//csvｆ取得
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		// Reads the next shuffled question line, so the pool must not be empty.
		string[] quizedata = questiondatalist[questionnum].Split(new char[]{','},option);

		//問題の外枠を表示
		questionbord_obj.SetActive(true);
		question_obj.SetActive(true);
		
		//問題文の表示
		string text = quizedata[1];
		float fontsizeWidth = FONTSIZE_WIDTH_QUIZQUESTION;
		// Shrinks the width scale to fit 1150 units. A 50-character question would need 1250, so
		// the width becomes 1150 / 50 = 23. The division is integer, so the value is already whole
		// before Mathf.Round.
		if(1150 < text.Length * FONTSIZE_WIDTH_QUIZQUESTION){
			fontsizeWidth = Mathf.Round(1150 / text.Length);
		}
		question_obj.transform.localScale = new Vector3(fontsizeWidth, FONTSIZE_HIGHT_QUIZQUESTION, 1.0f);
		UILabel todallabel = question_obj.GetComponent<UILabel>();
		todallabel.text = text;
		
		//選択肢の表示
		List<int> arr = new List<int>();
		// Position slots 0 to 3. Each button removes one at random, so the four answers get a
		// random order on screen.
		for(int i = 0;i < 4;i++){
			arr.Add(i);
		}
		for(int i = 0;i < 4;i++){
			answer_obj[i].SetActive(true);
			int posnum = UnityEngine.Random.Range(0,arr.Count);
			answer_obj[i].transform.localPosition = questionpanelpos[arr[posnum]];
			arr.RemoveAt(posnum);
			answer_obj[i].transform.localScale = Vector3.one;
			GameObject label = answer_obj[i].transform.Find("Label").gameObject;
			// Buttons 0 to 3 show fields 2 to 5.
			text = quizedata[i + 2];
			fontsizeWidth = FONTSIZE_WIDTH_QUIZANS;
			
			//ここでスケールを大きくすると文字位置を疑視点から中央に置き直す(FONTSIZE_HIGHT_QUIZANS / 4)が反映されないのでここでやるのは厳禁
			if(192 < text.Length * FONTSIZE_WIDTH_QUIZANS){
				fontsizeWidth = Mathf.Round(192 / text.Length);
			}
			
			label.transform.localScale = new Vector3(fontsizeWidth, FONTSIZE_HIGHT_QUIZANS,1.0f);
			todallabel = label.GetComponent<UILabel>();
			todallabel.text = quizedata[i + 2];
			
			Button_AnsController anscon = answer_obj[i].transform.GetComponent<Button_AnsController>();
			// Button 0 always holds field 2, the correct answer. The second argument is false for
			// normal quizzes and true for boss quizzes.
			if(i == 0){
				anscon.SetState(true,false);
			}else{
				anscon.SetState(false,false);
			}
		}
		// Moves to the next question, wrapping at the end of the pool.
		questionnum++;
		if(questionnum >= questiondatalist.Count){
			questionnum = 0;
		}
	}

	private IEnumerator MakeBossQuizePanel(){
		
		// Quits if another panel opened during the gap.
		if(state != QUIZESTATE.non){
			yield break;
		}
		
		//BGMの変更
		yield return StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_04_OneOnOne_Intro, AudioManager.BGMTYPE.BGM_04_OneOnOne_Loop));
		//ボス勝負を始める音
		StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_06_StartButtle));
		
		// stop keeps Update from timing or starting another quiz during the boss intro; the state
		// becomes boss once the answers show.
		state = QUIZESTATE.stop;
		// The whole battle freezes while the intro plays.
		StopMotionAllCharacter();
		//ボスクイズの出題用コメント取得
		
		int commentnum = UnityEngine.Random.Range(1,4);
		Debug.Log("NUM : " + commentnum);
		//UISpriteにして画像を引っ張ってくる
		
		bordobj.SetActive(true);
		gameVSobj.SetActive(true);
		
		bossNameObj.SetActive(false);
		bossCommentObj.SetActive(false);
		//まずは背景の設定
		bossBackObj.renderer.material = bossTex[ 0 ];
		//各パーツアニメーション再開
		UITweener[] tweeners = bordobj.transform.GetComponentsInChildren<UITweener>();
		// Restarting every tween makes the intro replay each time.
		foreach(UITweener tweener in tweeners){
			tweener.Reset();
			tweener.Play(true);
		}
		
		//プレイヤーのBossQuizイラストを整える
		int charanum = posscript.GetPlayerCharaNumSelectPos(0);
		
		
        UISprite playersprite = bordobj.transform.Find("BossQuiz_Player").GetComponent<UISprite>();
		playersprite.enabled = true;
		// Portrait of the character in slot 0.
		playersprite.spriteName = playerName[charanum - 1];
        playersprite.MakePixelPerfect ();
		
		//敵の絡み いないのならそのまま
		GameObject[] bossobjs = GameObject.FindGameObjectsWithTag("GameEnemyBoss");
		int bossposnum = 0;
		// Picks the leftmost boss, the one with the smallest local x; with a single boss it stays
		// at 0.
		if(bossobjs.Length >= 2){
			for(int i = 1; i < bossobjs.Length;i++){
				if(bossobjs[bossposnum].transform.localPosition.x > bossobjs[i].transform.localPosition.x){
					bossposnum = i;
				}
			}
		}
		
		EnemyMotionController bossquiz_enemyscript = bossobjs[bossposnum].transform.GetComponent<EnemyMotionController>();
		charanum = bossquiz_enemyscript.GetCharanum();
		UISprite bosssprite = bordobj.transform.Find("BossQuiz_Boss").GetComponent<UISprite>();
		bosssprite.enabled = true;
		bosssprite.spriteName = bossName[charanum -1];
		bosssprite.MakePixelPerfect();		
		// Shows the portraits and VS art for a second before the name and comment.
		yield return new WaitForSeconds(1.0f);
		
		// Drops the first five characters of the boss sprite name to build the name and talk
		// sprite names.
		string b_name = bosssprite.spriteName.Substring(5);
		UISprite bossnamesprite = bossNameObj.GetComponent<UISprite>();
        UISprite bosscommentsprite = bossCommentObj.GetComponent<UISprite>();

        bossnamesprite.spriteName = "name_" + b_name;
		bossnamesprite.MakePixelPerfect();
		bosscommentsprite.spriteName = "talk_" + b_name + "_0" + commentnum;
		bosscommentsprite.MakePixelPerfect();
		
		bossCommentObj.SetActive(true);
		bossNameObj.SetActive(true);
		
		yield return new WaitForSeconds(1.0f);
		
		//解答開始用の解答画像に切り替え  
		bossNameObj.SetActive(false);
		bossCommentObj.SetActive(false);
		
		// Hides the portraits and VS art before the question appears.
		DestroyBossQuizIcon();
		// The boss question is counted when it is shown; BossQuizMarkAnswer does not add to
		// anscount.
		anscount++;
		//ボスクイズの問題を決める		
		
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		string[] quizedata = questiondatalist[questionnum].Split(new char[]{','},option);
		bossBackObj.renderer.material = bossTex[ 1 ];
        boss_question_obj.SetActive(true);
        UILabel question_label = boss_question_obj.GetComponent<UILabel>();
        question_label.text = "問題:" + quizedata[1];

        
		
		List<int> arr = new List<int>();
		for(int i = 0;i < 2;i++){
			arr.Add(i);
		}
		// A boss quiz offers two answers, drawn larger at 1.5 scale.
		boss_answer_obj[0].SetActive(true);
		boss_answer_obj[1].SetActive(true);
		
		Vector3[] answer_obj_poslist = new Vector3[2];
		answer_obj_poslist[0] = new Vector3(-280f,40f,-100);
		answer_obj_poslist[1] = new Vector3(280f,40f,-100);
		
		
		//------------------正解部分-----------------------
		boss_answer_obj[0].name = "Button_Ans" + 0;
		// The correct answer takes a random side, and the wrong answer takes the side left over.
		int rnd = UnityEngine.Random.Range(0,2);
		boss_answer_obj[0].transform.localPosition = answer_obj_poslist[arr[rnd]];
		arr.RemoveAt(rnd);
		boss_answer_obj[0].transform.localScale = new Vector3(1.5f,1.5f,1.0f);
	    question_label = boss_answer_obj[0].transform.Find("Label").GetComponent<UILabel>();
        question_label.text = quizedata[2];

		Button_AnsController anscontroller = boss_answer_obj[0].transform.GetComponent < Button_AnsController >();
		anscontroller.SetState(true,true);
		//------------------------------------------------
		
		//------------------不正解----------------------
		boss_answer_obj[1].name = "Button_Ans" + 1;
		boss_answer_obj[1].transform.localPosition = answer_obj_poslist[arr[0]];
		boss_answer_obj[1].transform.localScale = new Vector3(1.5f,1.5f,1.0f);
		question_label = boss_answer_obj[1].transform.Find("Label").GetComponent<UILabel>();
		// Integer range 3 to 5 picks one of the three wrong answers at random.
		rnd = UnityEngine.Random.Range(3,6);
		question_label.text =  quizedata[rnd];
		anscontroller = boss_answer_obj[1].transform.GetComponent<Button_AnsController>();
		anscontroller.SetState(false,true);
		//------------------------------------------------
		timerObj.SetActive(true);
		// From here Update starts timing the answer.
		state = QUIZESTATE.boss;

        if (time == null)
        {
			time = timerObj.AddComponent < TimerController >();
		}
		// Moves to the next question, wrapping at the end of the pool.
		questionnum ++;
		if(questionnum >= questiondatalist.Count){
			questionnum = 0;
		}
	}
	
	
	/// <summary>
	/// Reads BossComment, collects field 2 from every line whose field 0 equals charanum, and
	/// returns the entry at an index drawn by Random.Range(1, Count).
	/// </summary>
	private string GetBossQuizComment(int charanum){
		
		string fileName = "textdata/BossComment";
		
		TextAsset file = (TextAsset)(GameObject.Instantiate(Resources.Load(fileName)) as TextAsset);
		string txtData = file.text;
		StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
		
		string [] lines = txtData.Split(new char[] { '\r', '\n' }, option);
		
		List<string> b_commentlist = new List<string>();
		string[] quizedata = new string[6];
		
		
		for(int i = 1; i < lines.Length; i++){
			quizedata = lines[i].Split(new char[]{','},option);
			int tempnum = int.Parse(quizedata[0]);
			if(charanum == tempnum){
				b_commentlist.Add(quizedata[2]);
			}
		}
		int randam = UnityEngine.Random.Range(1,b_commentlist.Count);
		return b_commentlist[randam];
	}

	/// <summary>
	/// Hides the player and boss portraits and the VS art.
	/// </summary>
	private void DestroyBossQuizIcon(){
		UISprite playersprite = bordobj.transform.Find("BossQuiz_Player").GetComponent<UISprite>();
		playersprite.enabled = false ;
		UISprite bosssprite = bordobj.transform.Find("BossQuiz_Boss").GetComponent<UISprite>();
		bosssprite.enabled = false;
		gameVSobj.SetActive(false);
	}

	//選択後正解を表すマークを表示する処理
	public void MarkAnswer(bool ans){
		// Input is turned off at once. It comes back after the panel closes, or right away when no
		// quiz is waiting for an answer.
		Input.enabled = false;
		if(state == QUIZESTATE.non || state == QUIZESTATE.sp){
			Input.enabled = true;
			return;
		}
		atkFlag = true;
		anscount ++;
		// The mark shows while the score, sound and attack are handled.
		StartCoroutine(MakeMark(ans));
		ChangeScoreData(ans);
		
		if(ans){
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_04_Correct));
			// Adds 30 to the SP gauge through whichever component on this object handles
			// ChangeSPGage.
			SendMessage("ChangeSPGage", 30, SendMessageOptions.DontRequireReceiver);
			float spgage = GetComponent<SPGageController>().getGageplanvalue();
			// Below 100, the player attacks at once. A full gauge sets spmode, so clearing the
			// panel starts the SP attack.
			if(spgage < 100){
				
                attackScript.PlayerAttack();
			}else{
				spmode = -1;
			}
			// The revive counter changes only in story mode.
			if(!table.GetEndressMode()){
				posscript.ChangeRebornCount();
			}	
		}else{
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_05_Incorrect));
			
			// A wrong answer triggers an enemy attack right away.
			StartCoroutine(attackScript.EnemyAttack());
		}
		
		// The limit counts from zero again while the answered panel stays on screen.
		questiontimer = 0;
		StartCoroutine(QuizEndCoroutine());
	}
	
	//ボスクイズ選択後正解を表すマークを表示する処理
	public void BossQuizMarkAnswer(bool ans){
		Input.enabled = false;
		if(state == QUIZESTATE.non || state == QUIZESTATE.sp){
			Input.enabled = true;
			return;
		}
		// Setting non at once stops timeout attacks for this panel, and any later answer is
		// ignored.
		state = QUIZESTATE.non;
		if(ans){
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_04_Correct));
			SendMessage("ChangeSPGage", 30, SendMessageOptions.DontRequireReceiver);
		}else{
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_05_Incorrect));
		}
		StartCoroutine(MakeMark(ans));
		// Started by name so that ans can be passed as the single argument.
		StartCoroutine("BossQuizEndCoroutine", ans);
		ChangeScoreData(ans);
	}
	
	private IEnumerator BossQuizEndCoroutine(bool ans){

        // Keeps the mark on screen for a second, then restores the battle music and clears the
        // panel. The result goes through BossQuizAttack on this object.
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(PlayGameBGM());
        DestroyQuizePanel();
        SendMessage("BossQuizAttack", ans, SendMessageOptions.DontRequireReceiver);
		Input.enabled = true;
	}
	
	//マークを生成
	private IEnumerator MakeMark(bool ans){
		//正誤判定中はクイズ処理をストップ
		
		Input.enabled = false;
		
			// The sprite tells a right answer from a wrong one; markAnime runs separately, so
			// MakeMark returns straight away.
			mark_obj.SetActive(true);
			if(ans){
				markSprite.spriteName = "correct_effect";
			}else{
				markSprite.spriteName = "miss_effect";
			}
			markSprite.MakePixelPerfect();
			
			StartCoroutine(markAnime());
			
		yield return 0;
	}
	
	
	
	//正誤判定のマーカーのアニメーションコルーチン
	private IEnumerator markAnime(){
		// Grows and fades the mark in, holds it for half a second, then shrinks and fades it out.
		// Each wait relies on the alpha tween turning itself off when it finishes.
		TweenScale tScale = mark_obj.GetComponent<TweenScale>();
		tScale.from = new Vector3(0.1f,0.1f,1.1f);
		tScale.to = new Vector3(1.0f,1.0f,1.0f);
		tScale.Reset();
		tScale.Play(true);
		TweenAlpha tAlpha = mark_obj.GetComponent<TweenAlpha>();
		tAlpha.from = 0.1f;
		tAlpha.to = 1.0f;
		tAlpha.Reset();
		tAlpha.Play(true);
		while(tAlpha.enabled){
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		tScale.from = new Vector3(1.0f,1.0f,1.0f);
		tScale.to = new Vector3(0.1f,0.1f,1.0f);
		tScale.Reset();
		tScale.Play(true);
		
		tAlpha.from = 1.0f;
		tAlpha.to = 0.01f;
		tAlpha.Reset();
		tAlpha.Play(true);
		while(tAlpha.enabled){
			yield return null;
		}
		yield return 0;
	}


	private IEnumerator QuizEndCoroutine(){
		// atkFlag is cleared before the wait. The one-second pause is shorter than any limit SetUp
		// sets (2 to 3 s), and MarkAnswer already zeroed the timer, so no timeout attack fires
		// while the mark shows.
		atkFlag = false;
		yield return new WaitForSeconds(1.0f);
		DestroyQuizePanel();
		state = QUIZESTATE.non;
		Input.enabled = true;
	}
	
	/// <summary>
	/// Shared by both quiz types. It hides every panel piece, removes the boss timer, turns input
	/// back on and sets the next state.
	/// </summary>
	public void DestroyQuizePanel(){
		bordobj.SetActive(false);
		//回答ボタンの破壊
		for(int i = 0;i < 4; i++){
			answer_obj[i].SetActive(false);
		}
		question_obj.SetActive(false);
		questionbord_obj.SetActive(false);
		mark_obj.SetActive(false);
		boss_answer_obj[0].SetActive(false);
		boss_answer_obj[1].SetActive(false);
		Destroy(time);
		boss_question_obj.SetActive(false);
		timerObj.SetActive(false);
		Input.enabled = true;
		// With spmode 0, quizzes resume. Otherwise the SP attack starts here.
		if(spmode == 0){
			state = QUIZESTATE.non;
		}else{
			SPAttackActionController();
		}
	}
	
	//SPアタック始動処理
	private void SPAttackActionController(){
		//もし対象プレイヤーが死亡しているか画面スクロールにより発動が不可能な状態になったのであれば処理を破棄する
		if(posscript.GetPlayerNum() == 0 || posscript.GetPosX_FrontPlayer () < posscript.GetPosX_FrontEnemy () - 220f - (320f +40f)){
			spmode = 0;
			return;
		}
		// spmode is nonzero here, so StopMotionAllCharacter leaves the DataTable stop flag clear.
		// Update keeps adding playtime during the SP attack, but quiz timing stays off.
		StopMotionAllCharacter();
		SendMessage ("StartSPCommand");
	}
	
	/// <summary>
	/// Resumes the battle and lets Update time quizzes again.
	/// </summary>
	private void EndSPMode(){
		RecoveryStopMotionAllCharacter();
		spmode = 0;
	}
	
	private void ChangeScoreData(bool ans){
		
		if (ans) {
			anssuccesscount ++;
			chaincount ++;
			if(chaincountmax < chaincount){
				chaincountmax = chaincount;
			}
			// The bonus grows with the square of the chain, as in the chainbouasbase example.
			chainbouas += (chainbouasbase * chaincount * chaincount);
		}else{
			// A wrong answer resets the chain but keeps chaincountmax.
			chaincount = 0;
		}
	}
	
	public void PlayerDown(){
		playerDown ++;
	}

	public void GameEnd(bool gameendstate){
		// Setting game end first makes Update and RecoveryStopMotionAllCharacter return early from
		// now on.
		table.SetGameEnd(true);
        // ゲーム終了の為全ての生き物を動きを止める
        List<GameObject> gameobjs = new List<GameObject>();
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy"));
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy2"));
		// Boss objects are included only when bossMove is set, as in the pause methods.
		if(posscript.bossMove){
			gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemyBoss"));
		}
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GamePlayer"));

        foreach (GameObject gameobj in gameobjs)
        {
            gameobj.SendMessage("SetMove", false, SendMessageOptions.DontRequireReceiver);
            gameobj.SendMessage("DethCoroutine", SendMessageOptions.DontRequireReceiver);
        }
        table.SetStop(true);
		
        if(gameendstate){
			// Only a win plays the victory motion.
			posscript.StartMortionWinAllChara();
		}
		
        SaveScoreData();

        // Started by name so that the result can be passed as the argument.
        StartCoroutine("LoadSceanCoroutine", gameendstate);

	}
	
	public void SaveScoreData(){
		// Percentage of correct answers. 0 / 0 gives NaN, which is stored as 0; 7 of 9 gives 77.7,
		// which the cast cuts to 77.
		float anscountration = ((float) anssuccesscount / (float) anscount) * 100;
		if(Single.IsNaN(anscountration)){
			anscountration = 0;
		}
		GlobalGameData.SaveAccuracyRate((int)anscountration);
		GlobalGameData.SaveClearTime((int)playtime);
		GlobalGameData.SaveCharaDown(playerDown);
        // noDamageの判定追加
        if (table.GetQuizmode() == 3 && attackScript.noDamage)
        {
            // The no-damage record is saved only when the quiz mode is 3.
            GlobalGameData.SaveNonDamage(true);
        }
	}
	
	//一時停止用メソッド
	public void StopMotionAllCharacter(){
		//SP演出の為特別処理
		if(spmode == 0){
			table.SetStop(true);
		}

		//スキルボタンの制限時間を停止させる
		for(int i = 0;i < 5; i++){
			// Pauses skill buttons Button_Skill0 to Button_Skill4; any that are missing are
			// skipped.
			GameObject buttonObj = GameObject.Find("Button_Skill" + i);
			if(buttonObj != null){
				buttonObj.SendMessage("StopTimer");
			}
		}
		gameObject.SendMessage("StopCameraMove");
		//交代ボタンの表示を修正
		transform.Find ("Button_Pause").SendMessage ("DisablePauseButton");
		List<GameObject> gameobjs = new List<GameObject>();
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GamePlayer"));
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy"));
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy2"));
        	if(posscript.bossMove){
			gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemyBoss"));
		}
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameDeth"));
		
		for(int i = 0;i < gameobjs.Count; i++){
			// Every player, enemy, active boss and dying object is told to freeze; objects with no
			// handler are skipped.
			gameobjs[i].SendMessage("StopMotion",SendMessageOptions.DontRequireReceiver);
			gameobjs[i].SendMessage("SetMove",false,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void RecoveryStopMotionAllCharacter(){
		//ゲーム終了に伴う再開を停止
		if(table.GetGameEnd()){
			return;
		}
		
		table.SetStop(false);
		
		//スキルボタンの制限時間を再開させる
		for(int i = 0;i < 5; i++){
			GameObject buttonObj = GameObject.Find("Button_Skill" + i);
			if(buttonObj != null){
				// Restarts the skill timers that StopMotionAllCharacter paused.
				buttonObj.SendMessage("ReStartTimer");
			}
		}
		gameObject.SendMessage("StartCameraMove");
		//交代ボタンの表示を修正
		transform.Find ("Button_Pause").SendMessage ("EnabelPauseButton");
		List<GameObject> gameobjs = new List<GameObject>();
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GamePlayer"));
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy"));
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy2"));
		if(posscript.bossMove){
			gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemyBoss"));
		}
        gameobjs.AddRange(GameObject.FindGameObjectsWithTag("GameDeth"));
		
		for(int i = 0;i < gameobjs.Count; i++){
			// Mirrors the freeze loop in StopMotionAllCharacter, unfreezing the same tag groups.
			gameobjs[i].SendMessage("RecoveryStopMotion",SendMessageOptions.DontRequireReceiver);
			gameobjs[i].SendMessage("SetMove",true,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private IEnumerator LoadSceanCoroutine(bool gameendstate){
		end.SetActive(true);
		// The logo depends on whether the stage was cleared.
		UISprite endSprite = end.GetComponentInChildren<UISprite>();
		if(gameendstate){
			endSprite.spriteName = "result_stageclear_logo";
		}else{
			endSprite.spriteName = "result_gameover_logo";
		}
		endSprite.MakePixelPerfect();
		UITweener[] tweens = end.GetComponents<UITweener>();
		foreach(UITweener tween in tweens){
			tween.Play(true);	
		}

		// ちょっと余韻を残してからリザルトに飛ばした方がいじわる済まない感じになるのでは
		yield return new WaitForSeconds(3.0f);


        // The fade finishes before the scene changes. GlobalGameData.result carries the outcome to
        // the Result scene.
        yield return StartCoroutine(Fade.Instance.startIn());
        //リザルトデータの保存
        GlobalGameData.result = gameendstate;

        if (gameendstate)
        {
            Resources.UnloadUnusedAssets();
            Application.LoadLevel("Result");
        }
        else
        {
            Resources.UnloadUnusedAssets();
            Application.LoadLevel("Result");
        }
	}


	public IEnumerator HalfQuestion(){
		// Works only outside SP mode. It hides Button_Ans1 plus Button_Ans2 or Button_Ans3, chosen
		// at random, among active objects tagged GameQuizePanel. Button_Ans0, the correct answer,
		// is never hidden, and in a boss quiz the wrong button is also named Button_Ans1.
		if(spmode == 0){
			if(state == QUIZESTATE.nomal || state == QUIZESTATE.boss){
				GameObject[] destroyObj = GameObject.FindGameObjectsWithTag("GameQuizePanel");
				int destroycase = UnityEngine.Random.Range(0,2);
				foreach(GameObject destroy in destroyObj){
					if(destroycase == 0){
						if(destroy.name == "Button_Ans1" || destroy.name == "Button_Ans2"){
							destroy.SetActive(false);
						}
					}else if(destroycase == 1){
						if(destroy.name == "Button_Ans1" || destroy.name == "Button_Ans3"){
							destroy.SetActive(false);
						}
					}
				}
			}else{
				// With no panel open yet, polls once per frame until a normal or boss panel
				// appears, then hides answers the same way.
				while(state != QUIZESTATE.nomal && state != QUIZESTATE.boss){
					yield return null;
				}
				GameObject[] destroyObj = GameObject.FindGameObjectsWithTag("GameQuizePanel");
				int destroycase = UnityEngine.Random.Range(0,2);
				foreach(GameObject destroy in destroyObj){
					if(destroycase == 0){
						if(destroy.name == "Button_Ans1" || destroy.name == "Button_Ans2"){
							destroy.SetActive(false);
						}
					}else if(destroycase == 1){
						if(destroy.name == "Button_Ans1" || destroy.name == "Button_Ans3"){
							destroy.SetActive(false);
						}
					}
				}
			}
		}
		yield return 0;
	}
	
}
