/*
 * Carries an id, link url and image url, defaulting to zero and empty strings.
 */
using UnityEngine;

public class ResponseAdmobInfo : ResponseBodyInfo {

	public int id;
	public string url;
	public string imageUrl;

	public ResponseAdmobInfo() {
		id = 0;
		url = string.Empty;
		imageUrl = string.Empty;
	}
}
