/*
 * Response body carrying one download URL; the field stays null until assigned.
 */
using UnityEngine;

public class ResponseDownloadURLInfo : ResponseBodyInfo {

	public string downloadURL;

	/// <summary>
	/// The empty constructor still runs the base constructor, which sets systype.
	/// </summary>
	public ResponseDownloadURLInfo() {
	}
}
