/*
 * Shows a store-link notice with a "don't show again" mark. The store link button saves
 * BrisanexAlready as 1 only when the mark is on, then destroys this object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BrisanexAlready : MonoBehaviour
{
	GameObject deliteObject;

	void Start()
	{
		// The Delite child is the check mark: "Draw" shows it and "Delite" hides it. It starts
		// hidden, meaning unchecked.
		deliteObject = transform.Find("Delite").gameObject;

		deliteObject.SetActive(false);
		Debug.Log(deliteObject);
	}

	private IEnumerator Button(GameObject trg)
	{
		switch (trg.name)
		{
			case "Button_store_link":
				yield return StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				
				// もう見ないにチェックが少しでもついていたら
				// 二度と表示しない設定を格納する
				if (deliteObject.activeSelf)
				{
					PlayerPrefs.SetInt("BrisanexAlready", 1);
				}

				PlayerPrefs.Save();
				Destroy(gameObject);
				break;

			case "Draw":
				deliteObject.SetActive(true);
				break;

			case "Delite":
				deliteObject.SetActive(false);
				break;
		}
	}

}
