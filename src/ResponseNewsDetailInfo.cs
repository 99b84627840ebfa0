/*
 * Holds a news item's title, body and url.
 */
using UnityEngine;

public class ResponseNewsDetailInfo : ResponseBodyInfo {

	public string title;
	public string body;
	public string url;

	public ResponseNewsDetailInfo() {
		title = string.Empty;
		body = string.Empty;
		// Unlike title and body, url starts null rather than empty.
		url = null;
	}
}
