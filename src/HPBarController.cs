/*
 * Drives a UISlider health bar for one or two bosses, or for the player when the object is named
 * "Player_HPGage". Callers set a target fraction, Update slides the bar down toward it each frame,
 * and reaching zero triggers the end of a round or game through the quiz and endless-mode
 * controllers.
 */
using UnityEngine;

public class HPBarController : MonoBehaviour {
	private float width_max;
	private float width_min;
	private float width_plan;
	private float dropspeed = 150.0f;

	private float hpmax;
	private float hp1;
	private float hp2;

	UISlider gage;

	// Use this for initialization
	void Start () {
		gage = GetComponent<UISlider> ();
		gage.sliderValue = 1.0f;
		width_max = gage.sliderValue;
		width_plan = width_max;
		// The slider runs from 1 down to this floor, so an emptied bar never reaches 0.
		width_min = 0.01f;
	}

	public void SetHP(float bosshp1, float bosshp2){
		hpmax = bosshp1 + bosshp2;
		hp1 = bosshp1;
		hp2 = bosshp2;
	}

	void Update () {
		if (gage.sliderValue != width_plan) {
			float diff = gage.sliderValue - width_plan;
			// Only downward moves are capped at 150 per second; a rise gives a negative diff, so
			// the bar jumps straight to the target.
			if (diff > dropspeed * Time.deltaTime) {
				diff = dropspeed * Time.deltaTime;
			}
			float work = gage.sliderValue - diff;
			if(work < width_plan){
				work = width_plan;
			}
			if(work > width_min){
				gage.sliderValue = work;
			} else {
				gage.sliderValue = width_min;
				width_plan = width_min;
			}
		}
	}

	public void ChangeHPBarWidth(float percent){
		if (percent > 0.0f) {
			// Maps percent into the floor-to-full range. Example: 0.5 gives 0.99 * 0.5 + 0.01 =
			// 0.505.
			width_plan = ((width_max - width_min) * percent) + width_min;
		} else {
			width_plan = width_min;
			GameEnd();
			return;
		}
	}

	public void ChangeBossHPBarWidth(int bossnum, float bosshp){
		if (bossnum == 1) {
			hp1 = bosshp;
		} else {
			hp2 = bosshp;
		}
		float percent = 0.0f;
		if (hp1 + hp2 > 0.0f) {
			// Combines both bosses against the total from SetHP, which must be called first.
			// Example: SetHP(100, 50), boss 1 at 40 gives 90 / 150 = 0.6.
			percent = (hp1 + hp2) / hpmax;
		}
		ChangeHPBarWidth (percent);
	}

	private void GameEnd(){
		QuizController qc = DataTable.Instance.GetQuizScript();
		Debug.Log ("gameObject.name : " + gameObject.name);
		// In endless mode a boss bar starts the next round; otherwise a boss bar means a win and
		// the player bar means a loss, each with its own BGM.
		if ( DataTable.Instance.GetEndressMode() ) {
			if(gameObject.name != "Player_HPGage"){
				this.StartCoroutine(DataTable.Instance.GetEndressScript().nextRound());
			}else{
				this.StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_06_GameOver_Intro, AudioManager.BGMTYPE.BGM_06_GameOver_Loop));
				qc.GameEnd(false);
			}
		} else {
			if(gameObject.name != "Player_HPGage"){
				this.StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_05_GameClear_Intro, AudioManager.BGMTYPE.BGM_05_GameClear_Loop));
				qc.GameEnd(true);
			}else{
				this.StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_06_GameOver_Intro, AudioManager.BGMTYPE.BGM_06_GameOver_Loop));
				qc.GameEnd(false);
			}
		}
	}
}
