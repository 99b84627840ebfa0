/*
 * Animates the player health bar through its transform's X scale, shrinking at up to 150 units per
 * second toward a target set as a fraction of the starting width.
 */
using UnityEngine;

public class PlayerHPBarController : MonoBehaviour {
	private float width_def;
	private float width_plan;
	private float changevolume_max = 150.0f;

	// Use this for initialization
	void Start () {
		width_def = transform.localScale.x;
		width_plan = width_def;
	}

	void Update () {
		if (transform.localScale.x != width_plan) {
			float diff = transform.localScale.x - width_plan;
			// Only shrinking is rate-limited; growth snaps straight to the target. Example: width
			// 300 and percent 0.5 gives target 150, reached in 30 frames at 1/30 s steps.
			if (diff > changevolume_max * Time.deltaTime) {
				diff = changevolume_max * Time.deltaTime;
			}
			float work = transform.localScale.x - diff;
			if(work < width_plan){
				work = width_plan;
			}
			if(work > 0.0f){
				transform.localScale = new Vector3(work, transform.localScale.y, transform.localScale.z);
			} else {
				transform.localScale = new Vector3(0.01f, transform.localScale.y, transform.localScale.z);
				width_plan = 0.01f;
			}
		}
	}

	public void ChangeHPBarWidth(float percent){
		width_plan = width_def * percent;
	}
}
