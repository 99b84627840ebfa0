using UnityEngine;

/// <summary>
/// Storage and scene-parameter key names; changing a value leaves anything stored or passed under
/// the old name unread.
/// </summary>
public class Consts : MonoBehaviour {

	/// <summary> BGMのGPP名 </summary>
	public static string PREF_BGM = "PREF_BGM";
	/// <summary> SEのGPP名 </summary>
	public static string PREF_SE = "PREF_SE";
	/// <summary> バイブレーションのGPP名 </summary>
	public static string PREF_VIBRATION = "PREF_VIBRATION";

	/// <summary> SelectStageへ渡すKEY名  </summary>
	public static string PARAM_SELECTED_CHAPTER = "SELECTCHAPTER";
	/// <summary> SelectBattleへ渡すKEY名  </summary>
	public static string PARAM_SELECTED_STAGE = "SELECTSTAGE";
	/// <summary> SelectBattleへ渡すKEY名  </summary>
	public static string PARAM_SELECTED_DIFFICULTY= "SELECTDIFFICULTY";
	/// <summary> BattleSceneへ渡すKEY名  </summary>
	public static string PARAM_SELECTED_CHARA = "SELECTCHARA";
	// Answerシーンへ渡すKEY名
	public static string PARAM_ANSWER_COUNT = "ANSCOUNT";
	// Answerシーンへ渡すKEY名
	public static string PARAM_ANSWER_COUNT_SUCCESS = "ANSSUCCESSCOUNT";
	// Answerシーンへ渡すKEY名
	public static string PARAM_CLEAR_TIME = "CLEARTIME";

	/// <summary> ストーリー進捗のGPP名。ステージ情報 </summary>
	public static string GAME_PROGRESS_EPISODE = "PROGRESSEPISODE";
	/// <summary> ストーリー進捗のGPP名。ステージ情報 </summary>
	public static string GAME_PROGRESS_STAGE = "PROGRESSSTAGE";
	/// <summary> ストーリー進捗のGPP名。難易度情報 </summary>
	public static string GAME_PROGRESS_DIFFICULTY = "PROGRESSDIFFICULTY";
	/// <summary> ChooseCharacterシーンのページのGPP名 </summary>
	public static string PREF_HELP_PAGE = "PREF_HELP_PAGE";
}
