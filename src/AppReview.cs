/*
 * Shows a review prompt at most once per waiting period and keeps its state in PlayerPrefs. SetUp
 * hides the object if FirstPlay is 0, if the review was already opened or declined, or if the
 * prompt was shown less than nextViewSeconds ago. Otherwise it stores the current time, marks the
 * prompt as shown and displays it. Button handles the prompt's three choices.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

public class Nullable{
	public static implicit operator bool (Nullable o){
		return o != null;
	}
}

public class AppReview : MonoBehaviour {
	//表示したかどうか
	const string showReview="ShowReview";
	//スタート時間
	const string startingTime="StartingTime";
	//レビューを開いたかどうか
	const string openReview="AppReview";


	/// <summary>
	/// Waiting period between prompts: 864000 / 86400 = 10 days.
	/// </summary>
	int nextViewSeconds=864000;

	// Use this for initialization
	public void SetUp(){
		//チュートリアルもプレイしていなかったら表示しない
		if(PlayerPrefs.GetInt ("FirstPlay") == 0){
			gameObject.SetActive(false);
			return;
		}

		//すでにレビューを開いていたら以下の処理をしない
		if(PlayerPrefs.GetInt (openReview) == 1){
			gameObject.SetActive(false);
			return;
		}
		Debug.Log (PlayerPrefs.GetString (startingTime));
		Debug.Log (DateTime.Now);

		// Both the writes and this parse use InvariantCulture, so the stored time reads back the
		// same. For example, a prompt shown 5 days ago gives 432000 < 864000, so it stays hidden.
		if(PlayerPrefs.GetInt(showReview) == 1 && 
		   (DateTime.Now - DateTime.Parse(PlayerPrefs.GetString(startingTime), CultureInfo.InvariantCulture)).TotalSeconds < nextViewSeconds){
			gameObject.SetActive(false);
			return;
		}
		//表示していないので設定する
		PlayerPrefs.SetString (startingTime,DateTime.Now.ToString (CultureInfo.InvariantCulture));
		PlayerPrefs.SetInt (showReview,1);
		PlayerPrefs.Save();
		//表示する
		gameObject.SetActive(true);
		
	}

	//レビューのボタン処理
	public IEnumerator Button(GameObject obj){
		switch(obj.name){
		//レビューする
		case "StartReview":
			PlayerPrefs.SetInt (openReview,1);	//レビュー済みにする
			PlayerPrefs.Save();
			var anchor = GameObject.Find("Anchor");

			yield return StartCoroutine(NetworkController.Instance.Example_LinkStore(anchor.transform));

			gameObject.SetActive (false);		//表示しない
			break;
		//あとでやる
		case "NotYetReview":
			//スタート時間から計算しているので再度設定する
			PlayerPrefs.SetString (startingTime,DateTime.Now.ToString (CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			gameObject.SetActive (false);		//表示しない
			break;
		//やらない
		case "NotReview":
			//レビュー済みにする
			PlayerPrefs.SetInt (openReview,1);	
			PlayerPrefs.Save();
			gameObject.SetActive (false);		//表示しない
			break;
		}
		yield return 0;
	}
}
