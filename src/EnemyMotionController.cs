/*
 * Controls one enemy's animation state, rigidbody and stats: SetData loads its HP, attack and
 * animation library, and each StartMotion method plays a tk2d clip and sets gravity and velocity
 * to match. Attack and damage clips end in MotionCompleteDelegate, which returns to idle or, if a
 * stop arrived meanwhile, to the stop pose. Damage arrives through EnemyEffectDamage,
 * EffectKnockBack or EffectDamage2, all passing into Damagefunc, which also drives the boss HP
 * bar. An enemy at zero HP is deactivated, and in endless mode each deactivation path adds one to
 * EndressMode.enemyDownNum.
 */
using UnityEngine;
using System.Collections;

public class EnemyMotionController : MonoBehaviour {
	
	enum MOTION{walk, attack, idle, damage, sp, stop};
	
	//SpriteAnime
	private tk2dAnimatedSprite anim;
	
	/// <summary>
	/// キャラクター座標コントローラー
	/// </summary>
	private EnemyPositionController posController;
	
	/// <summary>
	/// キャラクター番号
	/// </summary>
	private int charanum;
	
	/// <summary>
	/// HP 
	/// </summary>
	private float hp;
	private float hpmax;
	private float atk;
	private int posnum;
	private float damage;
	
	/// <summary>
	/// 現在のキャラクターの状態
	/// </summary>
	[SerializeField]
	private MOTION state = MOTION.walk;
	private bool attackflag = false;
	private bool stopflag = false;
	private bool spflag = false;

	public void SetData(int num, string name,float hpvalue, float atkvalue, bool boss = false)
	{
		charanum = num;
		hpmax = hpvalue;
		hp = hpmax;
		atk = atkvalue;

		//アニメーション
		string path = null;

		//敵の種類の決定
		if (boss) {
			path = "Boss";
		} else {
			path = "Enemy";
		}

		//アニメーション用読み込み
		anim = GetComponent<tk2dAnimatedSprite>();
		// With boss true and name "A" the library loaded is
		// Prefabs/SpriteAnime/SpriteAnimation_BossA.
		anim.Library = (tk2dSpriteAnimation)Resources.Load("Prefabs/SpriteAnime/SpriteAnimation_" + path +name,typeof(tk2dSpriteAnimation));

		posController = GetComponent<EnemyPositionController>();
		StartMotionIdle();
	}

	void Update()
	{
		// A defeated enemy is removed only once gravity is off, which walk, attack and idle set,
		// so it stays visible while a damage or stop state keeps gravity on.
		if (hp <= 0 && !rigidbody.useGravity) {

			gameObject.SetActive (false);
				if (DataTable.Instance.GetEndressMode ()) {
					DataTable.Instance.GetEndressScript ().enemyDownNum++;
				} 
		}
	}
	
	
	//歩き状態～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	public void StartMotionWalk()
	{
		if (posController.GetBootSpeed () == 0.0f) { //ブートデリートの時だけ動かさない
			anim.Play("stop");
			return;
		}

		state = MOTION.walk;
		anim.Play("walk");
		// Clearing the delegate keeps a finished walk clip from calling MotionCompleteDelegate.
		anim.animationCompleteDelegate = null;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		attackflag = false;
	}
	
	//攻撃モーション～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	public void StartMotionAttack()
	{
		state = MOTION.attack;
		anim.Play("attack");
		// The delegate sends the enemy back to idle, or to stop, once the attack clip ends;
		// attackflag stays true until then.
		anim.animationCompleteDelegate = MotionCompleteDelegate;
		attackflag = true;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}
	
	//ダメージモーション～～～～～～～～～～～～～～～～～～～～～～～～～～
	public void StartMotionDamage()
	{
		state = MOTION.damage;
		anim.Play("damage");
		anim.animationCompleteDelegate = MotionCompleteDelegate;
		rigidbody.useGravity = true;
		attackflag = false;
	}
	
	public IEnumerator StartMotionDamageSP()
	{
		spflag = true;
		rigidbody.useGravity = true;
		attackflag = false;
		
		// Runs every frame until EndMotionDamageSP clears spflag, replaying the damage clip
		// whenever another call has changed the state in between.
		while(spflag){
			if(state != MOTION.damage){
				state = MOTION.damage;
				anim.Play("damage");
			}
			yield return null;
		}
		yield return 0;
	}
	
	public void EndMotionDamageSP()
	{
		spflag = false;
	}
	
	//待機モーション～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	public void StartMotionIdle()
	{
		// Entering idle with no HP deactivates the enemy instead, counting a kill in endless mode.
		if(hp <= 0){
			gameObject.SetActive(false);
				if (DataTable.Instance.GetEndressMode ()) {
					DataTable.Instance.GetEndressScript ().enemyDownNum++;
				} 
			return;
		}
		stopflag = false;
		
		state = MOTION.idle;
		
		//危険だが吹き飛ばし時の回転を戻す？
		if(gameObject.transform.localRotation.z != 0)
			gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		anim.Play("wait");
		anim.animationCompleteDelegate = null;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}
	
	//止めるモーションを呼ぶ～～～～～～～～～～～～～～～～～～～～～～～
	public void StopMotion()
	{
		stopflag = true;
		attackflag = false;
		
		// A running damage or attack clip is not interrupted; stopflag makes
		// MotionCompleteDelegate apply the stop when that clip ends.
		if(hp > 0 && state != MOTION.damage && state != MOTION.attack && state != MOTION.sp){
			state = MOTION.stop;
			anim.Play("stop");
			anim.animationCompleteDelegate = null;
		}
		
		rigidbody.useGravity = true;
		rigidbody.velocity = Vector3.zero;
	}
	
	public void RecoveryStopMotion()
	{
		stopflag = false;
		
		if(state == MOTION.stop){
			StartMotionIdle();
		}
		
		// A stopped enemy that lost all its HP meanwhile is removed through the DestoroyObj
		// coroutine.
		if(hp <= 0){
			StartCoroutine("DestoroyObj");
		}
	}
	
	private IEnumerator DestoroyObj(){
		
		gameObject.SetActive (false);
		
			if (DataTable.Instance.GetEndressMode ()) {
				DataTable.Instance.GetEndressScript ().enemyDownNum++;
			} 
		
		yield return null;
	}
	
	//モーション終了した時の処理
	void MotionCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		attackflag = false;
		
		//攻撃モーション直後に止めるが来たら止める
		if(stopflag){
			// state is set to idle first because StopMotion skips the stop clip while state is
			// still attack or damage.
			state = MOTION.idle;
			StopMotion();
		}
		else{
			StartMotionIdle();
		}
	}
	
	//ダメージ処理開始
	public void EnemyEffectDamage(float damagevalue)
	{
		if (damagevalue <= 0) {
			return;
		}
		
		damage = damagevalue;
		
		float rnd = 2.0f;
		// Each velocity component is drawn between 1 and 2, pushing the enemy in a random
		// direction within that range.
		float val = Random.Range(rnd*0.5f, rnd);
		float val2 = Random.Range(rnd*0.5f, rnd);
		float val3 = Random.Range(rnd*0.5f, rnd);
		
		rigidbody.velocity = new Vector3(val, val2, val3);
		Damagefunc ();
		
	}
	
	/// <summary>
	/// ダメージ処理
	/// </summary>
	private void Damagefunc(){
		
		//アニメーション開始
		StartMotionDamage();
		
		//HPから減らす
		hp -= damage;
		
		//0以下にはならない
		if (hp < 0)
		{
			hp = 0;
		}
		
		//ここから(BOSS限定)
		
		if (gameObject.tag == "GameEnemyBoss") {
			
			GameObject hpob = GameObject.Find ("Enemy_HPGage");
			HPBarController parentsprite = hpob.transform.GetComponent<HPBarController> ();
			
			//オブジェクト名からBOSSNo取得
			int bossnum = int.Parse (gameObject.name.Substring (13, 1));
			// bossnum comes from the single character at index 13 of the object name, so the name
			// needs at least 14 characters with a digit there; a fourteenth character of 2 updates
			// boss bar 2.
			parentsprite.ChangeBossHPBarWidth (bossnum, hp);
			
			if (bossnum == 1 && hp <= 0) {
				GameObject.Find("Panel_Character").SendMessage ("ChangeBoss");
			}
			
			
		}
	}
	
	private void StartKnockBack()
	{
		rigidbody.velocity = new Vector3(4.0f, 4.0f, 0.0f);
	}
	
	//ダメージ処理開始
	public void EffectKnockBack()
	{		
		float rnd = 4f;
		float val = Random.Range(rnd*0.5f, rnd);
		float val2 = Random.Range(rnd*0.5f, rnd);
		
		rigidbody.velocity = new Vector3(val, val2, 0.0f);
		
		// Zero damage lets Damagefunc play the damage clip and refresh a boss bar without lowering
		// HP; the x and y velocities above are each between 2 and 4.
		damage = 0f;
		//アニメーション開始
		Damagefunc ();
		
	}
	
	//ダメージ処理開始
	public void EffectDamage2(float damagevalue)
	{
		if (damagevalue <= 0) {
			return;
		}
		
		damage = damagevalue;
		//アニメーション開始
		Damagefunc ();
	}
	
	//取得用の関数～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	public bool CheckMotiontoAttack()
	{
		if (state == MOTION.attack || attackflag == true)
		{
			return true;
		}
		return false;
	}
	
	public bool CheckMotionWalk()
	{
		if (state == MOTION.walk)
		{
			return true;
		}
		return false;
	}
	
	public bool CheckMotionIdle()
	{
		if (state == MOTION.idle)
		{
			return true;
		}
		return false;
	}
	
	public bool CheckAlive()
	{
		if (hp > 0)
		{
			return true;
		}
		return false;
	}
	
	public float GetAtk()
	{
		return atk;
	}
	
	public float GetHPMax()
	{
		return hpmax;
	}
	
	public float GetHP()
	{
		return hp;
	}
	
	public int GetPosNum()
	{
		return posnum;
	}
	
	public void SetPosNum(int num)
	{
		posnum = num;
	}
	
	public int GetCharanum()
	{
		return charanum;
	}

	/// <summary>
	/// 死亡時のアニメーション
	/// </summary>
	/// <returns>The deth coroutine.</returns>
	private IEnumerator DethCoroutine() {
		yield return 0; 
		tk2dAnimatedSprite spritescript = gameObject.GetComponent<tk2dAnimatedSprite>();
		// Lowers alpha by 0.01 every 0.01 seconds until it is at most 0.01, about a hundred steps
		// from full opacity.
		while(spritescript.color.a > 0.01) {
			float alpha = (float)-0.01 + spritescript.color.a;
			if(alpha < 0){
				alpha = 0;
			}
			spritescript.color = new Color(spritescript.color.r, spritescript.color.g, spritescript.color.b, alpha);
			yield return new WaitForSeconds(0.01f);
		}
	}	
}
