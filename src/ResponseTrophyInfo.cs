/*
 * Holds an app name and per-puzzle entries; puzzleList stays null until assigned.
 */
using UnityEngine;

public class ResponseTrophyInfo : ResponseBodyInfo {

	public string appName;
	public ResponseTrophyPuzzleInfo[] puzzleList;

	public ResponseTrophyInfo() {
		appName = string.Empty;
		puzzleList = null;
	}
}
