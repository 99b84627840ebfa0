/*
 * Handles button presses by object name: the store-link button opens the portal app's store entry,
 * and cancel deactivates this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class StoreLink : MonoBehaviour
{
	#region ===BUTTON_EVENT===
	//! ボタンのプレスイベント処理
	private IEnumerator Button(GameObject trg)
	{
		switch(trg.name){
		case "Button_store_link":
			// GetURL returns this entry exactly as stored, without the server root in front.
			Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_StorePortalApp));
			break;
		case "cancel":
			gameObject.SetActive(false);
			break;
        default:
            break;
		}
		yield break;
	}
	#endregion

}
