using UnityEngine;
using System.Collections;

/// <summary>
/// One skill button's data, read from textdata/CharacterStates by SkillController. A struct, so the
/// elements of a new array can be written field by field.
/// </summary>
public struct SkillData {
	public int charanum;		// キャラ番号
	public int time_interbal;	// スキルの間隔
	public int time_effect;		// スキルの効果時間
	public string text;			// スキルの説明
}
