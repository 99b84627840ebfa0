/*
 * Runs a paged tutorial overlay that pauses game time while it is open. Start builds the pages
 * from child objects text01 and up, and routes every button message to Button. Paging past the
 * last page, Skip, or Escape all close the same way: restore the Input flag and time scale, notify
 * afterCallObject, optionally save prefsName, and destroy the overlay.
 */
using UnityEngine;
using System.Collections;

public class TutorialController: MonoBehaviour {
	public GameObject afterCallObject;
	public string afterCallMethod;
	public string prefsName;
	public string imageName;
	private UISprite pict;
	private UILabel pageLabel;
	private GameObject[] texts;
	private int page;
	public int pageMax;
	private float tempTimeScale;
	private bool tempInput;
	private bool delite;
	private GameObject checkObj;
	
	// Use this for initialization
	void Start () {
		// If Input was off, it is turned on for the tutorial and tempInput records that it must be
		// turned off again on close.
		if(Input.enabled == false){
			Input.enabled = true;
			tempInput = true;
		}
		// The previous time scale is kept so closing can restore it after the pause to 0.
		tempTimeScale = Time.timeScale;
		Time.timeScale = 0;

		pict = this.transform.Find("pict").GetComponent<UISprite>();
		texts = new GameObject[pageMax];
		for(int i=0; i<pageMax; i++){
			// Pages are found by name, "text0" plus the page number, so pageMax 3 uses text01 to
			// text03. Only the first page starts visible.
			texts[i] = this.transform.Find("text0"+(i+1)).gameObject;
			texts[i].SetActive(false);
		}
		texts[0].SetActive(true);

		GameObject pages = this.transform.Find("pages").gameObject;
		pageLabel = pages.transform.Find("page").GetComponent<UILabel>();
		pages.transform.Find("max").GetComponent<UILabel>().text = pageMax.ToString();
		pageLabel.text = (page+1).ToString();
		
		checkObj = this.transform.Find("Delite").gameObject;
		
		UIButtonMessage[] buttons = gameObject.GetComponentsInChildren<UIButtonMessage>();
		foreach(UIButtonMessage buttonClick in buttons) { 
		    buttonClick.target = gameObject; 
		    buttonClick.functionName = "Button"; 
		}
		if(checkObj != null){
			checkObj.SetActive(false);
		}
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape) == true) {
			StartCoroutine(Skip());
		}
	}


	/// <summary>
	/// ボタン　
	/// </summary>
    private IEnumerator Button(GameObject obj) {
		switch (obj.name)
		{			/* 次へボタン */
			case "BtnNext":
				page++;
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				// Moving past the last page, where page equals pageMax, closes the tutorial like
				// Skip. yield break stops before the shared yield.
				if(page == pageMax) {
					if(tempInput){
						Input.enabled = false;
					}
					if(afterCallObject != null){
						afterCallObject.SendMessage(afterCallMethod, SendMessageOptions.DontRequireReceiver);
					}
					if(delite){
						NonDisplay();
					}
					Time.timeScale = tempTimeScale;
					Destroy(this.gameObject);
					yield break;
				} else {
					StartCoroutine(NextPage());
				}
				break;
		case "BtnSkip":
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				StartCoroutine(Skip());
				break;
		default:
				break;
		
		// Draw and Delite toggle whether closing saves prefsName, and show or hide the check mark
		// to match.
		case "Draw":
				delite = true;
				checkObj.SetActive(true);
				break;
		case "Delite":
				delite = false;
				checkObj.SetActive(false);
				break;
		}
		yield return 0;
    }
	
	/// <summary>
	/// ページ送り
	/// </summary>
	private IEnumerator NextPage() {
		// The picture becomes imageName plus the 1-based page number, so page index 1 shows
		// imageName2.
		pict.spriteName = imageName+(page+1);
		texts[page-1].SetActive(false);
		texts[page].SetActive(true);
		pageLabel.text = (page+1).ToString();
		yield return 0;
	}
	
	/// <summary>
	/// スキップ時の一部例外以外の表示
	/// </summary>
	private IEnumerator Skip() {
			if(tempInput){
				Input.enabled = false;
			}
		if(afterCallObject != null){
			afterCallObject.SendMessage(afterCallMethod, SendMessageOptions.DontRequireReceiver);
		}
			if(delite){
				NonDisplay();
			}
			Time.timeScale = tempTimeScale;
			Destroy(this.gameObject);
		yield return 0;
    }
	
	/// <summary>
	/// チェックされているタグの保存
	/// </summary>
	private void NonDisplay() {
		// Stores 1 under prefsName and saves it at once.
		PlayerPrefs.SetInt(prefsName, 1);
		PlayerPrefs.Save();
	}
}
