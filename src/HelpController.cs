/*
 * Runs a help viewer of pages 0 to 5, each with a picture from pictList and a text child. A flick
 * or an arrow button changes page, plays a sound effect and starts NextPage or PrevPage. Those
 * slide the center panel out while a side panel slides in, then swap sprites and snap the panels
 * back to their start positions. Between moves only panelCenter is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpController : MonoBehaviour
{
	private GameObject panelLeft;
	private GameObject panelCenter;
	private GameObject panelRight;
	private GameObject panelLeft_lArrow;
	private GameObject panelCenter_lArrow;
	private GameObject panelCenter_rArrow;
	private GameObject panelRight_rArrow;
	
	private GameObject text_;
	/// <summary>
	/// The page starts at 0, and the text for page p is text[p+1], so the text children cover keys
	/// 1 to 6.
	/// </summary>
	private int pageMin = 0;
	private int pageMax = 5;
	private int page;
	
	public Dictionary<int, GameObject> text = new Dictionary<int, GameObject>();
	
	[SerializeField] List<string> pictList = new List<string>();
	
	void Start ()
	{
		//オブジェクトの取得
		panelLeft = 	GameObject.Find("mask").transform.Find("Panel00").gameObject;
		panelCenter = 	GameObject.Find("mask").transform.Find("Panel01").gameObject;
		panelRight =	GameObject.Find("mask").transform.Find("Panel02").gameObject;
		// Both left-arrow fields hold helpBtnPrev and both right-arrow fields hold helpBtnNext, so
		// hiding either field hides the same button.
		panelLeft_lArrow = 		transform.Find("helpBtnPrev").gameObject;
		panelCenter_lArrow = 	transform.Find("helpBtnPrev").gameObject;
		panelCenter_rArrow = 	transform.Find("helpBtnNext").gameObject;
		panelRight_rArrow = 	transform.Find("helpBtnNext").gameObject;
		
		//不要なオブジェクトの非表示
		panelCenter_lArrow.SetActive(false);
		panelLeft.SetActive(false);
		panelRight.SetActive(false);
		
		//タッチ処理
		UIButtonMessage uiBtnMsg = transform.Find("GameObject").GetComponent<UIButtonMessage>();

		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject obj = transform.GetChild(i).gameObject;
			
			// Children with "text" in their name are keyed by their last character, so "text3"
			// becomes key 3. A name that does not end in a digit makes int.Parse throw.
			if(obj.name.Contains("text")){
				
				int j = int.Parse(obj.name.Substring(obj.name.Length - 1));
				
				text[j] = obj;
				
				obj.gameObject.SetActive(false);
			}
		}
		
		text_ = text[page+1];
		text_.SetActive(true);
		
		uiBtnMsg.target = gameObject;
		uiBtnMsg.functionName = "StartFlick";
		
		uiBtnMsg = panelCenter_lArrow.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = gameObject;
		uiBtnMsg.functionName = "Button";
		
		uiBtnMsg = panelCenter_rArrow.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = gameObject;
		uiBtnMsg.functionName = "Button";
	}
	
	IEnumerator StartFlick()
	{
		Vector2 inputPoint = Input.mousePosition;
		
		// A release within 0.3 seconds of the press counts as a flick. A longer hold ends the
		// coroutine without paging.
		float timer = 0.3f;
		
		while(timer >= 0.0f)
		{
			timer -= Time.deltaTime;
			
			if(Input.GetMouseButtonUp(0))
			{
				StartCoroutine(EndFlick(inputPoint, Input.mousePosition));
				yield break;
			}
			yield return null;
		}
		yield return 0;
	}
	
	IEnumerator EndFlick(Vector2 input, Vector2 output)
	{
		//左フリック
		if(input.x - 100.0f > output.x && page < pageMax)
		{
			page++;
			
			//SE
			StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
			
			StartCoroutine(NextPage());
		}
		//右フリック
		else if(input.x + 100.0f < output.x && page > pageMin)
		{
			page--;
			
			//SE
			StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

			StartCoroutine(PrevPage());
		}
		else
		{
			Debug.Log("None.");
		}
		
		yield return 0;
	}
	
	//矢印タッチ文字送り
	private IEnumerator Button(GameObject obj)
	{
		switch(obj.name)
		{
			//Next
			case "helpBtnNext":
				// The arrows rely on NextPage and PrevPage hiding them at pageMax and pageMin.
				page++;
				
				//SE
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
				
				StartCoroutine(NextPage());
				break;
			
			//Prev
			case "helpBtnPrev":
				page--;
				
				//SE
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

				StartCoroutine(PrevPage());
				break;
		}
		yield return 0;
	}
	
	private IEnumerator NextPage()
	{
		//Inputの処理をロックする
		Input.enabled = false;
		
		// The page has already been raised, so text[page+1] is the new page's text and text[page]
		// is the old one.
		text[page+1].gameObject.SetActive(true);
		text[page].gameObject.SetActive(false);
		
		panelRight.SetActive(true);
		
		if(page == pageMax)
			panelRight_rArrow.SetActive(false);
		else
			panelRight_rArrow.SetActive(true);
		
		TweenPosition nextTween = panelRight.GetComponent<TweenPosition>();
		TweenPosition cenTween = panelCenter.GetComponent<TweenPosition>();
		
		// The center tween runs from this object's local position to 1000 units left. Reset then
		// Play restarts both tweens.
		cenTween.from = transform.localPosition;
		cenTween.to = transform.localPosition + Vector3.left * 1000.0f;
		cenTween.Reset();
		nextTween.Reset();

		cenTween.Play(true);
		nextTween.Play(true);
		
		// The sprites change only once the center tween is no longer enabled. The panels then jump
		// back already showing the new page.
		while(cenTween.enabled)
			yield return null;
		
		//Sprite変更
		if(page < pageMax)
			panelRight.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page+1];
		panelLeft.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page-1];
		panelCenter.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page];
		
		if(page == pageMax)
			panelCenter_rArrow.SetActive(false);
		
		panelCenter_lArrow.SetActive(true);
		
		// Each panel returns to its tween start position, so the center holds the new page where
		// the old one was.
		panelRight.transform.localPosition = nextTween.from;
		panelCenter.transform.localPosition = cenTween.from;
		
		panelRight.SetActive(false);
		
		Input.enabled = true;
		
		yield return 0;
	}
	
	private IEnumerator PrevPage()
	{
		//Inputの処理をロックする
		Input.enabled = false;
		
		panelLeft.SetActive(true);
		
		if(page == pageMin)
			panelLeft_lArrow.SetActive(false);
		else
			panelLeft_lArrow.SetActive(true);
		
		// The page has already been lowered, so text[page+2] is the page just left and
		// text[page+1] is the new one.
		text[page+2].gameObject.SetActive(false);
		text[page+1].gameObject.SetActive(true);
		
		TweenPosition prevTween = panelLeft.GetComponent<TweenPosition>();
		TweenPosition cenTween = panelCenter.GetComponent<TweenPosition>();
		
		cenTween.from = transform.localPosition;
		cenTween.to = transform.localPosition + Vector3.right * 1000.0f;
		cenTween.Reset();
		prevTween.Reset();

		cenTween.Play(true);
		prevTween.Play(true);
		
		while(cenTween.enabled)
			yield return null;
		
		//Sprite変更
		if(page > pageMin)
			panelLeft.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page-1];
		
		panelRight.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page+1];
		panelCenter.transform.Find("helpWindow").GetComponent<UISprite>().spriteName = pictList[page];
		
		if(page == pageMin)
			panelCenter_lArrow.SetActive(false);
		
		panelCenter_rArrow.SetActive(true);
		
		panelLeft.transform.localPosition = prevTween.from;
		panelCenter.transform.localPosition = cenTween.from;
		
		panelLeft.SetActive(false);

		Input.enabled = true;
		
		yield return 0;
	}
}
