/*
 * Eases the displayed gauge fill toward a target fraction valueplan at 0.5 per second, pausing
 * while the DataTable stop flag is set. Once the fill first catches up to the target from below,
 * the target drains slowly for as long as the object lives. Other components adjust the target
 * through messages and read it as a percentage.
 */
using UnityEngine;

public class SPGageController : MonoBehaviour {

	UISprite spgageslider; 
	
	//スライダーの割合
	private float		valueplan = 0.0f;

	private float addspeed = 0.5f;

	//バー減算速度（暫定）
	private float subtractionspeed = 0.02f;

	private bool		gagelossflag = false;

	GameObject effectcamera;
	// Use this for initialization
	void Awake () {

		GameObject foreground = gameObject.transform.Find("Slider_SPGage").transform.Find("Foreground").gameObject;
		spgageslider = foreground.GetComponent<UISprite>();

		spgageslider.fillAmount = valueplan;
	}
	
	// Update is called once per frame
	void Update () {
		if(DataTable.Instance.GetStop()) {
			return;
		}
		
		if(spgageslider.fillAmount != valueplan) {
			float result = addspeed * Time.deltaTime;
			if(spgageslider.fillAmount < valueplan) {
				//result分ゲージを増やす
				if(spgageslider.fillAmount + result < valueplan) {
					spgageslider.fillAmount += result;
				}
				else {
					//精度誤差修正
					spgageslider.fillAmount = valueplan;
					// Nothing in this class clears this flag once it is set.
					gagelossflag = true;
				}
			}
			else if(spgageslider.fillAmount - result > valueplan) {
				//result分ゲージを減らす
				spgageslider.fillAmount -= result;
			}
			else
			{
				//精度誤差修正
				spgageslider.fillAmount = valueplan;
			}
		}

		if(gagelossflag) {
			float loss = subtractionspeed * Time.deltaTime;
			if(valueplan <= loss) {
				valueplan = 0.0f;
			}
			else {
				valueplan -= 0.02f * Time.deltaTime;
			}
		}
	}

	//ゲージ加算
	void ChangeSPGage(float percent) {
		// The input is a percentage: 25 adds 0.25, and the result is capped at 1.
		valueplan += percent * 0.01f;
		if(valueplan > 1.0f)
			valueplan = 1.0f;
		if(valueplan >= 1.0f)
		{
			valueplan = 1.0f;
		}
		
	}
	

	void LossGageSPMode(float percent) {
		// The input is already a fraction, so it is subtracted directly. The fill is snapped to
		// match without easing, and the value can go below zero.
		valueplan -= percent;
		spgageslider.fillAmount = valueplan;
	}

	public float getGageplanvalue() {
		return valueplan*100;
	}


}
