/*
 * Holds a puzzle ID and two arrays that both stay null until assigned.
 */
using UnityEngine;

public class ResponseTrophyAchieveInfo : ResponseBodyInfo {

	public int puzzleID;
	public int[] achieveID;
	public bool[] achieveConfFlag;

	public ResponseTrophyAchieveInfo() {
		puzzleID = 0;
		achieveID = null;
		achieveConfFlag = null;
	}
}
