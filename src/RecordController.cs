/*
 * Drives a records screen: a top menu and two detail panels, one for the top three high scores and
 * one for trophies, that slide in and out with position tweens, plus a send popup whose buttons
 * route back here. setup must run first, because it looks up every panel and tween the other
 * coroutines use. SetTrophy and SetScore fill the panels from GlobalGameData. HiScore or Trophy
 * slides a detail panel in and records which one in flag, and topRecord reads flag to slide that
 * same panel back out. Each slide turns Input off until the top tween stops.
 */
using UnityEngine;
using System.Collections;

public class RecordController : MonoBehaviour {
	private GameObject topRecordObj;		//!< 上部UI
	private GameObject HiScoreObj;			//!< ハイスコア
	private GameObject TrophyObj;			//!< トロフィー報酬
	private GameObject TransmissionPanelObj;// !< 送信ポップアップ
	private TweenPosition topTwn;			//!< 上部UI用アニメーション
	private TweenPosition hisoreTwn;		//!< ハイスコア用アニメーション
	private TweenPosition trophyTWn;		//!< トロフィー用アニメーション

	/// <summary>
	/// True after HiScore, false after Trophy; topRecord uses it to pick which detail panel to
	/// slide back off screen.
	/// </summary>
	private bool flag;						//!< 描画切替

	/// <summary>
	/// 初期化
	/// </summary>
	public void setup() {
		// Looks up the panels under Mask, keeps only the Android trophy panel, and starts the
		// trophy and score fills.
		GameObject Mask = GameObject.Find("Mask");
		/* 上部UI */
		topRecordObj = Mask.transform.Find("Panel01").gameObject;
		/* ハイスコア */
		HiScoreObj = Mask.transform.Find("Panel02").gameObject;
		/* トロフィー報酬画面 */
		Destroy( Mask.transform.Find("Panel03_iOS").gameObject );
		// The iOS variant is destroyed, so TrophyObj always refers to Panel03_Android.
		TrophyObj				= Mask.transform.Find("Panel03_Android").gameObject;
		StartCoroutine(SetTrophy());
		/* 送信ダイアログ */
		TransmissionPanelObj = GameObject.Find("TransmissionPanel");
        // TransmissionPanel must still be active here: GameObject.Find and the default
        // GetComponentsInChildren both skip inactive objects. That is why every button is wired
        // first and the panel is hidden afterwards.
        UIButton[] buttons = TransmissionPanelObj.GetComponentsInChildren<UIButton>();
		foreach(UIButton buttonClick in buttons) {
			UIButtonMessage msg = buttonClick.gameObject.GetComponent<UIButtonMessage>();
			if(msg == null) {
				msg = buttonClick.gameObject.AddComponent<UIButtonMessage>();
			}
			// Each button sends "Button" to this object, which then handles it by the button's
			// name.
			msg.target = gameObject;
			msg.functionName = "Button";
		}
		TransmissionPanelObj.SetActive(false);
		
		
		topTwn = topRecordObj.GetComponent<TweenPosition>();
		hisoreTwn = HiScoreObj.GetComponent<TweenPosition>();
		trophyTWn = TrophyObj.GetComponent<TweenPosition>();
		
		StartCoroutine(SetScore());
		// 不要なリソースを破棄
		Resources.UnloadUnusedAssets();
    }
	
	/// <summary>
	/// トロフィー更新
	/// </summary>
	public IEnumerator SetTrophy() {
		// Only children whose names contain "cover" or "new" are used. The last two characters are
		// the trophy number, so "cover07" gives 7 and shows or hides itself from
		// LoadTrophy("Trophy07").
		GameObject Trophy = TrophyObj.transform.Find("Trophy").gameObject;
		int pageMax = 0;
		for(int i=0;i<Trophy.transform.childCount;i++) {
			GameObject child = Trophy.transform.GetChild(i).gameObject;
			if(child.name.Contains("cover")) {
				pageMax = int.Parse(child.name.Substring(child.name.Length - 2));
				child.gameObject.SetActive(GlobalGameData.LoadTrophy("Trophy" + pageMax.ToString("00")));
			} else if(child.name.Contains("new")) {
				pageMax = int.Parse(child.name.Substring(child.name.Length - 2));
				child.gameObject.SetActive(GlobalGameData.LoadDrawNewTrophy("Trophy" + pageMax.ToString("00")));
			}
		}
		
		// The status label is refreshed once all the trophy children have been set.
		StatusTrophyUpdate();
		yield return 0;
	}
	
	/// <summary>
	/// ハイスコア更新
	/// </summary>
	public IEnumerator SetScore() {
		// Digits are written from right to left: the first sprite found gets the last character.
		// For a score of 305, sprites 0, 1 and 2 get "5", "0" and "3". The loop then stops, and
		// the loop below disables every sprite from index 3 up.
		int m_highScore = GlobalGameData.LoadRanking(0).score;
		string highScoreString = m_highScore.ToString();
		GameObject gobject = GameObject.Find("HighScore1st");
		UISprite[] sprites = gobject.GetComponentsInChildren<UISprite>();
		int digit = highScoreString.Length - 1;

		foreach(UISprite sprt in sprites) {
			sprt.spriteName = "hiscore_number_" + highScoreString[digit];
			digit--;
			sprt.MakePixelPerfect();
			if(digit < 0) {
				break;
			}
		}
		
		for(int i = sprites.Length - 1; i >= highScoreString.Length; i--) {
			sprites[i].enabled = false;
		}
		/* ランキングが増えた時用コード */
		m_highScore = GlobalGameData.LoadRanking(1).score;
		highScoreString = m_highScore.ToString();
		gobject = GameObject.Find("HighScore2st");
		sprites = gobject.GetComponentsInChildren<UISprite>();
		digit = highScoreString.Length - 1;

		foreach(UISprite sprt in sprites) {
			sprt.spriteName = "hiscore_number_" + highScoreString[digit];
			digit--;
			sprt.MakePixelPerfect();
			if(digit < 0) {
				break;
			}
		}
		
		for(int i = sprites.Length - 1; i >= highScoreString.Length; i--) {
			sprites[i].enabled = false;
		}

		m_highScore = GlobalGameData.LoadRanking(2).score;
		highScoreString = m_highScore.ToString();
		gobject = GameObject.Find("HighScore3st");
		sprites = gobject.GetComponentsInChildren<UISprite>();
		digit = highScoreString.Length - 1;

		foreach(UISprite sprt in sprites) {
			sprt.spriteName = "hiscore_number_" + highScoreString[digit];
			digit--;
			sprt.MakePixelPerfect();
			if(digit < 0) {
				break;
			}
		}
		
		for(int i = sprites.Length - 1; i >= highScoreString.Length; i--) {
			sprites[i].enabled = false;
		}
		StatusScoreUpdate();
		
		yield return 0;	
	}

	/// <summary>
	/// 送信ステータスの更新
	/// </summary>
	public void StatusTrophyUpdate(){
		// Each status label reads a stored flag and shows sent (送信済) or not sent (未送信).
		UILabel TrophyStatus = TrophyObj.transform.Find("LoginStatus").GetComponent<UILabel>();
		if(GlobalGameData.LoadTrophyRankingTransmissionActive()){
			TrophyStatus.text = "トロフィー送信状況:送信済";
		}else{
			TrophyStatus.text = "トロフィー送信状況:未送信";
		}
	}
	
	public void StatusScoreUpdate(){
		UILabel HiScoreStatus = HiScoreObj.transform.Find("LoginStatus").GetComponent<UILabel>();
		if(GlobalGameData.LoadScoreRankingTransmissionActive()){
			HiScoreStatus.text = "ハイスコア(1st)送信状況:送信済";
		}else{
			HiScoreStatus.text = "ハイスコア(1st)送信状況:未送信";
		}
	}

	/// <summary>
	/// ハイスコア表示
	/// </summary>
	public IEnumerator HiScore() {
		// Input stays off until the top menu tween stops, so no second slide can start
		// mid-animation.
		Input.enabled = false;
		// The high-score panel moves from x -1300 to 0 while the top menu moves from 0 to 1000,
		// and both keep their current y.
		hisoreTwn.from		= new Vector3(-1300, HiScoreObj.transform.localPosition.y, 0);
		hisoreTwn.to		= new Vector3(0, HiScoreObj.transform.localPosition.y, 0);
		hisoreTwn.Play(true);
		
		topTwn.from			= new Vector3(0, topRecordObj.transform.localPosition.y, 0);
		topTwn.to			= new Vector3(1000, topRecordObj.transform.localPosition.y, 0);
		topTwn.Play(true);
		
		hisoreTwn.Reset();
		topTwn.Reset();
		
		flag = true;

		// Polls each frame until the top tween's enabled flag goes false.
		while(topTwn.enabled) {
			yield return null;
		}
		Input.enabled=true;
	}
	
	/// <summary>
	/// トロフィー表示
	/// </summary>
	public IEnumerator Trophy() {
		Input.enabled = false;
		trophyTWn.from		= new Vector3(-1300, TrophyObj.transform.localPosition.y, 0);
		trophyTWn.to		= new Vector3(0, TrophyObj.transform.localPosition.y, 0);
		trophyTWn.Play(true);
		
		topTwn.from			= new Vector3(0, topRecordObj.transform.localPosition.y, 0);
		topTwn.to			= new Vector3(1000, topRecordObj.transform.localPosition.y, 0);
		topTwn.Play(true);
		
		trophyTWn.Reset();
		topTwn.Reset();
		
		flag = false;
		// 新規取得を破棄
		StartCoroutine(DeliteNewDraw());
		
		while(topTwn.enabled) {
			yield return null;
		}
		Input.enabled=true;
	}
	
	/// <summary>
	/// 新規取得フラグを降ろす
	/// </summary>
	public IEnumerator DeliteNewDraw(){
		// Writes false for the keys Trophy01 to Trophy16 with two-digit numbering, 16 keys in all.
		for(int i = 1; i <= 16; i++) {
			GlobalGameData.SaveDrawNewTrophy("Trophy" + i.ToString("00"), false);
		}
		yield return 0;
	}
	
	/// <summary>
	/// 上部戻り
	/// </summary>
	public IEnumerator topRecord() {
		Input.enabled=false;
		// Slides back out whichever detail panel the last HiScore or Trophy call brought in, then
		// returns the top menu from 1000 to 0.
		if(flag) {
			hisoreTwn.from	= new Vector3(0, HiScoreObj.transform.localPosition.y, 0);
			hisoreTwn.to	= new Vector3(-1300, HiScoreObj.transform.localPosition.y, 0);
			hisoreTwn.Play(true);
			
			hisoreTwn.Reset();
			
		} else {
			trophyTWn.from	= new Vector3(0, TrophyObj.transform.localPosition.y, 0);
			trophyTWn.to	= new Vector3(-1300, TrophyObj.transform.localPosition.y, 0);
			trophyTWn.Play(true);
			
			trophyTWn.Reset();
		}
		
		topTwn.from			= new Vector3(1000, topRecordObj.transform.localPosition.y, 0);
		topTwn.to			= new Vector3(0, topRecordObj.transform.localPosition.y, 0);
		topTwn.Play(true);
		
		topTwn.Reset();

		/* 全演出終了待ち */
		while(topTwn.enabled){
			yield return null;
		}
		Input.enabled=true;
    }
	
	/// <summary>
	/// 送信ポップアップ表示
	/// </summary>
	public IEnumerator openTransMission(){
		// These only show or hide the popup; they do nothing else before yielding.
		TransmissionPanelObj.SetActive(true);
		yield return null;
	}
	
	/// <summary>
	/// 送信ポップアップ非表示
	/// </summary>
	public IEnumerator closeTransMission(){
		TransmissionPanelObj.SetActive(false);
		yield return null;
	}
	
	/// <summary>
	/// ハイスコア送信
	/// </summary>
	public IEnumerator HighScoreCommunication(){
		// Sends the rank 0 score and waits for the NetworkController coroutine to finish.
		yield return StartCoroutine(NetworkController.Instance.Example_SendScore(GlobalGameData.LoadRanking(0).score,gameObject.transform));
	}
	
	/// <summary>
	/// トロフィー送信、Complete/ErrorのPopUp
	/// </summary>
	public IEnumerator TrophyCommunication(){
		yield return StartCoroutine(NetworkController.Instance.Example_RegistTrophy(true,gameObject.transform));
		yield return 0;
	}
	/// <summary>
	/// ボタン処理
	/// </summary>
    private IEnumerator Button(GameObject obj) {
		// OKButton is matched but has no action; only CancelButton closes the popup.
		switch (obj.name)
		{
			case "OKButton":
				break;
			/* 閉じるボタン */
			case "CancelButton":
				StartCoroutine(closeTransMission());
				break;
			default:
				break;
		}
		yield return null;
	}
	/// <summary>
	/// 表示切替
	/// </summary>
	public void hideen(){
		// A detail panel left of x 0 is deactivated. When the top menu sits at x 500 or less, both
		// detail panels are deactivated.
		if(HiScoreObj.transform.localPosition.x < 0) {
			HiScoreObj.SetActive(false);
		} else if(TrophyObj.transform.localPosition.x < 0) {
			TrophyObj.SetActive(false);
		}
		
		if(topRecordObj.transform.localPosition.x <= 500) {
			HiScoreObj.SetActive(false);
			TrophyObj.SetActive(false);
		}
	}
}
