/*
 * Resolves the exchanges of hits between player and enemy units along the x axis, along with the
 * boss quiz hit, the SP attack and two skill damages. Attack sums are built per distance band in
 * damages (enemy side) and e_damages (player side) and scaled by skillbootdamage. Delayed
 * coroutines then read those sums, look up their targets by tag or name, and send them damage.
 * SetUp must finish before any attack, since it fills posscript, camScript and the pooled effect
 * objects that the hits use. Full freezes set Time.timeScale to 0 and StartGionEffect restores it,
 * while HitStop only slows time and waits out any freeze first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackController : MonoBehaviour
{
	/// <summary>
	/// Supplies the front player and front enemy x positions that every band is measured from.
	/// </summary>
	private CharaController posscript;
	private CameraController camScript;

	// 通常攻撃・確定攻撃演出用
	private GameObject nEffects2;
	/// <summary>
	/// Pool of three hit sprites. NormalEffect shows one only if one is inactive, so at most three
	/// play at once.
	/// </summary>
	private List<GameObject> nEffects = new List<GameObject>();

	// ボスクイズ攻撃用
	private List<GameObject> QuizUI = new List<GameObject>();
	/// <summary>
	/// Large sprite shown during full freezes by StartGionEffect; it is parented to the player
	/// character like the other effects.
	/// </summary>
	private GameObject gionEffect;

	// プレイヤーキャラクター
	private GameObject chara;

	/// <summary>
	/// Enemy-to-player damage per band. Index 0 goes to targets nearest the front enemy and each
	/// higher index reaches 80 units farther; normal attacks fill only indices 0 to 2.
	/// </summary>
	private float[] damages = new float[5];

	/// <summary>
	/// Player-to-enemy damage per band; normal attacks use indices 0 to 2 and the SP attack uses
	/// all five.
	/// </summary>
	private float[] e_damages = new float[5];

	/// <summary>
	/// Multiplier applied to both sides' band sums and to the two skill damages; it stays at 1
	/// until SetSkillBootDamage changes it.
	/// </summary>
	private float skillbootdamage = 1.0f;

	/// <summary>
	/// Scaled seconds counted only while the game is not stopped. Update wraps it to 0 past 10, and
	/// StartSkill9Damage resets it and waits for 5.
	/// </summary>
	private float skillTimer = 0f;

	/// <summary>
	/// Set true by SetUp and false the first time a player unit takes a normal hit; nothing in this
	/// class sets it back to true.
	/// </summary>
	public bool noDamage = false;

	/// <summary>
	/// Keeps EffectLoop spawning hit sprites; StartSPAttack(int) clears it once the SP show ends.
	/// </summary>
	private bool effectLoop = false;

	/// <summary>
	/// Call and finish before any attack. Loads the three effect prefabs, parents them to the
	/// player character and hides them, then starts _Time, whose deltaTime StartGionEffect counts.
	/// </summary>
	public IEnumerator SetUp()
	{
		posscript = DataTable.Instance.GetCharaScript();
		camScript = DataTable.Instance.GetQuizScript().gameObject.GetComponent<CameraController> ();
		chara = posscript.gameObject;

		var loadobj = Resources.Load ("Prefabs/Game/Sprite_Effect");

		for (int i = 0; i < 3; i++) {
			nEffects.Add (Instantiate (loadobj) as GameObject);
			nEffects [i].transform.parent = chara.transform;
			nEffects [i].SetActive (false);
		}
		loadobj = null;

		loadobj = Resources.Load ("Prefabs/Game/Sprite_Effect2");
		nEffects2 = Instantiate (loadobj) as GameObject;
		nEffects2.transform.parent = chara.transform;
		nEffects2.transform.localScale = Vector3.one;
		nEffects2.transform.localPosition = Vector3.zero;
		nEffects2.transform.SetLocalPositionZ (-8);
		nEffects2.SetActive (false);
		loadobj = null;

		loadobj = Resources.Load ("Prefabs/Game/Sprite_Gion");
		gionEffect = Instantiate (loadobj) as GameObject;
		gionEffect.transform.parent = chara.transform;
		gionEffect.transform.localScale = Vector3.one;
		gionEffect.SetActive (false);
		loadobj = null;

		noDamage = true;

		_Time.StartDeltaTime ();

		yield return 0;
	}

	void Update()
	{
		// Runs before the stop check, so _Time keeps being updated even while the game is stopped.
		_Time.UpdateDeltaTime ();

		if (DataTable.Instance.GetStop ())
			return;

		// Time.deltaTime is scaled, so this timer stands still while Time.timeScale is 0 and runs
		// at a tenth of real speed during HitStop.
		skillTimer += Time.deltaTime;

		if (skillTimer > 10f) {
			skillTimer = 0;
		}
	}

	/// <summary>
	/// Changes the multiplier for later attacks only; band sums already built keep the old value.
	/// </summary>
	void SetSkillBootDamage(float bootvalue)
	{
		this.skillbootdamage = bootvalue;
	}

	/// <summary>
	/// Clears both band arrays, indices 3 and 4 included, so each attack starts from zero. This
	/// relies on damages and e_damages having the same length.
	/// </summary>
	void initdamages(){

		for (int i = 0; i < damages.Length; i++) {
			damages [i] = 0f;
			e_damages [i] = 0f;
		}
	}

	/// <summary>
	/// Acts only when the front enemy is within 390 units ahead of the front player. Each alive
	/// player adds its attack to bands by how far it stands behind the front player: within 8 units
	/// to bands 0 to 2, within 88 to bands 0 and 1, within 168 to band 0 only. Example: with the
	/// front at 100, a player with attack 10 standing at 50 is 50 behind. It fails the -8 test and
	/// passes the -88 test, giving e_damages 10, 10, 0, 0, 0 before scaling.
	/// </summary>
	public void PlayerAttack()
	{
		initdamages ();

		float frontplayerposx = posscript.GetPosX_FrontPlayer ();

		if (posscript.GetPosX_FrontPlayer() + 390 > posscript.GetPosX_FrontEnemy ()) {

			List<GameObject> playerobjs = new List<GameObject> ();

			playerobjs.AddRange (GameObject.FindGameObjectsWithTag ("GamePlayer"));

			for (int i = 0; i < playerobjs.Count; i++) {

				PlayerMotionController script = playerobjs[i].GetComponent<PlayerMotionController>();

				if (script.CheckAlive ()) {

					if( playerobjs[i].transform.localPosition.x > frontplayerposx -8){
						e_damages [0] += script.GetAtk ();
						e_damages [1] += script.GetAtk ();
						e_damages [2] += script.GetAtk ();
						script.StartMotionAttack ();
					}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -88){
						e_damages [0] += script.GetAtk ();
						e_damages [1] += script.GetAtk ();
						script.StartMotionAttack ();
					}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -168){
						e_damages [0] += script.GetAtk ();
						script.StartMotionAttack ();
					}
				}
			}

			// Scales all five entries, though normal attacks only filled the first three.
			for (int i = 0; i < e_damages.Length; i++) {
				e_damages [i] = e_damages [i] * skillbootdamage;
			}

			// The hit is scheduled whenever any player object exists, even if no alive player
			// added damage; in that case the bands hold zero.
			if( playerobjs.Count > 0 ){
				StartCoroutine ("DamageEnemyNomalAttack");
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
			}
		}
	}

	/// <summary>
	/// Applies the player hit 0.8 seconds after PlayerAttack, using the positions at that moment.
	/// Enemies are matched to bands by their distance ahead of the front player: under 230 take
	/// band 0, under 310 band 1, under 390 band 2, and farther ones take nothing. Example: with the
	/// front player at 100, an enemy at 350 is past 330 but under 410, so it takes band 1, the sum
	/// from players within 88 of the front.
	/// </summary>
	IEnumerator DamageEnemyNomalAttack()
	{
		// The bands are kept as they were at the attack, so an attack started during the wait does
		// not change this hit.
		float[] e_damages = (float[])this.e_damages.Clone ();

		// WaitForSeconds uses scaled time, so a HitStop or a freeze stretches this delay.
		yield return new WaitForSeconds (0.8f);

		// Re-read after the wait, so the bands follow where the front player stands when the hit
		// lands.
		float frontplayerposx = posscript.GetPosX_FrontPlayer ();

		List<GameObject> enemyobjs = new List<GameObject> ();

		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy2"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));

		for (int i = 0; i < enemyobjs.Count; i++) {
			
			if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 230){
				enemyobjs[i].SendMessage ("EnemyEffectDamage", e_damages[0], SendMessageOptions.DontRequireReceiver);
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 310){
				enemyobjs[i].SendMessage ("EnemyEffectDamage", e_damages[1], SendMessageOptions.DontRequireReceiver);
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 390){
				enemyobjs[i].SendMessage ("EnemyEffectDamage", e_damages[2], SendMessageOptions.DontRequireReceiver);
			}
		}

		// The hit sprite goes to the first enemy in tag order, whichever band that enemy fell in.
		if (enemyobjs.Count > 0 && enemyobjs [0] != null) {
			StartCoroutine (NormalEffect (enemyobjs [0].transform.localPosition));
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
		}

		// The enemy base is found by name and banded like the units; its hit flag only drives its
		// own effect and sound.
		GameObject baseobj = GameObject.Find ("EnemyBase");

		bool hit = false;

		if (baseobj != null) {

			if( baseobj.transform.localPosition.x < frontplayerposx + 230){
				baseobj.SendMessage ("EffectDamage", e_damages[0], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 310){
				baseobj.SendMessage ("EffectDamage", e_damages[1], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 390){
				baseobj.SendMessage ("EffectDamage", e_damages[2], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}

		}

		if (hit) {
			StartCoroutine (NormalEffect (baseobj.transform.localPosition));
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
		}
	}

	/// <summary>
	/// Mirror of PlayerAttack for the enemy side, run as a coroutine. Enemies add their attack by
	/// how far past the front enemy they stand: within 8 units to bands 0 to 2, within 88 to bands
	/// 0 and 1, within 168 to band 0. hit is set only when some enemy added damage.
	/// </summary>
	public IEnumerator EnemyAttack()
	{
		initdamages ();

		float frontposx = posscript.GetPosX_FrontEnemy ();
		bool hit = false;

		// Same 390-unit reach test as PlayerAttack, so neither side attacks unless the two fronts
		// are that close.
		if (posscript.GetPosX_FrontPlayer()+ 390 > posscript.GetPosX_FrontEnemy ()) {

			List<GameObject> enemyobjs = new List<GameObject> ();

			enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy"));
			enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy2"));
			enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));

			for (int i = 0; i < enemyobjs.Count; i++) {

				if( enemyobjs[i].transform.localPosition.x < frontposx +8){
					var script = enemyobjs[i].GetComponent<EnemyMotionController>();
					damages [0] += script.GetAtk ();
					damages [1] += script.GetAtk ();
					damages [2] += script.GetAtk ();
					script.StartMotionAttack ();
					hit = true;
				}else if( enemyobjs[i].transform.localPosition.x < frontposx +88){
					var script = enemyobjs[i].GetComponent<EnemyMotionController>();
					damages [0] += script.GetAtk ();
					damages [1] += script.GetAtk ();
					script.StartMotionAttack ();
					hit = true;
				}else if( enemyobjs[i].transform.localPosition.x < frontposx +168){
					var script = enemyobjs[i].GetComponent<EnemyMotionController>();
					damages [0] += script.GetAtk ();
					script.StartMotionAttack ();
					hit = true;
				}
			}

			for (int i = 0; i < damages.Length; i++) {
				damages [i] = damages [i] * skillbootdamage;
			}

			if (hit) {
				StartCoroutine ("DamagePlayerNomalAttack");
				StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Lands the enemy hit 0.8 seconds later on player units and the player base. Each target is
	/// banded by how far the front enemy lies ahead of it: under 230 takes band 0, under 310 band
	/// 1, under 390 band 2. Example: with the front enemy at 500, a player at 250 gives 480, which
	/// is not over 500, but 560 is, so that player takes band 1.
	/// </summary>
	IEnumerator DamagePlayerNomalAttack()
	{
		// Kept as they were at the attack, as in DamageEnemyNomalAttack.
		float[] damages = (float[])this.damages.Clone ();

		yield return new WaitForSeconds (0.8f);

		float frontposx = posscript.GetPosX_FrontEnemy ();

		List<GameObject> playerobjs = new List<GameObject> ();

		playerobjs.AddRange(GameObject.FindGameObjectsWithTag ("GamePlayer"));

		bool hit = false;

		for (int i = 0; i < playerobjs.Count; i++) {

			if( playerobjs[i].transform.localPosition.x + 230 > frontposx){
				playerobjs[i].SendMessage ("EffectDamage", damages[0], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}else if( playerobjs[i].transform.localPosition.x + 310 > frontposx){
				playerobjs[i].SendMessage ("EffectDamage", damages[1], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}else if( playerobjs[i].transform.localPosition.x + 390 > frontposx){
				playerobjs[i].SendMessage ("EffectDamage", damages[2], SendMessageOptions.DontRequireReceiver);
				hit = true;
			}
		}

		if (hit) {
			noDamage = false;
			// The sprite is placed 250 units in front of the front enemy, at the height and depth
			// of the first player in tag order.
			Vector3 pos = new Vector3 (frontposx, playerobjs [0].transform.localPosition.y, playerobjs [0].transform.localPosition.z) - Vector3.right * 250;
			StartCoroutine (NormalEffect (pos));
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
		}

		// The player base is judged separately, so it can take damage even when no unit was in
		// range.
		GameObject baseobj = GameObject.Find ("PlayerBase");
		bool hitBase = false;

		if (baseobj != null) {
			if( baseobj.transform.localPosition.x + 230 > frontposx){
				baseobj.SendMessage ("EffectDamage", damages[0], SendMessageOptions.DontRequireReceiver);
				hitBase = true;
			}else if( baseobj.transform.localPosition.x + 310 > frontposx){
				baseobj.SendMessage ("EffectDamage", damages[1], SendMessageOptions.DontRequireReceiver);
				hitBase = true;
			}else if( baseobj.transform.localPosition.x + 390 > frontposx){
				baseobj.SendMessage ("EffectDamage", damages[2], SendMessageOptions.DontRequireReceiver);
				hitBase = true;
			}
		}

		if (hitBase) {
			StartCoroutine (NormalEffect (baseobj.transform.localPosition));
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
		}
	}

	/// <summary>
	/// Resolves a boss quiz answer against the boss with the smallest x; at least one object tagged
	/// GameEnemyBoss must exist. A right answer plays the special exchange and freezes time for
	/// StartGionEffect, then deals twice the front player's attack to the boss. A wrong answer lets
	/// the boss attack and deals twice its attack to the front player 0.8 seconds later.
	/// </summary>
	IEnumerator BossQuizAttack(bool ans)
	{
		float damagewaittime = 0.8f;
		GameObject frontplayerobj = posscript.GetPlayerObjSelectPos (0);
		var bossquiz_playerscript = frontplayerobj.transform.GetComponent<PlayerMotionController> ();
		GameObject[] bossobjs = GameObject.FindGameObjectsWithTag ("GameEnemyBoss");
		int bossposnum = 0;

		if (bossobjs.Length > 1) {
			for (int i = 1; i < bossobjs.Length; i++) {

				if (bossobjs [bossposnum].transform.localPosition.x > bossobjs [i].transform.localPosition.x) {
					bossposnum = i;
				}
			}
		}

		var bossquiz_enemyscript = bossobjs [bossposnum].transform.GetComponent<EnemyMotionController> ();
		if (ans) {
			float damage = bossquiz_playerscript.GetAtk () * 2.0f;

			StartCoroutine(bossquiz_enemyscript.StartMotionDamageSP());
			bossquiz_playerscript.StartMotionSP ();

			yield return new WaitForSeconds(2f);

			bossquiz_enemyscript.EffectKnockBack ();

			yield return new WaitForSeconds (0.1f);

			// Full freeze. StartGionEffect restores Time.timeScale to 1 when its sprite is done; a
			// WaitForSeconds could not resume before that.
			Time.timeScale = 0f;

			// Waiting on the nested coroutine keeps the damage below from landing until the freeze
			// ends.
			yield return StartCoroutine (StartGionEffect ());

			bossquiz_enemyscript.EffectDamage2(damage);
			bossquiz_enemyscript.EndMotionDamageSP ();
		} else {
			float damage = bossquiz_enemyscript.GetAtk () * 2.0f;
			bossquiz_enemyscript.StartMotionAttack ();

			yield return new WaitForSeconds (damagewaittime);
			bossquiz_playerscript.EffectDamage (damage);
		}

		yield return new WaitForSeconds(damagewaittime);

		// Sent to this GameObject, so every component on it with that method runs.
		SendMessage ("RecoveryStopMotionAllCharacter", SendMessageOptions.DontRequireReceiver);
		StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
	}

	/// <summary>
	/// Runs the SP attack as a five-band strike. bootdamege grows by 0.1 per count, so a count of 3
	/// gives about 1.3, and it scales only the final damage. Players fill bands by distance behind
	/// the front player in steps of 80 starting at 8, so the front player feeds all five bands and
	/// one standing 100 behind feeds bands 0 to 2. Example: one front player with attack 10,
	/// skillbootdamage 1 and a count of 2 deals 12 to each enemy within 550 units. At least one
	/// GamePlayer object must exist for the effect position.
	/// </summary>
	IEnumerator StartSPAttack(int spbootatkcount)
	{
		Debug.Log ("Start SP Attack:spbootatkcount:" + spbootatkcount);
		initdamages();

		float bootdamege = 1.0f;

		if ( spbootatkcount > 0 ){
			for (int i = 1; i <= spbootatkcount; i++) {
				bootdamege += 0.1f;
			}
		}

		float frontplayerposx = posscript.GetPosX_FrontPlayer ();

		List<GameObject> playerobjs = new List<GameObject> ();

		playerobjs.AddRange (GameObject.FindGameObjectsWithTag ("GamePlayer"));

		for (int i = 0; i < playerobjs.Count; i++) {

			var script =  playerobjs[i].GetComponent<PlayerMotionController>();

			if (script.CheckAlive ()) {

				if( playerobjs[i].transform.localPosition.x > frontplayerposx -8){
					e_damages [0] += script.GetAtk ();
					e_damages [1] += script.GetAtk ();
					e_damages [2] += script.GetAtk ();
					e_damages [3] += script.GetAtk ();
					e_damages [4] += script.GetAtk ();
				}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -88){
					e_damages [0] += script.GetAtk ();
					e_damages [1] += script.GetAtk ();
					e_damages [2] += script.GetAtk ();
					e_damages [3] += script.GetAtk ();
				}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -168){
					e_damages [0] += script.GetAtk ();
					e_damages [1] += script.GetAtk ();
					e_damages [2] += script.GetAtk ();
				}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -248){
					e_damages [0] += script.GetAtk ();
					e_damages [1] += script.GetAtk ();
				}else if( playerobjs[i].transform.localPosition.x > frontplayerposx -328){
					e_damages [0] += script.GetAtk ();
				}

			}
		}

		for (int i = 0; i < e_damages.Length; i++) {
			e_damages [i] = e_damages [i] * skillbootdamage;
		}


		List<GameObject> enemyobjs = new List<GameObject> ();

		enemyobjs.AddRange(GameObject.FindGameObjectsWithTag ("GameEnemy"));
		enemyobjs.AddRange(GameObject.FindGameObjectsWithTag ("GameEnemy2"));
		enemyobjs.AddRange(GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));
		GameObject baseobj = GameObject.Find ("EnemyBase");

		Vector3 pos = new Vector3 (frontplayerposx, playerobjs [0].transform.localPosition.y, playerobjs [0].transform.localPosition.z);
		StartCoroutine (StartSPAttack (pos));

		// Sets the game-wide stop, which also halts skillTimer in Update, for the 2-second show;
		// it is cleared after the wait.
		DataTable.Instance.SetStop (true);

		for (int i = 0; i < playerobjs.Count; i++) {
			playerobjs [i].SendMessage ("StartMotionSP", SendMessageOptions.DontRequireReceiver);
		}

		// Only enemies whose band holds damage play the SP damage motion.
		for (int i = 0; i < enemyobjs.Count; i++) {

			if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 230){
				if (e_damages [0] > 0f) {
					enemyobjs [i].SendMessage ("StartMotionDamageSP");
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 310){
				if (e_damages [1] > 0f) {
					enemyobjs[i].SendMessage ("StartMotionDamageSP");
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 390){
				if (e_damages [2] > 0f) {
					enemyobjs[i].SendMessage ("StartMotionDamageSP");
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 470){
				if (e_damages [3] > 0f) {
					enemyobjs[i].SendMessage ("StartMotionDamageSP");
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 550){
				if (e_damages [4] > 0f) {
					enemyobjs[i].SendMessage ("StartMotionDamageSP");
				}
			}
		}

		if (baseobj != null) {

			if( baseobj.transform.localPosition.x < frontplayerposx + 230){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (0f);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 310){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (0f);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 390){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (0f);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 470){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (0f);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 550){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (0f);
				}
			}

		}

		// Scaled-time wait while the SP sprite and EffectLoop play.
		yield return new WaitForSeconds (2f);

		// Every enemy is told to end the SP damage motion, including enemies that never started
		// it.
		for (int i = 0; i < enemyobjs.Count; i++) {
			enemyobjs [i].SendMessage ("EndMotionDamageSP");
		}

		nEffects2.SetActive (false);
		DataTable.Instance.SetStop (false);

		// EffectLoop sees this at its next 0.1-second check and stops.
		effectLoop = false;

		for (int i = 0; i < enemyobjs.Count; i++) {
			var script = enemyobjs [i].transform.GetComponent<EnemyMotionController> ();
			// Only an enemy in a band that deals damage is knocked back: below 230 units band 0,
			// then one band each 80 units.
			float distance = enemyobjs [i].transform.localPosition.x - frontplayerposx;
			// Example: a distance of 300 gives (300 - 150) / 80 = 1.875, cast to band 1; a
			// distance of 390 gives band 3; 550 or more gives 5 or higher, which is past the array
			// and gets no knockback.
			int band = distance < 230 ? 0 : (int)((distance - 150) / 80);
			if (band < e_damages.Length && e_damages [band] > 0f) {
				script.EffectKnockBack ();
			}
		}

		yield return new WaitForSeconds (0.1f);

		// Full freeze for StartGionEffect, which restores the time scale when it finishes.
		Time.timeScale = 0f;

		yield return StartCoroutine (StartGionEffect ());

		// Final damage is each enemy's band sum times bootdamege. Positions are read again here,
		// after the knockback.
		for (int i = 0; i < enemyobjs.Count; i++) {
			if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 230){
				if (e_damages [0] > 0f) {
					enemyobjs [i].transform.GetComponent<EnemyMotionController> ().EffectDamage2 (e_damages [0] * bootdamege);
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 310){
				if (e_damages [1] > 0f) {
					enemyobjs[i].transform.GetComponent<EnemyMotionController> ().EffectDamage2 (e_damages [1] * bootdamege);
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 390){
				if (e_damages [2] > 0f) {
					enemyobjs[i].transform.GetComponent<EnemyMotionController> ().EffectDamage2 (e_damages [2] * bootdamege);
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 470){
				if (e_damages [3] > 0f) {
					enemyobjs[i].transform.GetComponent<EnemyMotionController> ().EffectDamage2 (e_damages [3] * bootdamege);
				}
			}else if( enemyobjs[i].transform.localPosition.x < frontplayerposx + 550){
				if (e_damages [4] > 0f) {
					enemyobjs[i].transform.GetComponent<EnemyMotionController> ().EffectDamage2 (e_damages [4] * bootdamege);
				}
			}
		}

		if (baseobj != null) {

			if( baseobj.transform.localPosition.x < frontplayerposx + 230){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (e_damages [0] * bootdamege);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 310){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (e_damages [1] * bootdamege);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 390){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (e_damages [2] * bootdamege);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 470){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (e_damages [3] * bootdamege);
				}
			}else if( baseobj.transform.localPosition.x < frontplayerposx + 550){
				if (e_damages [0] > 0f) {
					baseobj.GetComponent<BaseMotionController> ().EffectDamage (e_damages [4] * bootdamege);
				}
			}

		}

		// Both messages go to this GameObject; the two sounds then start together.
		SendMessage ("EndSPMode", SendMessageOptions.DontRequireReceiver);
		SendMessage ("DestroySkillBackSprite", SendMessageOptions.DontRequireReceiver);

		StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_09_Window));
		StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_03_Blow));
	}

	/// <summary>
	/// Hits every tagged enemy and the enemy base with one amount 0.8 seconds later, regardless of
	/// distance. The multiplier is read before the wait.
	/// </summary>
	IEnumerator DamageEnemyAllSkillAttack(float damage)
	{
		damage = damage * skillbootdamage;

		yield return new WaitForSeconds (0.8f);

		List<GameObject> enemyobjs = new List<GameObject> ();

		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy2"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));

		for (int i = 0; i < enemyobjs.Count; i++) {
			enemyobjs[i].SendMessage ("EnemyEffectDamage", damage, SendMessageOptions.DontRequireReceiver);
		}

		GameObject baseobj = GameObject.Find ("EnemyBase");
		if (baseobj != null) {
			baseobj.SendMessage ("EffectDamage", damage, SendMessageOptions.DontRequireReceiver);
		}

		if (enemyobjs.Count > 0 && enemyobjs [0] != null) {
			StartCoroutine (NormalEffect (enemyobjs [0].transform.localPosition));
			StartCoroutine (AudioManager.instance.oneshotSEPlay (AudioManager.SETYPE.SE_02_Damage));
		}
	}


	/// <summary>
	/// Waits for 5 seconds of skillTimer, then hits all enemies and the base. skillTimer is shared
	/// and only runs while the game is not stopped and time is not frozen, so stops lengthen the
	/// wait. A second call resets the timer for both pending calls.
	/// </summary>
	public IEnumerator StartSkill9Damage(float damage)
	{
		damage = damage * skillbootdamage;

		List<GameObject> enemyobjs = new List<GameObject> ();
		skillTimer = 0.0f;

		while (skillTimer < 5f) {
			yield return null;
		}

		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy2"));
		enemyobjs.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));

		for (int i = 0; i < enemyobjs.Count; i++) {
			// The positive check covers units only; the base below is hit with the amount as it
			// is.
			if (damage > 0) {
				// Any exception from a single enemy, such as one without EnemyMotionController, is
				// swallowed so the rest still take damage.
				try{
					EnemyMotionController enemyscript = enemyobjs[i].transform.GetComponent<EnemyMotionController>();
					enemyscript.EnemyEffectDamage (damage);
				}catch{
				}
			}
		}

		GameObject baseobj = GameObject.Find ("EnemyBase");
		if (baseobj != null) {
			BaseMotionController basescript = baseobj.GetComponent<BaseMotionController>();
			basescript.EffectDamage (damage);
		}
	}

	/// <summary>
	/// Shows one pooled hit sprite near hitPos: within 30 units in x, 50 to 100 units above, at
	/// depth -10. It plays the sprite's tweens, shakes the camera and starts a 0.1 HitStop. The
	/// foreach keeps the last inactive sprite; if all three are active the call does nothing, with
	/// no shake and no hit stop.
	/// </summary>
	IEnumerator NormalEffect(Vector3 hitPos)
	{
		GameObject obj = null;

		foreach (GameObject go in nEffects) {
			if (!go.activeSelf) {
				obj = go;
			}
		}

		if( obj != null ){
			float fx = Random.Range (hitPos.x - 30f, hitPos.x + 30f);
			float fy = Random.Range (hitPos.y + 50f, hitPos.y + 100f);

			obj.SetActive (true);
			obj.transform.localPosition = new Vector3 (fx, fy, -10f);

			var tweens = obj.GetComponents<UITweener>();

			foreach (UITweener t in tweens) {
				t.Reset ();
				t.Play (true);
			}

			StartCoroutine (camScript.CameraOscillation (0.3f, 1.0f));
			StartCoroutine (HitStop (0.1f));

			// Needs at least two UITweener components on the sprite; the sprite is hidden when the
			// second one in GetComponents order stops.
			while (tweens [1].enabled) {
				yield return null;
			}

			obj.SetActive (false);
		}
		yield return 0;
	}

	/// <summary>
	/// Overload taking a position. Shows the SP sprite 50 units right, 100 up and 1 nearer than
	/// pos, then starts EffectLoop.
	/// </summary>
	IEnumerator StartSPAttack(Vector3 pos)
	{
		nEffects2.SetActive (true);
		nEffects2.transform.localPosition = pos + Vector3.up * 100 + Vector3.right * 50 + Vector3.back;

		effectLoop = true;
		StartCoroutine (EffectLoop (pos));

		yield return 0;
	}

	/// <summary>
	/// Every 0.1 scaled seconds, requests a hit sprite 200 to 300 units right of pos and within 50
	/// units vertically. Each sprite actually shown starts its own HitStop.
	/// </summary>
	IEnumerator EffectLoop(Vector3 pos)
	{
		while (effectLoop) {
			StartCoroutine( NormalEffect( new Vector3( Random.Range(pos.x + 200f, pos.x + 300f), Random.Range(pos.y - 50f, pos.y + 50f), pos.z) ) );

			yield return new WaitForSeconds (0.1f);
		}

		yield return 0;
	}

	/// <summary>
	/// Shown during full freezes. Moves the quiz UI away, plays one of three sprites at random and
	/// holds for one more second. It then brings the UI back, sets Time.timeScale to 1 and hides
	/// the sprite. Callers set the time scale to 0 first and rely on this to undo it.
	/// </summary>
	IEnumerator StartGionEffect()
	{
		float waitTimer = 0f;

		StartCoroutine (DisableUI (true));

		gionEffect.SetActive (true);
		var sprite = gionEffect.transform.GetComponent<UISprite> ();
		var scale = gionEffect.transform.GetComponent<TweenScale> ();
		var alpha = gionEffect.transform.GetComponent<TweenAlpha> ();

		int gionType = Random.Range (0, 3);
		switch (gionType) {
		case 0:
			sprite.spriteName = "se1";
			break;
		case 1:
			sprite.spriteName = "se2";
			break;
		case 2:
			sprite.spriteName = "se3";
			break;
		}

		sprite.MakePixelPerfect ();
		// The scale tween runs from twice the pixel-perfect size down to that size.
		scale.from = new Vector3 (sprite.transform.localScale.x * 2f, sprite.transform.localScale.y * 2f, 1f);
		scale.to = sprite.transform.localScale;
		scale.Reset ();
		alpha.Reset ();
		scale.Play (true);
		alpha.Play (true);
		gionEffect.transform.localPosition = new Vector3 (posscript.GetPosX_FrontPlayer() + 100f, 100f, -150f);
		gionEffect.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);

		// Waits until the alpha tween's component is disabled.
		while (alpha.enabled) {
			yield return null;
		}

		// Counts _Time.deltaTime because Time.deltaTime is 0 while Time.timeScale is 0, which
		// would keep this wait from ever ending.
		while (waitTimer < 1f) {
			waitTimer += _Time.deltaTime;
			yield return null;
		}

		StartCoroutine (DisableUI (false));

		Time.timeScale = 1f;
		gionEffect.SetActive (false);

		yield return 0;
	}

	/// <summary>
	/// Slows time to a tenth once any full freeze has ended. timer adds scaled deltaTime, so a time
	/// of 0.1 lasts about one real second. Overlapping calls share Time.timeScale, so the first to
	/// finish sets it back to 1 for all of them.
	/// </summary>
	IEnumerator HitStop(float time)
	{
		// Waits out a freeze from BossQuizAttack or StartSPAttack rather than overriding it.
		while (Time.timeScale == 0f) {
			
			Debug.Log ("s");
			yield return null;
		}

		float timer = 0f;

		Time.timeScale = 0.1f;

		while (timer < time) {
			timer += Time.deltaTime;
			yield return null;
		}

		Time.timeScale = 1f;

		yield return 0;
	}

	/// <summary>
	/// Moves the six quiz UI objects 2000 units right for true and back for false. Calls must
	/// alternate, since two true calls in a row leave the objects 4000 units off.
	/// </summary>
	public IEnumerator DisableUI(bool bDisable)
	{
		// The list is filled by child name on first use and reused afterwards.
		if(QuizUI.Count == 0) {
			GameObject obj = DataTable.Instance.GetQuizScript().gameObject;
			QuizUI.Add(obj.transform.Find("Sprite_Enemy").gameObject);
			QuizUI.Add(obj.transform.Find("Player_HPGage").gameObject);
			QuizUI.Add(obj.transform.Find("Slider_SPGage").gameObject);
			QuizUI.Add(obj.transform.Find("Sprite_IconDistance").gameObject);
			QuizUI.Add(obj.transform.Find("Sprite_IconMugiwara").gameObject);
			QuizUI.Add(obj.transform.Find("Enemy_HPGage").gameObject);
		}

		float x;

		if (bDisable) {
			x = 2000;
		} else {
			x = -2000;
		}

		foreach (GameObject ui in QuizUI)
			ui.transform.SetLocalPositionX (ui.transform.localPosition.x + x);

		yield return 0;
	}
}
