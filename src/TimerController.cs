/*
 * Counts a question down from 11 seconds on a sprite, first showing 9 and then one less than the
 * remaining whole seconds. Once those reach 0, it marks the boss quiz answer wrong on every later
 * frame.
 */
using UnityEngine;

public class TimerController : MonoBehaviour {

	private float questiontime = 11.0f;
	private int lasttime = 10;

	// Use this for initialization
	void Start () {
		UISprite texture = transform.GetComponent<UISprite> ();
		texture.spriteName = "ikkiuchi_count" + 9;
		texture.MakePixelPerfect ();
	}
	
	// Update is called once per frame
	void Update () {
		if (lasttime > 0) {
			questiontime -= Time.deltaTime;	
			// Truncation means 9.7 s gives 9, which shows count 8.
			int t = (int)questiontime;
			if(t != lasttime){
				ChangeSprite(t);
			}
		} else {
			SendTimeUp();
		}
	}
	
	private void ChangeSprite(int num){
		lasttime = num;
		UISprite texture = transform.GetComponent<UISprite> ();
		texture.spriteName = "ikkiuchi_count" + (num-1);
		texture.MakePixelPerfect ();
	}
	
	private void SendTimeUp(){
		QuizController quizControlscript = GameObject.Find ("Panel_QuizGame").GetComponent<QuizController> ();
		quizControlscript.BossQuizMarkAnswer (false);
	}
}
