/*
 * Drives a player character's animation state, hit points and HP gauge on a tk2d animated sprite.
 * SetData must run first, because it fetches the sprite and loads the animation library that every
 * Start method uses. Each Start method sets the state, plays a clip and sets the rigidbody.
 * Attack, special, skill and damage clips register MotionCompleteDelegate, which returns the
 * character to idle when the clip ends, or to the stop pose if StopMotion was called meanwhile.
 * Damage knocks the body back, lowers hp, updates the gauge and deactivates the object at zero.
 */
using UnityEngine;
using System.Collections;

public class PlayerMotionController : MonoBehaviour {

	enum MOTION {
		walk = 0,
		attack = 1,
		idle = 2,
		damage = 3,
		sp = 4,
		stop = 5,
		win = 6
	};

	private tk2dAnimatedSprite animatedSprite;
	private int charanum;
	private float hp;
	private float hpmax;
	private float atk;
	private int posnum;
	
	private float damage;

	private string animebasename;
	[SerializeField]private MOTION	state	= MOTION.stop;
	private bool attackflag		= false;
	private bool stopflag		= false;
	void Update ()
	{
	}

	public void SetData(int num,string name,float hpvalue,float atkvalue)
	{
		animatedSprite 	= GetComponent<tk2dAnimatedSprite>();
		charanum	= num;
		animatedSprite.Library	= (tk2dSpriteAnimation)Resources.Load("Prefabs/SpriteAnime/SpriteAnimation_Player"+name, typeof(tk2dSpriteAnimation));
		hpmax		= hpvalue;
		hp		= hpmax;
		atk		= atkvalue;

		// The slot number is the character at index 6 of the object's name, so a name with "3"
		// there gives posnum 3 and the gauge "Button_Skill3"; int.Parse throws if that character
		// is not a digit.
		posnum = int.Parse(gameObject.name.Substring(6,1));

		StartMotionIdle ();
	}

	public void StartMotionWalk()
	{
		// Win is kept once set, so walk and idle cannot replace it.
		if (state == MOTION.walk || state == MOTION.win)
			return;
		state				= MOTION.walk;
		animatedSprite.Play("walk");
		animatedSprite.animationCompleteDelegate	= null;
		attackflag = false;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}

	public void StartMotionAttack()
	{
		if (state == MOTION.attack)
			return;
		state				= MOTION.attack;
		animatedSprite.Play("attack");
		animatedSprite.animationCompleteDelegate	= MotionCompleteDelegate;
		attackflag = true;
		rigidbody.velocity = Vector3.zero;
	}

	public void StartMotionSP()
	{
		if (state == MOTION.attack)
			return;
		// Halts the ObjectMoveController on this object; the state is recorded as attack, so the
		// attack guards apply here too.
		gameObject.GetComponent<ObjectMoveController>().SetMove(false);
		state				= MOTION.attack;
		animatedSprite.Play("spattack");
		animatedSprite.animationCompleteDelegate	= MotionCompleteDelegate;
		attackflag = true;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;

	}

	public void StartMotionSkill()
	{
		if (state == MOTION.attack)
			return;
		state				= MOTION.attack;
		animatedSprite.Play("skill");
		animatedSprite.animationCompleteDelegate	= MotionCompleteDelegate;
		attackflag = true;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		
	}

	public void StartMotionDamage()
	{
		if (state == MOTION.damage)
			return;
		state				= MOTION.damage;
		animatedSprite.Play("damage");
		animatedSprite.animationCompleteDelegate	= MotionCompleteDelegate;
		attackflag = false;
		rigidbody.useGravity = true;
	}

	public void StartMotionIdle()
	{
		if (state == MOTION.idle || state == MOTION.win)
			return;
		state				= MOTION.idle;
		stopflag			= false;
		if(gameObject.transform.localRotation.z != 0f)
			gameObject.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);

		animatedSprite.Play("wait");
		animatedSprite.animationCompleteDelegate	= null;
		attackflag = false;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}

	public void StopMotion()
	{
		stopflag			= true;
		attackflag = false;
		// During a damage or attack clip only stopflag is set, and MotionCompleteDelegate applies
		// the stop pose when the clip ends.
		if (hp > 0 && state != MOTION.damage && state != MOTION.attack && state != MOTION.sp) {
			state				= MOTION.stop;
			animatedSprite.Play("stop");
			animatedSprite.animationCompleteDelegate	= null;
		}
	}

	public void RecoveryStopMotion()
	{
		stopflag = false;
		if (state == MOTION.stop)
			StartMotionIdle ();
		// A character with no hp left is destroyed one second after the stop ends.
		if (hp <= 0)
			StartCoroutine ("DestoroyObj");
	}

	IEnumerator DestoroyObj()
	{
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}

	public void StartMotionWin()
	{
		state				= MOTION.win;
		animatedSprite.Play("win");
		animatedSprite.animationCompleteDelegate	= null;
		attackflag = false;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
	}
	
	private void MotionCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if (stopflag) {
			// Forcing idle first lets StopMotion's state check pass, because the state is still
			// attack or damage when a clip completes.
			state				= MOTION.idle;
			StopMotion ();
		} else {
			StartMotionIdle();
		}
	}

	public void EffectDamage(float damagevalue)
	{
		if (damagevalue <= 0)
			return;
		damage = damagevalue;

		float velocity = 2.0f;

		// Each knockback component lies between 1 and 2; x is negated, so the body is pushed
		// toward negative x.
		float x = Random.Range(velocity * 0.5f, velocity) ;
		float y = Random.Range(velocity * 0.5f, velocity) ;
		float z = Random.Range(velocity * 0.5f, velocity) ;
		
		rigidbody.velocity = new Vector3(-x,y,z);

		Damagefunc ();
	}

	private void Damagefunc()
	{
		StartMotionDamage ();
		hp -= damage;
		ChangeHPGage ();

		if (hp <= 0)
		{
			if (DataTable.Instance.GetEndressMode ()) {
				StartCoroutine (DataTable.Instance.GetEndressScript ().PlayerDown());
			}

			gameObject.SetActive(false);
		}
	}

	public void ChangeHPGage()
	{
		GameObject gage = GameObject.Find("Button_Skill" + posnum.ToString());
		
		// Stays 0 when hp is zero or below; hp 30 of hpmax 120 sends 0.25 to the gauge.
		float percentage=0;
		if (hp > 0)
			percentage = (float)hp / (float)hpmax;
	
		gage.SendMessage("ChangeHPSlider",percentage);
	}

	public bool CheckMotiontoAttack()
	{
		// Reports true while an attack, special or skill clip runs.
		if (state == MOTION.attack || attackflag)
			return true;
		return false;
	}
	
	public bool CheckMotionWalk()
	{
		if (state == MOTION.walk)
			return true;
		return false;
	}

	public bool CheckMotionIdle()
	{
		if (state == MOTION.idle)
			return true;
		return false;
	}

	public bool CheckAlive()
	{
		if (hp > 0)
			return true;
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

	public int GetCharanum()
	{
		return charanum;
	}
	
	public void AddHP(float addvalue)
	{
		// Negative hp is raised to 0 before healing, so hp -10 plus 50 gives 50, capped at hpmax.
		if (hp < 0)
			hp = 0;
		hp += addvalue;
		
		if (hp > hpmax)
			hp = hpmax;
		ChangeHPGage ();
	}

}
