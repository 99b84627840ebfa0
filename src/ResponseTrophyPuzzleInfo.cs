/*
 * Describes one entry of ResponseTrophyInfo.puzzleList; it does not derive from ResponseBodyInfo,
 * so it has no systype.
 */
using UnityEngine;

public class ResponseTrophyPuzzleInfo {

	/// <summary>
	/// Fourteen-digit pattern: four-digit year, then two digits each for month, day, 24-hour hour,
	/// minute and second.
	/// </summary>
	public const string UPDATE_FMT = "yyyyMMddHHmmss";

	public int puzzleID;
	public string puzzleName;
	public string imageURL;
	public bool compFlag;
	public System.DateTime update;
	public string[] achieveText;

	public ResponseTrophyPuzzleInfo() {
		puzzleID = 0;
		puzzleName = string.Empty;
		imageURL = string.Empty;
		compFlag = false;
		// Defaults to the current local time, not DateTime.MinValue.
		update = System.DateTime.Now;
		achieveText = null;
	}
}
