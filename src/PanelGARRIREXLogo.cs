/*
 * Locks landscape, fades, and loads the "Logo" scene on a tap or after about three seconds.
 */
using UnityEngine;
using System.Collections;

public class PanelGARRIREXLogo : MonoBehaviour
{
	/*---------------------------------------------------------------------------*
	   Awake
	 *---------------------------------------------------------------------------*/
	void Awake()
	{
		Input.enabled = false;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
	
	void Start ()
	{
		//画面をランドスケープに固定
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;

		// BrisanexAlready時の初期化
		PlayerPrefs.SetInt("BrisanexAlready", 0);
		PlayerPrefs.Save();
		
		StartCoroutine(setup());
	}
	
	void Update ()
	{
		///Skip
		if(Input.GetMouseButtonDown(0))
		{
			Debug.Log("Skip GARRIREXLogo");
			Input.enabled = false;
			
			Application.LoadLevel("Logo");
		}
	}
	
	IEnumerator setup()
	{
		yield return StartCoroutine(Fade.Instance.startOut());
		yield return new WaitForSeconds(0.1f);
		Input.enabled = true;
		
		yield return new WaitForSeconds(2.9f);
		
		if(Input.enabled == true)
			Input.enabled = false;
		
		Application.LoadLevel("Logo");
	}
}
