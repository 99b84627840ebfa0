/*
 * Builds the game scene: Start loads the loading-screen prefab, then SetGame loads the quiz and
 * character prefabs, links their controllers into DataTable, loads status data, sets up the
 * character and then the quiz controller, picks the stage image and warms the quiz cache while
 * advancing the load bar. After that the loading screen is destroyed, the episode intro is shown
 * outside endless mode and input is re-enabled. TweenPause and OnApplicationPause freeze and
 * resume the UI tweens under the quiz and character objects when the application is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePart : LoadResources{

	/// <summary>
	/// DataTableオブジェクト（importするDataTableオブジェクトもある）
	/// </summary>
	private DataTable table;

	GameObject anchor;

	/// <summary>
	/// ローディングオブジェクト
	/// </summary>
	private GameObject loadObject;

	/// <summary>
	/// クイズオブジェクト
	/// </summary>
	private GameObject quizObject;

	/// <summary>
	/// キャラクターオブジェクト
	/// </summary>
	private GameObject charaObject;
	
	//ゲームオブジェクトスクリプトリンク系
	private QuizController quizController;
	private CharaController charaController;
	private EndressMode endressController;
	
	private GameObject startObject;
	
	[SerializeField]private string LoadPath;
	[SerializeField]private string QuizPath;
	[SerializeField]private string CharaPath;
	[SerializeField]private string StartPath;
	
	private string rootName = "prefabs/Game/";
	
	private Dictionary<string, string> resourceNames = new Dictionary<string, string>();
	
	private List<UITweener> pauseTweens = new List<UITweener>();

	//setup～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	// Use this for initialization
	void Start () {

		//共通で使用されているオブジェクト格納
		anchor = GameObject.Find ("Anchor");
		// Keys map to the prefab names set in the inspector; each prefab is loaded from rootName
		// plus that name.
		resourceNames.Add ("load", LoadPath);
		resourceNames.Add ("quiz", QuizPath);
		resourceNames.Add ("chara", CharaPath);
		resourceNames.Add ("start", StartPath);

		//ここから読み込み開始
		loadObject = LoadResources.ObjectResourcesLoad (anchor, rootName, resourceNames["load"]);
		StartCoroutine (SetGame ());
	}
	
	/// <summary>
	/// ゲーム開始前の初期化処理
	/// </summary>
	/// <returns>The game.</returns>
	private IEnumerator SetGame()
	{
		// Input stays off for the whole load and is turned back on only at the end of SetGame.
		Input.enabled = false;
		UISlider loadSlider =  loadObject.GetComponentInChildren<UISlider>();
		yield return StartCoroutine(Fade.Instance.changeAlpha(false));
		
		//テーブル格納(Find)
		table = GameObject.Find("DataTable").GetComponent<DataTable>();

		quizObject = LoadResources.ObjectResourcesLoad (anchor, rootName, resourceNames["quiz"]);
		LoadProgress (loadSlider, 0.1f);
		charaObject = LoadResources.ObjectResourcesLoad (anchor, rootName, resourceNames["chara"]);
		
		//寿命のためかGetComponentで取得したもの置くと落ちる
		quizController = quizObject.GetComponent<QuizController> ();
		// The endless-mode component is taken from the quiz prefab, next to QuizController.
		endressController = quizObject.GetComponent<EndressMode> ();
		charaController = charaObject.GetComponent<CharaController> ();
		
		LoadProgress (loadSlider, 0.25f);
		
		
		//テーブルにスクリプトリンクとなるもの
		table.quizController = quizController;
		table.charaController = charaController;
		table.endressController = endressController;
		
		LoadProgress (loadSlider, 0.4f);
		
		//ここから初期化開始
		//データ確定(取得)
		yield return StartCoroutine(gameObject.GetComponent<StatusLoader>().StatusLoad (table));
		
		// Each step is awaited, so character setup starts only after status data is loaded, and
		// quiz setup only after character setup.
		yield return StartCoroutine (charaController.SetUp ());
		LoadProgress (loadSlider, 0.55f);
		

		yield return StartCoroutine (quizController.SetUp ());
		LoadProgress (loadSlider, 0.7f);

		if (!DataTable.Instance.GetEndressMode ()) {
			charaController.ChangeStageImage (DataTable.Instance.GetEpisodeNum ());
		} else {
			charaController.ChangeEndressStageImage();
		}
		LoadProgress (loadSlider, 1f);

		//必殺技使用の記録をfalseにしておく
		GlobalGameData.SaveUseSkill (false);

		//キャッシュ処理呼出
		yield return StartCoroutine(GameCache());

		//キャッシュ完了後にロード画面を消してスタート(指定するの画像でいいかも)。
		Destroy(loadObject);
		loadObject = null;
		
		//ゲームスタートの演出
		if(!DataTable.Instance.GetEndressMode ()) StartCoroutine(GameStart());
		
		// The intro is started without waiting for it, so unused assets are released and input
		// returns while it is still showing; endless mode gets no intro.
		Resources.UnloadUnusedAssets();
		
		Input.enabled = true;
		yield return 0;
	}
	
	//ロードバー動かすやつ
	
	private void LoadProgress(UISlider s, float progress) {
		s.sliderValue = progress;
	}
	
	/// <summary>
	/// ゲームスタートの演出
	/// </summary>
	/// <returns>The start.</returns>
	private IEnumerator GameStart(){
		string mode = null;

		startObject = LoadResources.ObjectResourcesLoad (anchor, rootName, resourceNames["start"]);
		UISprite startEpisode = startObject.transform.Find ("EpisodeName").GetComponent<UISprite> ();
		UISprite startStage = startObject.transform.Find ("StageName").GetComponent<UISprite> ();
		UISprite startMode = startObject.transform.Find ("StageMode").GetComponent<UISprite> ();
		
		//ステージに応じた状態に変更して表示
		switch (table.GetQuizmode ()) {
		// A quiz mode outside 1 to 3 leaves mode null, so the mode sprite gets no name.
		case 1:
			mode = "stage_easy";
			break;
		case 2:
			mode = "stage_normal";
			break;
		case 3:
			mode = "stage_hard";
			break;
		}

		// Names are built by appending the number, e.g. episode 2 gives name_ep02 and stage 3
		// gives stage_level03.
		startEpisode.spriteName = "name_ep0" + table.GetEpisodeNum ();
		startStage.spriteName = "stage_level0" + table.GetStageNum ();
		startMode.spriteName = mode;

		startEpisode.MakePixelPerfect ();
		startStage.MakePixelPerfect ();
		startMode.MakePixelPerfect ();
		
		// The intro stays for ten seconds and is then destroyed.
		yield return new WaitForSeconds (10f);
		Destroy (startObject);
		yield return 0;
	}
	
	//初期化～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	
	/// <summary>
	/// ゲーム開始前にキャッシュを表示できる限りして重い処理をさせないようにしておく
	/// </summary>
	/// <returns>The cache.</returns>
	private IEnumerator GameCache(){

		yield return StartCoroutine(quizController.Cache ());
		
		yield return 0;
	}

	public void TweenPause(GameObject obj, bool bPause)
	{
		if(bPause) {
			// Pausing records only the tweens that were enabled, so only those are turned back on
			// later.
			UITweener[] tween = obj.gameObject.GetComponentsInChildren<UITweener>();
			foreach (UITweener g in tween) {
				if(g.enabled) {
					pauseTweens.Add(g);
					g.enabled = false;
				}
			}
		}else{
			// Resuming ignores obj and re-enables every recorded tween, newest first, emptying the
			// list, so the first resume call in OnApplicationPause also restores the character
			// object's tweens.
			for(int i = pauseTweens.Count-1; i >= 0; i--) {
				pauseTweens[i].enabled = true;
				pauseTweens.Remove(pauseTweens[i]);
			}
		}
	}
	
	private void OnApplicationPause(bool bPause)
	{
		//ポーズ切り替え
		if (bPause) {
			if(quizController != null){
				TweenPause(quizController.gameObject, true);
			}
			if(charaController != null){
				TweenPause(charaController.gameObject, true);
			}
		} else {
			if(quizController != null){
				TweenPause(quizController.gameObject, false);
			}
			if(charaController != null){
				TweenPause(charaController.gameObject, false);
			}
		}
	}
}
