/*
 * Drives one combatant's health and on-screen motion, with the side (player or enemy) read from
 * the object's name at start. SetHp builds the health pool. Each EffectDamage call lowers health
 * and runs ShakeCoroutine, which refreshes the matching HP bar and shakes the sprite. At zero
 * health it also starts DethCoroutine, which fades the sprite while ShakeCoroutine sinks it until
 * alpha reaches 0.
 */
using UnityEngine;
using System.Collections;

public class BaseMotionController : MonoBehaviour {

	int enemyflag;
	float posx_def;
	bool shakeflag;
	
	float hpMax;
	float hp;
	
	void Start () {
		if(gameObject.name.Contains("Player")){
			enemyflag = 1;
		}else{
			enemyflag = -1;
		}
		// The player rests at x -700 and the enemy at 700, and multiplying offsets by the sign
		// mirrors the motion per side.
		posx_def = enemyflag * -700;
	}
	
	public void SetHp(float num){
		// Calls add up: SetHp(50) then SetHp(30) gives a maximum of 80 and refills health to 80.
		hpMax = hpMax + num;
		hp = hpMax;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void EffectDamage(float damage){
		hp = hp - damage;
		if(hp<=0){
			hp = 0;
			StartCoroutine("DethCoroutine");
		}
		StartCoroutine ("ShakeCoroutine");
	}

	private IEnumerator ShakeCoroutine(){
		yield return 0;


		ChangeHPBar();
		if(hp > 0){

			// Six swings (i from 5 down to 0) at amplitude i*0.5, each side held 0.05 s, so the
			// last pass leaves x at rest.
			for(float i=5;i>=0;i--){
				gameObject.transform.localPosition =new Vector3(posx_def + i*enemyflag*0.5f,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
				yield return new WaitForSeconds(0.05f);
				gameObject.transform.localPosition =new Vector3(posx_def - i*enemyflag*0.5f,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
				yield return new WaitForSeconds(0.05f);
			}
		}else{
			///deth
			UISprite spritescript;
			if(enemyflag<0){
				// The enemy's sprite is looked up among its children, and the player's on the
				// object itself.
				spritescript = gameObject.GetComponentInChildren<UISprite>();
			}else{
				spritescript = gameObject.GetComponent<UISprite>();
			}
			while(spritescript.color.a>0){
	            gameObject.transform.localPosition =new Vector3(posx_def + enemyflag*1.5f,
	                                                            gameObject.transform.localPosition.y - 0.5f,
	                                                            gameObject.transform.localPosition.z);
	            yield return new WaitForSeconds(0.05f);
	            gameObject.transform.localPosition =new Vector3(posx_def - enemyflag*1.5f,
	                                                            gameObject.transform.localPosition.y - 0.5f,
	                                                            gameObject.transform.localPosition.z);
	            yield return new WaitForSeconds(0.05f);
	        }

		}
	}
	void ChangeHPBar(){

		var barName = "Player_HPGage";
		if(enemyflag<0){
			barName = "Enemy_HPGage";
		}
		try{
			HPBarController hpBarCtrl = GameObject.Find(barName).GetComponent<HPBarController>();
			float width = 0;
			if(hp>0){
				// This is the fraction of the full bar, so 30 of 120 gives 0.25; at zero health it
				// stays 0.
				width = hp / hpMax;
			}
			hpBarCtrl.ChangeHPBarWidth(width);
		}catch{
		}
	}
	
	private IEnumerator DethCoroutine(){
		yield return 0;
		UISprite spritescript;
		if(enemyflag<0){
			spritescript = gameObject.GetComponentInChildren<UISprite>();
		}else{
			spritescript = gameObject.GetComponent<UISprite>();
		}
		// Both coroutines keep running while alpha is above 0; each pass lowers it by 0.01, so
		// from 1 it takes about 100 passes, roughly one second.
		while(spritescript.color.a>0){
			float alpha = spritescript.color.a - 0.01f;
			if(alpha < 0){
				alpha = 0;
			}
			spritescript.color = new Color(spritescript.color.r,spritescript.color.g,spritescript.color.b,alpha);
			yield return new WaitForSeconds(0.01f);
		}
	}
}
