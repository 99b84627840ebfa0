/*
 * Fills a stage-info dialog from the tapped stage button. Setup takes the button's name and sprite
 * name and sets a medal sprite, a stage label and a rank. Epsode sets the episode name from its
 * argument. Both end in String, which writes the label only after a stage has been set. A button
 * named "endress" switches instead to EndressDialog, which hides the per-stage score, shows the
 * rank 0 score as digit sprites and stores endless mode in GlobalGameData.
 */
using UnityEngine;
using System.Collections.ObjectModel;
public class StageDialog : MonoBehaviour {
	public UISprite hiScore;
	private UILabel stageName;
	private GameObject hiScoreBG;
	private GameObject endressNum;
	private string ep_name;
	private string stage;
	private string rank;
	
	/// <summary>
	/// Index 0, 1 and 2 are returned by GetDifficulty for easy, normal and hard.
	/// </summary>
	private ReadOnlyCollection<string> stageDifficulty = new ReadOnlyCollection<string>(
		new string[]{
			"Dummy_DifficultyBotton_BlackStar_Easy",
			"Dummy_DifficultyBotton_BlackStar_Normal",
			"Dummy_DifficultyBotton_BlackStar_Hard"});
	
	/// <summary>
	/// Ordered copper, silver, gold, so Stars[2] is the gold sprite.
	/// </summary>
	private string[] Stars = new string[] {
		"totallank_for_window_star03", 
		"totallank_for_window_star02", 
		"totallank_for_window_star01"
	};
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='stage_info'>
	/// Stage_info.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	public void Setup(GameObject stage_info, string name){
		if(stage_info.name == "endress"){
			EndressDialog();
			return;
		}

		// Any non-endless stage stores endless mode as false before the dialog is filled.
		GlobalGameData.SaveEndressMode(false);
		
		//エンドレスモードの記録表示が初期化されていないなら
		if(endressNum == null){
			endressNum = transform.Find("EndressNum").gameObject;
		}
		//ステージごとのハイスコアが初期化されていないなら
		if(hiScoreBG == null){
			hiScoreBG = transform.Find("stageDialogScoreBG").gameObject;
		}
		
		endressNum.SetActive(false);
		hiScoreBG.SetActive(true);
		
		if(hiScore != null){
			string HiScore = stage_info.GetComponent<UISprite>().spriteName;
			Color iCol = hiScore.color;
			iCol.a = 1;
			// IndexOf > 0 only matches when the word appears after the first character. If no
			// medal word is found, alpha 0 hides the sprite.
			if(HiScore.IndexOf("gold") > 0){
				hiScore.spriteName = Stars[2];
			}else if(HiScore.IndexOf("silver") > 0){
					hiScore.spriteName = Stars[1];
			}else if(HiScore.IndexOf("copper") > 0){
					hiScore.spriteName = Stars[0];
			} else {
				iCol.a = 0;
			}
			hiScore.color = iCol;
		}
		
		stageName = GameObject.Find("StageName").transform.Find("01").GetComponent<UILabel>();
		
		// Any name not listed, including ones other than stage1Btn to stage7Btn, falls through to
		// EX2.
		if(stage_info.name == "stage1Btn") {
			stage = "ステージ1";
		} else if(stage_info.name == "stage2Btn") {
			stage = "ステージ2";
		} else if(stage_info.name == "stage3Btn") {
			stage = "ステージ3";
		} else if(stage_info.name == "stage4Btn") {
			stage = "ステージ4";
		} else if(stage_info.name == "stage5Btn") {
			stage = "ステージ5";
		} else if(stage_info.name == "stage6Btn") {
			stage = "ステージ6";
		} else if(stage_info.name == "stage7Btn") {
			stage = "ステージEX1";
		} else {
			stage = "ステージEX2";
		}
		
		// Anything that is neither "easy" nor "nomal" in the sprite name is treated as HARD.
		if(stage_info.GetComponent<UISprite>().spriteName.IndexOf("easy") >= 0) {
			rank = "EASY";
		} else if(stage_info.GetComponent<UISprite>().spriteName.IndexOf("nomal") >= 0) {
			rank = "NORMAL";
		} else {
			rank = "HARD";
		}
		
		String();
	}


	public void Epsode(string name) {
			// The digit must appear after the first character. Checks run in order 1 to 7, so the
			// first digit matched wins, and a name with none gets the last episode.
			if(name.IndexOf("1") > 0) {
				ep_name = "アーロンパーク";
			} else if(name.IndexOf("2") > 0) {
				ep_name = "アラバスタ";
			} else if(name.IndexOf("3") > 0) {
				ep_name = "スカイピア";
			} else if(name.IndexOf("4") > 0) {
				ep_name = "ウォーターセブン";
			} else if(name.IndexOf("5") > 0) {
				ep_name = "スリラーバーク";
			} else if(name.IndexOf("6") > 0) {
				ep_name = "マリンフォード";
			} else if(name.IndexOf("7") > 0) {
				ep_name = "ギョンゴルド広場";
			} else {
				ep_name = "パンクハザード";
			}
		String();
	}
	
	/// <summary>
	/// Stays silent until Setup has set stage, so calling Epsode first only stores ep_name.
	/// </summary>
	private void String() {
		if(stage != null) {
			stageName.text= ep_name + " " + stage + " " + rank;
		}
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// ステージナンバー取得
	/// </summary>
	/// <returns>
	/// The stagenum.
	/// </returns>
	/// <param name='in_str'>
	/// In_str.
	/// </param>
	int GetStagenum(string in_str ){
		// Reads the single character at index 5; "stage3Btn" gives 3.
		int Num=int.Parse(in_str.Substring(5,1));
		return Num;
	}
	/// <summary>
	/// 難易度取得
	/// </summary>
	/// <returns>
	/// The difficulty.
	/// </returns>
	/// <param name='in_str'>
	/// In_str.
	/// </param>
	string  GetDifficulty(string in_str){
		
		// Length 16 gives normal. Length 14 compares the four characters from index 10 with "easy"
		// to pick easy or hard. Any other length gives easy.
		if(in_str.Length == 16){
			return stageDifficulty[1];
		}else if(in_str.Length == 14){
			string strnum = in_str.Substring(  10, 4);
			if("easy".Equals(strnum)){
				return stageDifficulty[0];
			}else{
				return stageDifficulty[2];
			}
		}

		return stageDifficulty[0];
	}
	
	/// <summary>
	/// エンドレスモード用の情報表示
	/// </summary>
	void EndressDialog(){
		GlobalGameData.SaveEndressMode(true);
		//ステージごとのハイスコアが初期化されていないなら
		if(hiScoreBG == null){
			hiScoreBG = transform.Find("stageDialogScoreBG").gameObject;
		}
		//エンドレスモードの記録表示が初期化されていないなら
		if(endressNum == null){
			endressNum = transform.Find("EndressNum").gameObject;
		}
		hiScoreBG.SetActive(false);
		endressNum.SetActive(true);
		
		int highScore = GlobalGameData.LoadRanking(0).score;
		int count = highScore.ToString().Length;
		
		int timeScore = 1;
		// Fills up to seven digit sprites, ones digit first. For 4825, num00 to num03 get 5, 2, 8
		// and 4 as highScore % (timeScore*10) / timeScore, and num04 to num06 are hidden.
		for(int i=0; i<7; i++){
			UISprite numSpr = endressNum.transform.Find("num0"+i).GetComponent<UISprite>();
			//桁数が無い場合非表示に
			if(count-1 < i){
				numSpr.enabled = false;
			}else{
				//スコアを指定の桁で分けて表示
				numSpr.spriteName = "result_number_endress_0"+(highScore %(timeScore*10)/timeScore);
				numSpr.MakePixelPerfect();
			}
			timeScore *= 10;
		}
		
		// The medal sprite is made transparent, since endless mode has no medal.
		Color iCol = hiScore.color;
		iCol.a = 0;
		hiScore.color = iCol;
		
		stageName = GameObject.Find("StageName").transform.Find("01").GetComponent<UILabel>();
		stageName.text= "エンドレスモード";
	}
}
