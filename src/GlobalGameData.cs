/*
 * Keeps one persistent game object and offers static helpers that store settings, charge flags,
 * stage medals, trophies, last-play results and a top-three score ranking in PlayerPrefs. Most
 * Save methods write their key and call PlayerPrefs.Save at once. Load methods fall back to 0 or a
 * given default for keys never written. The instance holds only the singleton reference, inspector
 * switches and cached transmission flags. Start can wipe saved progress when those switches are
 * on, and the transmission methods use the instance's fields, so Awake must run before they are
 * called.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class GlobalGameData : MonoBehaviour {
	/// <summary>
	/// Defaults returned by LoadBGMVolume and LoadSEVolume when no volume has been saved yet.
	/// </summary>
	public const float INIT_BGM_VOL = 0.5f;			// BGM‰d—Ê‚Ì“Às
	public const float INIT_SE_VOL  = 0.5f;			// SE‰d—Ê‚Ì“Às
	public const int MaxScore = 9999999;            // max score value

    #region ƒ‰ƒ“ƒLƒ“ƒO
    /// <summary>
    /// Size of the ranking table: SaveRanking and ClearRanking loop over slots 0 to
    /// RankingNumMax-1, so changing it changes which Ranking_ keys are written or deleted.
    /// </summary>
    public const int RankingNumMax = 3;             // ƒ‰ƒ“ƒLƒ“ƒO”
    #endregion

    // Ý’è
	public const string PREFS_BGM_VOLUME      = "bgmVolume";
	public const string PREFS_SE_VOLUME       = "seVolume";
	public const string PREFS_INTRO_TIME      = "introTime";
	public const string PREFS_LOOP_TIME       = "loopTime";
	/// <summary>
	/// Keys for SaveChargeGame and LoadChargeGame; BookConnectUpdate writes the EPISODE08 key
	/// itself from two other flags.
	/// </summary>
	public const string PREFS_CHARGE_EPISODE02= "com.elrira.spmoja008.arabasta";
	public const string PREFS_CHARGE_EPISODE03= "com.elrira.spmoja008.skypiea";
	public const string PREFS_CHARGE_EPISODE04= "com.elrira.spmoja008.waterseven";
	public const string PREFS_CHARGE_EPISODE05= "com.elrira.spmoja008.thrillerbark";
	public const string PREFS_CHARGE_EPISODE06= "com.elrira.spmoja008.marineford";
	public const string PREFS_CHARGE_EPISODE07= "com.elrira.spmoja008.fishmanisland";
	public const string PREFS_CHARGE_EPISODE08= "com.elrira.spmoja008.punkhazard";
	public const string PREFS_CHARGE_EPISODEPACK01 = "com.elrira.spmoja008.7stagepack";

	// ƒQ[ƒuó‘Ô“Ç‚Ýž‚’†‚É‚ÌŽÀÛƒQ[ƒ€ƒf[ƒ^‚ÉŒ»
    // ‚»‚Ìî•ñ‚ðƒƒ‚ƒŠ‚ÉŒ»‚·‚é
	public const string PREFS_EPISODE01_EASY = "Stage1Easy";
	/// <summary>
	/// These keys follow "Stage" + n + difficulty, which AllStageClear and ClearStageRank build by
	/// concatenation instead of using the constants, so both spellings must stay identical.
	/// </summary>
	public const string PREFS_EPISODE02_EASY = "Stage2Easy";
	public const string PREFS_EPISODE03_EASY = "Stage3Easy";
	public const string PREFS_EPISODE04_EASY = "Stage4Easy";
	public const string PREFS_EPISODE05_EASY = "Stage5Easy";
	public const string PREFS_EPISODE06_EASY = "Stage6Easy";
	public const string PREFS_EPISODE07_EASY = "Stage7Easy";
	public const string PREFS_EPISODE08_EASY = "Stage8Easy";

	public const string PREFS_EPISODE01_NORMAL = "Stage1Normal";
	public const string PREFS_EPISODE02_NORMAL = "Stage2Normal";
	public const string PREFS_EPISODE03_NORMAL = "Stage3Normal";	
	public const string PREFS_EPISODE04_NORMAL = "Stage4Normal";
	public const string PREFS_EPISODE05_NORMAL = "Stage5Normal";
	public const string PREFS_EPISODE06_NORMAL = "Stage6Normal";
	public const string PREFS_EPISODE07_NORMAL = "Stage7Normal";
	public const string PREFS_EPISODE08_NORMAL = "Stage8Normal";

	public const string PREFS_EPISODE01_HARD = "Stage1Hard";
	public const string PREFS_EPISODE02_HARD = "Stage2Hard";
	public const string PREFS_EPISODE03_HARD = "Stage3Hard";
	public const string PREFS_EPISODE04_HARD = "Stage4Hard";
	public const string PREFS_EPISODE05_HARD = "Stage5Hard";
	public const string PREFS_EPISODE06_HARD = "Stage6Hard";
	public const string PREFS_EPISODE07_HARD = "Stage7Hard";
	public const string PREFS_EPISODE08_HARD = "Stage8Hard";

	/// <summary>
	/// ClearTrophy rebuilds these keys as "Trophy" + i.ToString("00") for 1 to 16, matching this
	/// two-digit numbering.
	/// </summary>
	public const string PREFS_TROPHY01 = "Trophy01";
	public const string PREFS_TROPHY02 = "Trophy02";
	public const string PREFS_TROPHY03 = "Trophy03";
	public const string PREFS_TROPHY04 = "Trophy04";
	public const string PREFS_TROPHY05 = "Trophy05";
	public const string PREFS_TROPHY06 = "Trophy06";
	public const string PREFS_TROPHY07 = "Trophy07";
	public const string PREFS_TROPHY08 = "Trophy08";
	public const string PREFS_TROPHY09 = "Trophy09";
	public const string PREFS_TROPHY10 = "Trophy10";
	public const string PREFS_TROPHY11 = "Trophy11";
	public const string PREFS_TROPHY12 = "Trophy12";
	public const string PREFS_TROPHY13 = "Trophy13";
	public const string PREFS_TROPHY14 = "Trophy14";
	public const string PREFS_TROPHY15 = "Trophy15";
	public const string PREFS_TROPHY16 = "Trophy16";

	public const string PREFS_EPISODE_NAME = "EpisodeName";
	public const string PREFS_STAGE_NUM = "StageNum";
	public const string PREFS_QUIZMODE_NUM = "QuizModeNum";
	public const string PREFS_ACCURACY_RATE = "AccuracyRate";
	public const string PREFS_CLEAR_TIME = "ClearTime";
	public const string PREFS_CHARA_DOWN = "Down";
	public const string PREFS_USE_SKILL = "UseSkill";
	public const string PREFS_NONDAMAGE = "NonDamage";
	public const string PREFS_ENDRESSMODE = "EndressMode";
	public const string PREFS_ENEMY_DESTRUCT = "EnemyDestruct";
	public const string PREFS_ROUND = "Round";

	/// <summary>
	/// Inspector switch: when true, Start deletes all trophies and stage medals and then sets it
	/// back to false.
	/// </summary>
	public bool stars_init;
	public static bool pauseFlag = true;			// trueFmenu false:menu
	public static bool result;
	public static bool nextStageFlag;
	/// <summary>
	/// When true, Start deletes the saved score and ranking; unlike stars_init it is left set
	/// afterwards.
	/// </summary>
	public bool ScoreClear;

	// ƒVƒ„ƒhƒEƒKƒbƒVƒƒ[
	// static ‚Â‚«‚ÅCMonoBehaviour ‚Ì static inithalize ‚ÌŽ©’c‚È‚È‚Ì‚Å private static XXXX m_XXX; ‚É•ÏX‚µ‚½™LÉŽÜ‚ðŽ˜‰ª‚·‚é
	private static GlobalGameData instance_;
	/// <summary>
	/// Set only in Awake by the first GlobalGameData to wake; the transmission methods read its
	/// fields, so they need that Awake to have run first.
	/// </summary>
	public static  GlobalGameData instance {
		get { return instance_; }
		protected set { instance_ = value; }
	}
	
	/// <summary>
	/// The first instance survives scene loads; any later one destroys its own game object, so a
	/// scene can carry this component while only one copy stays alive. The frame rate is also
	/// capped at 30 here.
	/// </summary>
	void Awake()
	{
        // frameRate
        Application.targetFrameRate = 30;

		// ‚Ü‚¾— ‚Á‚Ä‚È‚©‚Á‚½‚çA“ü‚ê‚éA•Û‰ì‚·‚é
		if (instance_ == null) {
			instance_ = this;
			DontDestroyOnLoad(this);
		}
		else {						// ‚·‚Å‚É— ‚Á‚Ä‚é‚Ì‚È‚ç©•ª‚ðÁ‚·
			Destroy(gameObject);
		}
	}

	void Start()
	{
		if (stars_init) {
			ClearTrophy ();
			ClearStageRank ();
			stars_init = false;
		}
		if (ScoreClear) {
            ClearScore ();
            ClearRanking ();
        }
	}

    // caution: don't change Pref key name

    #region ‰¹—Ê
    public static void SaveBGMVolume(float bgm)
	{
		PlayerPrefs.SetFloat(PREFS_BGM_VOLUME, bgm);
		PlayerPrefs.Save ();
	}

	public static void SaveSEVolume(float se)
	{
		PlayerPrefs.SetFloat(PREFS_SE_VOLUME, se);
		PlayerPrefs.Save ();
	}

	public static float LoadBGMVolume()
	{
		return PlayerPrefs.GetFloat(PREFS_BGM_VOLUME, INIT_BGM_VOL);
	}

	public static float LoadSEVolume()
	{
		return PlayerPrefs.GetFloat(PREFS_SE_VOLUME, INIT_SE_VOL);
	}

	public static void SaveIntroBGMTime(float time)
	{
		PlayerPrefs.SetFloat(PREFS_INTRO_TIME, time);
		PlayerPrefs.Save ();
	}

	public static float LoadIntroBGMTime()
	{
		// Returns 0 when no intro time has been saved.
		return PlayerPrefs.GetFloat(PREFS_INTRO_TIME);
	}

	public static void SaveLoopBGMTime(float time)
	{
		PlayerPrefs.SetFloat(PREFS_LOOP_TIME, time);
		PlayerPrefs.Save ();
	}
	
	public static float LoadLoopBGMTime()
	{
		return PlayerPrefs.GetFloat(PREFS_LOOP_TIME);
	}

	public static void ClearBGMTime ()
	{
		// Deletes both loop-point keys; this method does not call PlayerPrefs.Save itself.
		PlayerPrefs.DeleteKey(PREFS_INTRO_TIME);
		PlayerPrefs.DeleteKey(PREFS_LOOP_TIME);
	}
    #endregion

    #region q‘Ì
    /// <summary>
    /// Stores the flag as 1 or 0 under whatever key is passed in.
    /// </summary>
    public static void SaveChargeGame (string item, bool flag) {
        if (flag)
            PlayerPrefs.SetInt (item, 1);
        else
            PlayerPrefs.SetInt (item, 0);
        PlayerPrefs.Save ();        
    }

	public static bool LoadChargeGame (string item) {
        // Any nonzero value counts as true; an unset key reads as 0 and so gives false.
        int flag = PlayerPrefs.GetInt (item);
        if (flag == 0)
            return false;
        else
            return true;
    }

	public static void SaveBookConnect (bool flag) {
		if (flag)
			PlayerPrefs.SetInt ("BookConnectStatus", 1);
		else
			PlayerPrefs.SetInt ("BookConnectStatus", 0);
		PlayerPrefs.Save ();
	}

	public static bool LoadBookConnect () {
		// Only the exact value 1 counts as true here, unlike LoadChargeGame, which accepts any
		// nonzero value.
		int flag = PlayerPrefs.GetInt ("BookConnectStatus");
		if (flag == 1)
			return true;
		else
			return false;
	}

	public static void SaveNormalCharge (bool flag) {
		if (flag)
			PlayerPrefs.SetInt ("NormalCharge", 1);
		else
			PlayerPrefs.SetInt ("NormalCharge", 0);
		PlayerPrefs.Save ();
	}

	public static bool LoadNormalCharge () {
		int flag = PlayerPrefs.GetInt ("NormalCharge");
		if (flag == 1)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Derives the EPISODE08 charge flag from two stored flags: it becomes true if either the
	/// book-connect or the normal-charge flag is set, and false only when both are off. Example:
	/// book false and normal true writes 1.
	/// </summary>
	public static void BookConnectUpdate () {
		var bookConnectStatus = LoadBookConnect ();
		var normalChargeStatus = LoadNormalCharge ();
		if (!bookConnectStatus && !normalChargeStatus)
			SaveChargeGame (PREFS_CHARGE_EPISODE08, false);
		else
			SaveChargeGame (PREFS_CHARGE_EPISODE08, true);
	}
	#endregion
	#region ?B—ÚŒ‚˜_“l
	/// <summary>
	/// Each stage owns one hex digit: bits 0, 1 and 2 of that digit mark bronze, silver and gold,
	/// and the digit moves left by 4 bits per stage. Example: stage 3 silver is 0x2 &lt;&lt; 8 =
	/// 0x200, so all medals of one difficulty fit in a single int key.
	/// </summary>
	[Flags]
	public enum stars
	{
		st1Bronze = 0x1,
		st1Silver = 0x2,
		st1Gold = 0x4,
		st2Bronze = 0x10,
		st2Silver = 0x20,
		st2Gold = 0x40,
		st3Bronze = 0x100,
		st3Silver = 0x200,
		st3Gold = 0x400,
		st4Bronze = 0x1000,
		st4Silver = 0x2000,
		st4Gold = 0x4000,
		st5Bronze = 0x10000,
		st5Silver = 0x20000,
		st5Gold = 0x40000,
		st6Bronze = 0x100000,
		st6Silver = 0x200000,
		st6Gold = 0x400000,
		st7Bronze = 0x1000000,
		st7Silver = 0x2000000,
		st7Gold = 0x4000000,
		st8Bronze = 0x10000000,
		st8Silver = 0x20000000,
		st8Gold = 0x40000000,
	};

	// ƒXƒe[ƒW‚ÌŽæ“¾\‚É‚¾‚¯ƒaƒCƒiƒŠ
	public static void AllStageClear (bool flag) {
		// For stages 1 to 8 and each difficulty, true ORs every enum member into the stored value,
		// which gives 0x77777777 with all 24 medal bits set, and false writes 0; every key is
		// saved with its own PlayerPrefs.Save.
		GlobalGameData.stars Easy = 0;
		GlobalGameData.stars Normal = 0;
		GlobalGameData.stars Hard = 0;
		for (int i = 1; i < 9; i++) {
			Easy = (GlobalGameData.stars)LoadStageRank("Stage" + i + "Easy");
			Normal = (GlobalGameData.stars)LoadStageRank("Stage" + i + "Normal");
			Hard = (GlobalGameData.stars)LoadStageRank("Stage" + i + "Hard");
			if (flag) {
				// Enum.GetValues yields each stars member, which the int loop variable unboxes to
				// its underlying value.
				foreach (int star in System.Enum.GetValues(typeof(GlobalGameData.stars))) {
					Easy |= (GlobalGameData.stars)star;
					Normal |= (GlobalGameData.stars)star;
					Hard |= (GlobalGameData.stars)star;
				}
			} else {
				Easy = (GlobalGameData.stars)0;
				Normal = (GlobalGameData.stars)0;
				Hard = (GlobalGameData.stars)0;
			}
			SaveStageRank("Stage" + i + "Easy", (int)Easy);
			SaveStageRank("Stage" + i + "Normal", (int)Normal);
			SaveStageRank("Stage" + i + "Hard", (int)Hard);
		}
	}

	// ?B—Ú‚ÌÝ’è
	public static void SaveStageRank (string item, int data) {
		// Stores a stars bit mask as an int under the given key.
		PlayerPrefs.SetInt (item, data);
		PlayerPrefs.Save ();
	}
	
	public static int LoadStageRank (string item) {
		// An unset key reads as 0, which means no medals.
		int flag = PlayerPrefs.GetInt (item);
		return flag;
	}

	public static void ClearStageRank () {
		// Deletes the same 24 keys AllStageClear writes, without calling PlayerPrefs.Save.
		for(int i = 1; i <= 8; i++){
			string key = "Stage" + i + "Easy";
			Debug.Log(key);
			PlayerPrefs.DeleteKey(key);
		}
		for(int i = 1; i <= 8; i++){
			string key = "Stage" + i + "Normal";
			PlayerPrefs.DeleteKey(key);
		}
		for(int i = 1; i <= 8; i++){
			string key = "Stage" + i + "Hard";
			PlayerPrefs.DeleteKey(key);
		}
	}
	#endregion
	#region ?–äŒ‚’l
	// ƒgƒƒtƒB[‚Ìÿ‚è‘Ö‚¦
	public static void SaveTrophy (string trophy, bool flag) {
		int flagnum = 0;
		if (flag) {
			flagnum = 1;
		}
		PlayerPrefs.SetInt (trophy, flagnum);
		PlayerPrefs.Save ();
	}

	public static bool LoadTrophy (string trophy) {
		int flag = PlayerPrefs.GetInt (trophy);
		if (flag == 1) {
			return true;
		}else{
			return false;
		}
	}

	public static void ClearTrophy () {
		// Only the trophy flags are deleted; the Draw-prefixed flags from SaveDrawNewTrophy stay
		// in place.
		for (int i = 1; i <= 16; i++) {
			PlayerPrefs.DeleteKey ("Trophy" + i.ToString ("00"));
		}
	}

	// [V‚µ‚­Žæ“¾‚µ‚½ƒgƒƒtƒB[”Ô‹†
	public static void SaveDrawNewTrophy (string trophy, bool flag) {
		int flagnum = 0;
		if (flag) {
			flagnum = 1;
		}
		// Kept under "Draw" plus the trophy key, e.g. "DrawTrophy03", apart from the trophy's own
		// flag.
		PlayerPrefs.SetInt ("Draw" + trophy, flagnum);
		PlayerPrefs.Save ();
	}
	public static bool LoadDrawNewTrophy (string trophy) {
		int flag = PlayerPrefs.GetInt ("Draw" + trophy);
		if (flag == 1) {
			return true;
		}else{
			return false;
		}
	}
	#endregion
	#region Œx‘ål
	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½ƒLƒƒƒ‰‚Ì–¼Ü
	public static void SaveCharaName (string charaName, int num) {
		// The character name is itself the key, and num is the value stored under it.
		PlayerPrefs.SetInt (charaName, num);
		PlayerPrefs.Save ();
	}
	public static int LoadCharaName(string charaName) {
		return PlayerPrefs.GetInt(charaName);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½‚ÌEpisode‚ÅA‚»‚Ìî•ñ‚ðƒZ[ƒu
	public static void SaveEpisodeNum(int num) {
		PlayerPrefs.SetInt(PREFS_EPISODE_NAME, num);
		PlayerPrefs.Save();
	}
	
	public static int LoadEpisodeNum() {
		return PlayerPrefs.GetInt(PREFS_EPISODE_NAME);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½Stage”Ô
	public static void SaveStageNum(int num) {
		PlayerPrefs.SetInt(PREFS_STAGE_NUM, num);
		PlayerPrefs.Save();
	}
	
	public static int LoadStageNum() {
		return PlayerPrefs.GetInt(PREFS_STAGE_NUM);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½QuizííŽí
	public static void SaveQuizModeNum(string mode) {
		// Maps "easy", "normal" and "hard" to 1, 2 and 3; the match is case-sensitive and any
		// other string stores 0.
		int modeNum = 0;
		if (mode == "easy") {
			modeNum = 1;
		} else if (mode == "normal") {
			modeNum = 2;
		} else if (mode == "hard") {
			modeNum = 3;
		}
		PlayerPrefs.SetInt(PREFS_QUIZMODE_NUM, modeNum);
		PlayerPrefs.Save();
	}
	
	public static int LoadQuizModeNum() {
		return PlayerPrefs.GetInt(PREFS_QUIZMODE_NUM);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½QuizíˆÓ“xŒ“‚¢
	public static void SaveAccuracyRate(int num){
		PlayerPrefs.SetInt(PREFS_ACCURACY_RATE, num);
		PlayerPrefs.Save();
	}
	
	public static int LoadAccuracyRate() {
		return PlayerPrefs.GetInt(PREFS_ACCURACY_RATE);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½ƒNƒŠƒA—pŠÔ
	public static void SaveClearTime(int num){
		PlayerPrefs.SetInt(PREFS_CLEAR_TIME, num);
		PlayerPrefs.Save();
	}
	
	public static int LoadClearTime() {
		return PlayerPrefs.GetInt(PREFS_CLEAR_TIME);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½ƒLƒƒƒ‰‚Ì”í k‰ñ”
	public static void SaveCharaDown(int num){
		PlayerPrefs.SetInt(PREFS_CHARA_DOWN, num);
		PlayerPrefs.Save();
	}
	
	public static int LoadCharaDown() {
		return PlayerPrefs.GetInt(PREFS_CHARA_DOWN);
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½ƒXƒLƒ‹g—p”»’è
	public static void SaveUseSkill(bool use){
		int flag = 0;
		if (use) {
			flag = 1;
		} else {
			flag = 0;
		}
		PlayerPrefs.SetInt(PREFS_USE_SKILL, flag);
		PlayerPrefs.Save();
	}
	
	public static bool LoadUseSkill() {
		int flag = PlayerPrefs.GetInt(PREFS_USE_SKILL);
		if (flag == 1) {
			return true;
		}
		return false;
	}

	// ŽÀÛ‚ÉƒvƒŒƒC‚³‚ê‚½ƒmƒ“ƒ_ƒ[ƒWonly”»’è
	public static void SaveNonDamage(bool flag){
		int flag_ = 0;
		if (flag) {
			flag_ = 1;
		} else {
			flag_ = 0;
		}
		PlayerPrefs.SetInt(PREFS_NONDAMAGE, flag_);
		PlayerPrefs.Save();
	}
	
	public static bool LoadNonDamage() {
		int flag = PlayerPrefs.GetInt(PREFS_NONDAMAGE);
		if (flag == 1) {
			return true;
		}
		return false;
	}

    // ƒGƒ“ƒhƒŒƒXƒ‚[ƒh‚ªI‚ç‚ê‚½‚©‚ÌƒZ[ƒu
    public static void SaveEndressMode(bool select){
        if(select)
            PlayerPrefs.SetInt(PREFS_ENDRESSMODE, 1);
        else
            PlayerPrefs.SetInt(PREFS_ENDRESSMODE, 0);
        PlayerPrefs.Save();
    }
    
    public static bool LoadEndressMode() {
        int num = PlayerPrefs.GetInt(PREFS_ENDRESSMODE);
        if(num == 1)
            return true;
        else
            return false;
    }

    // –üû©“|
    public static void SaveEnemyDestruct (int num) {
        // Caps the stored count at 9999 for values of 10000 or more; negative values pass through
        // unchanged.
        if(num >= 10000) 
            num = 9999;
        PlayerPrefs.SetInt(PREFS_ENEMY_DESTRUCT, num);
        PlayerPrefs.Save();
    }
    
    public static int LoadEnemyDestruct() {
        return PlayerPrefs.GetInt(PREFS_ENEMY_DESTRUCT);
    }

    // “|”
    public static void SaveRound (int num) {
        // Caps the stored round at 999 for values of 1000 or more.
        if(num >= 1000) 
            num = 999;
        PlayerPrefs.SetInt(PREFS_ROUND, num);
        PlayerPrefs.Save();
    }
    
    public static int LoadRound() {
        return PlayerPrefs.GetInt(PREFS_ROUND);
    }
    #endregion

    // `-------------------------------------- ƒLƒƒƒ‰‚ÌŒÄ‚Ño‚µ -------------------------------------------` //

    public enum INVOKER_EPISODE_WINDOW
    {
        menu,
        game,
    }

    public const string PREFS_INVOKER_EPISODE_SELECT_NAME = "InvokerEpisodeSelectWindow";

    #region ‰¼—l
    public static void SaveInvokerEpisodeWindowNum(INVOKER_EPISODE_WINDOW kind)
    {
        // Stored as the enum's int, so menu is 0 and game is 1; the Load method returns 0, that is
        // menu, when nothing has been saved.
        PlayerPrefs.SetInt(PREFS_INVOKER_EPISODE_SELECT_NAME, (int)kind);
        PlayerPrefs.Save();
    }

    public static int LoadInvokerEpisodeWindowNum()
    {
        return PlayerPrefs.GetInt(PREFS_INVOKER_EPISODE_SELECT_NAME);
    }
    #endregion

    // `-------------------------------------- ƒXƒRƒAƒ‰ƒ“ƒLƒ“ƒOŠÖŒW -------------------------------------------` //

    #region ƒXƒRƒAƒ‰ƒ“ƒLƒ“ƒO
    const string PREFS_KEY_SCORE_000                  = "Score_Score";             // “¯ŒfŽº
    const string PREFS_KEY_SCORE_001                  = "Score_Time";              // “¯ŒfŽº

    /// <summary>
    /// Slot keys are built as prefix + index + suffix, e.g. "Ranking_0_Score" for slot 0.
    /// </summary>
    const string PREFS_KEY_RANKING_000                = "Ranking_";                // “¯ŒfŽº
    const string PREFS_KEY_RANKING_001                = "_Order";                  // “¯ŒfŽº
    const string PREFS_KEY_RANKING_002                = "_Score";                  // “¯ŒfŽº
    const string PREFS_KEY_RANKING_003                = "_Time";                   // “¯ŒfŽº

    const string PREFS_KEY_SCORE_TRANSMISSON          = "Score_Transmission_Active";                       // “¯ŒfŽº
    const string PREFS_KEY_TROPHY_TRANSMISSON         = "Trophy_Transmission_Active";                      // “¯ŒfŽº

    const string PREFS_KEY_AGREEMENT                  = "Agreement";

    const string PREFS_KEY_AUSMARTPASS                = "AuSmartPass";

    /// <summary>
    /// Cached transmission settings: the Save methods set them, and the Load methods use them as
    /// the default for a missing key and then overwrite them.
    /// </summary>
    public bool ScoreTransmission;
    public bool TrophyTransmission;

    /// <summary>
    /// Used to write every stored time; the Load methods read them back with DateTime.Parse.
    /// </summary>
    const string DATETIME_FMT = "yyyy/MM/dd HH:mm:ss";

    public int m_Score;

    /// <summary>
    /// An order of -1 marks an entry with no rank; SaveRanking gives ranks starting at 1.
    /// </summary>
    public class PrefsScoreData {
        public int        order;
        public int        score;
        public DateTime   time;

        public PrefsScoreData () {
            order = -1;
            score = 0;
            time    = DateTime.Now;
        }
        public PrefsScoreData (int score) {
            order = -1;
            this.score = score;
            time    = DateTime.Now;
        }
    }

    public static void ClearScore () {
        PlayerPrefs.DeleteKey (PREFS_KEY_SCORE_000);
        PlayerPrefs.DeleteKey (PREFS_KEY_SCORE_001);
    }

    public static void SaveScore (PrefsScoreData score) {
        // The score is kept as a string, and the time written is the current time, not score.time.
        PlayerPrefs.SetString (PREFS_KEY_SCORE_000, score.score.ToString());
        PlayerPrefs.SetString (PREFS_KEY_SCORE_001, DateTime.Now.ToString(DATETIME_FMT));
        PlayerPrefs.Save ();
    }
    public static PrefsScoreData LoadScore () {
        // Missing keys fall back to "0" and a fixed time string, so a fresh install loads score 0.
        return new PrefsScoreData () { score = int.Parse(PlayerPrefs.GetString(PREFS_KEY_SCORE_000, "0")), time = DateTime.Parse(PlayerPrefs.GetString(PREFS_KEY_SCORE_001, "2000/01/01 00:00:00"))};
    }

    /// <summary>
    /// Loads all slots, inserts the new score in descending order, drops the last slot, assigns
    /// ranks and writes every slot back. Scores that do not beat any stored entry change nothing;
    /// the writes here are not followed by PlayerPrefs.Save.
    /// </summary>
    public static void SaveRanking (PrefsScoreData score) {
        var karray = new PrefsScoreData[RankingNumMax];
        // •K—vƒ‰ƒ“ƒLƒ“ƒO”•ª‚ðŽæ“¾
        for (int i = 0; i < RankingNumMax; ++i) {
            karray[i] = LoadRanking (i);
        }
        // ‘}“üê
        int objinsert = -1;
        // Walks from the lowest slot up, moving each lower score down one slot. Example: stored
        // 500, 300, 100 and new 400: slot 2 is overwritten, slot 1's 300 moves to slot 2, slot 0
        // stops the loop, and 400 goes into slot 1, giving 500, 400, 300.
        for (int i = RankingNumMax - 1; i >= 0; --i) {
            // A stored score equal to the new one stops the walk, so the newer entry lands below
            // earlier equal scores.
            if (karray[i].score >= score.score)     // ‘}“ü_Ž©“ª‚Æ“¯“®”‚È‚ç‘}“üˆÊ’u‚©‚ç‚·‚ç‚·ˆê‚È‚¢
                break;
            objinsert = i;
            if(i + 1 < RankingNumMax)
                karray[i + 1] = karray[i];
        }
        // No slot was passed: the score is not above any stored one. Empty slots hold 0, so a
        // score of 0 never enters.
        if (objinsert < 0)    // ƒ‰ƒ“ƒLƒ“ƒO“à‚É“ü‚ç‚È‚©‚Á‚½
            return;
        karray[objinsert] = score;                  // “ü‚ê‘Ö‚¦
        // ‘}“üî•ñƒZ[ƒu
        karray[objinsert].time = DateTime.Now;                      // “ü”Ô‚È‚ç‚±‚±‚Ü‚Å‚Í•K‚¸“ü‚éINT.Max–‚¤
        // Gives tied scores the same rank and skips ranks after a tie. Example: 500, 500, 300 get
        // orders 1, 1 and 3, because objcnt has counted two entries when 300 drops below 500.
        int order = 1;
        int objcnt = 0;
        var backup = karray[0].score;
        for (int i = 0; i < RankingNumMax; ++i) {
            if (karray[i].score < backup) {
                order += objcnt;
                objcnt = 0;
            }
            ++objcnt;
            karray[i].order = order;
            backup = karray[i].score;
        }
        // •Û‘
        for  (int i = 0; i < RankingNumMax; ++i) {
            PlayerPrefs.SetInt    (PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_001, karray[i].order);
            PlayerPrefs.SetString (PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_002, karray[i].score.ToString());
            PlayerPrefs.SetString (PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_003, karray[i].time.ToString(DATETIME_FMT));
            Debug.Log("Score : " + karray[i].score.ToString());
        }
    }

    public static void ClearRanking () {
        // Deletes the order, score and time keys of every slot; later LoadRanking calls then
        // return the defaults.
        for  (int i = 0; i < RankingNumMax; ++i) {
            PlayerPrefs.DeleteKey(PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_001);
            PlayerPrefs.DeleteKey(PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_002);
            PlayerPrefs.DeleteKey(PREFS_KEY_RANKING_000 + i + PREFS_KEY_RANKING_003);
        }
    }

    public static PrefsScoreData LoadRanking (int index) {
        // Missing keys give order -1, score 0 and a fixed time string, which SaveRanking treats as
        // empty slots.
        return new PrefsScoreData() {   order = PlayerPrefs.GetInt   (PREFS_KEY_RANKING_000 + index + PREFS_KEY_RANKING_001, -1), 
                                        score = int.Parse(PlayerPrefs.GetString (PREFS_KEY_RANKING_000 + index + PREFS_KEY_RANKING_002, "0")), 
                                        time  = DateTime.Parse(PlayerPrefs.GetString (PREFS_KEY_RANKING_000 + index + PREFS_KEY_RANKING_003, "2000/01/01 00:00:00"))};
    }

    public static void SaveScoreRankingTransmissionActive(bool flag) {  // ƒXƒRƒA‚ð‘—M‚·‚é‚©‚Ç‚¤‚©
        // Updates the cached field first, then persists 1 or 0.
        instance.ScoreTransmission = flag;
        if(flag)
            PlayerPrefs.SetInt(PREFS_KEY_SCORE_TRANSMISSON, 1);
        else
            PlayerPrefs.SetInt(PREFS_KEY_SCORE_TRANSMISSON, 0);
        PlayerPrefs.Save();
    }
    
    public static bool LoadScoreRankingTransmissionActive() {
        // When the key is missing, the cached field supplies the default; either way the field is
        // reset to match what was read.
        var saveNum = PlayerPrefs.GetInt(PREFS_KEY_SCORE_TRANSMISSON, instance.ScoreTransmission ? 1 : 0);
        if(saveNum == 0)
            instance.ScoreTransmission = false;
        else
            instance.ScoreTransmission = true;
        return instance.ScoreTransmission;
    }

    public static void SaveTrophyRankingTransmissionActive(bool flag) {  // ƒgƒƒtƒB[”‚ð‘—M‚·‚é‚©‚Ç‚¤‚©
        instance.TrophyTransmission = flag;
        if(flag)
            PlayerPrefs.SetInt(PREFS_KEY_TROPHY_TRANSMISSON, 1);
        else
            PlayerPrefs.SetInt(PREFS_KEY_TROPHY_TRANSMISSON, 0);
        PlayerPrefs.Save();
    }
    
    public static bool LoadTrophyRankingTransmissionActive() {
        var saveNum = PlayerPrefs.GetInt(PREFS_KEY_TROPHY_TRANSMISSON, instance.TrophyTransmission ? 1 : 0);
        if(saveNum == 0)
            instance.TrophyTransmission = false;
        else
            instance.TrophyTransmission = true;
        return instance.TrophyTransmission;
    }

    public static void SaveAgreed()     // Æ‰ñ‚ðMÏ‚É‚·‚é
    {
        PlayerPrefs.SetInt(PREFS_KEY_AGREEMENT, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 until SaveAgreed has stored 1.
    /// </summary>
    public static int LoadIsAgreed()    // Æ‰ñ‚ðM—¿‚µ‚Ä‚¢‚é‚©
    {
        int num = PlayerPrefs.GetInt(PREFS_KEY_AGREEMENT, 0);
        return num;
    }

    public static bool LoadIsAuSmartPass()
    {
        // Returns false regardless of anything stored.
        return false;
    }

    #endregion
}
