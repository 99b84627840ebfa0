/*
 * Builds up to five character skill buttons from the saved party choices and a character CSV, then
 * plays a sliding cut-in banner and applies the chosen character's skill effect. SetUp must run
 * first: it caches the quiz and character controllers, creates the buttons, and creates the hidden
 * cut-in object that MakeCutin later shows. MakeCutin records the slot and starts a five-second
 * timer. Update drives the slide-in, hold and slide-out from that timer, and the end of the
 * slide-out calls StartSkillEffect. Skill effects reach the quiz and character controllers
 * directly or through SendMessage, and most schedule a delayed restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillController : MonoBehaviour {
	/// <summary>
	/// One entry per party slot 0–4; index i matches the button named Button_Skill i and the scene
	/// object Player i. Slots whose charanum is 0 are empty and get no button.
	/// </summary>
	private SkillData[] skilllist = new SkillData[5];
	/// <summary>
	/// Slot of the skill whose cut-in is playing. StartSkillEffect and the skill methods read it
	/// after the cut-in ends, so it must stay set until then.
	/// </summary>
	private int selectbtnnum;
	/// <summary>
	/// Cut-in phase timer in seconds: above 2.5 is the slide-in, 2.5 down to 0.5 is the hold, below
	/// 0.5 is the slide-out, and 0 or less means idle.
	/// </summary>
	private float cutintimer;
	/// <summary>
	/// The cut-in instance created in SetUp and reused for every skill.
	/// </summary>
	private GameObject moveobj;

	private QuizController quizScript;
	private CharaController charaScript;

	/// <summary>
	/// Coroutine that does all its work before its single yield. It must finish before MakeCutin
	/// runs, since MakeCutin uses moveobj and the skills use the cached controllers.
	/// </summary>
	public IEnumerator SetUp(){
		quizScript = DataTable.Instance.GetQuizScript ();
		charaScript = DataTable.Instance.GetCharaScript ();

		SetSkillButton ();
		// _Time supplies the delta used for the cut-in motion; it is started here and advanced
		// each frame in Update.
		_Time.StartDeltaTime ();
		UnityEngine.Object obj = Resources.Load ("Prefabs/Game/Skill_Cutin_plfab", typeof(GameObject));
		moveobj = (GameObject)Instantiate(obj);
		obj = null;
		moveobj.name = "skillcutin";
		moveobj.transform.parent = transform;
		// Kept hidden until MakeCutin activates it.
		moveobj.SetActive(false);

		yield return 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		_Time.UpdateDeltaTime ();
		// Timeline: MakeCutin sets the timer to 5, so the slide-in starts at once. When the banner
		// reaches x 0, MoveGameObject forces the timer to 2.5, which gives a fixed 2-second hold
		// until 0.5. The slide-out must reach -1200 within the last 0.5 s. At 3600 units per
		// second it covers 1800 in that time, so it finishes before the timer would stop calling
		// MoveGameObject.
		if(cutintimer > 0){
			cutintimer -= _Time.deltaTime;
			
			if(cutintimer > 2.5f){
				MoveGameObject(1);
			}else if(cutintimer < 0.5f){
				MoveGameObject(3);
			}
		}
	}
	
	/// <summary>
	/// Shows the cut-in for slot skillbtnnum, starting off to the right at x 1200. It fills the
	/// frames, logo, text and material from that slot's character number.
	/// </summary>
	private void MakeCutin(int skillbtnnum){
		selectbtnnum = skillbtnnum;
		
		moveobj.SetActive(true);
		moveobj.transform.localPosition = new Vector3 (1200.0f, 80.0f, -80.0f);
		moveobj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		string charanumicon = null;
		string charanum = null;
		// The icon suffix and the image suffix differ above 9. Character 5 gives 05 and 05, 12
		// gives 03 for the frames and logo but 12 for the image, and 19 gives 10 and 19. Numbers
		// 10–18 therefore reuse the frame art of 1–9.
		if(skilllist[selectbtnnum].charanum < 10){
			charanumicon = "0" + skilllist[selectbtnnum].charanum;
			charanum = "0" + skilllist[selectbtnnum].charanum;
		}else if(skilllist[selectbtnnum].charanum <= 18){
			charanumicon = "0" + (skilllist[selectbtnnum].charanum -9);
			charanum = string.Empty + skilllist[selectbtnnum].charanum;
		}else{
			charanumicon = string.Empty + (skilllist[selectbtnnum].charanum -9);
			charanum = string.Empty + skilllist[selectbtnnum].charanum;
		}

		GameObject FrameWindowright = moveobj.transform.Find("FrameWindowRight").gameObject;
		GameObject FrameWindowleft = moveobj.transform.Find("FrameWindowLeft").gameObject;
		GameObject logoSkill = moveobj.transform.Find("SkillLogo").gameObject;
		GameObject textSkill = moveobj.transform.Find("SkillText").gameObject;
		GameObject Cutin = moveobj.transform.Find("Cutin").gameObject;
		FrameWindowright.GetComponent<UISprite>().spriteName = "window_cutin_" + charanumicon;
		FrameWindowleft.GetComponent<UISprite>().spriteName = "window_cutin_" + charanumicon;
		logoSkill.GetComponent<UISprite> ().spriteName = "logo_skillcutin_" + charanumicon;
		UILabel textSkilllabel = textSkill.GetComponent<UILabel> ();
		textSkilllabel.text = skilllist[selectbtnnum].text;

		// The material is looked up by the full character number, for example Images/cut_12.
		Material mat = Resources.Load ("Images/cut_" + charanum) as Material;
		Cutin.renderer.material = mat;
		// Setting the timer to 5 puts Update in the slide-in phase on the next frame.
		cutintimer = 5f;
	}
	
	/// <summary>
	/// Mode 1 moves the banner left and stops it at x 0, mode 3 keeps moving it left until it is
	/// off screen, and mode 2 does nothing. The step is 3600 times the _Time delta, for example 60
	/// units at a delta of 1/60 s.
	/// </summary>
	private void MoveGameObject(int mode){
		float moveRate = 3600f;
		float movex = moveRate * _Time.deltaTime;

		if (mode == 1) {
			// Clamping makes the banner land exactly at 0 instead of overshooting. Reaching 0
			// jumps the timer to 2.5, so the hold always starts from the same point however long
			// the slide took.
			if(movex > moveobj.transform.localPosition.x){
				movex = moveobj.transform.localPosition.x;
				cutintimer = 2.5f; //cut-in actual time
			}
			
			moveobj.transform.localPosition = new Vector3 (moveobj.transform.localPosition.x - movex, moveobj.transform.localPosition.y, moveobj.transform.localPosition.z);
		} else if (mode == 2) {
			//none
		} else {
			moveobj.transform.localPosition = new Vector3 (moveobj.transform.localPosition.x - movex, moveobj.transform.localPosition.y, moveobj.transform.localPosition.z);
			// Once the banner is off screen, the timer is zeroed so Update stops moving it. The
			// global time scale is then set to 1 so WaitForSeconds in the skill coroutines runs at
			// normal speed, and only after that is the skill applied.
			if(moveobj.transform.localPosition.x <= -1200f){
				cutintimer = 0f;
				Time.timeScale = 1f;
				StartSkillEffect();
				moveobj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Plays the skill sound, tells the slot's player object to play its skill motion, then
	/// dispatches on the character number. Numbers n and n+9 share one effect for n from 1 to 9,
	/// while 19 and 20 each have their own.
	/// </summary>
	private void StartSkillEffect(){
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_08_Skill));

		string mojanum = null;
		// Character 17 uses a scene object whose name ends in f, for example Player2f for slot 2.
		if(skilllist[selectbtnnum].charanum == 17){ mojanum = "f"; }// girl mojalot
		GameObject target = GameObject.Find ("Player" + selectbtnnum + mojanum);
		// Without a player object the method returns before any effect is applied and before
		// SkillEnd is scheduled.
		if(target == null){
			return;
		}
		target.SendMessage ("StartMotionSkill", SendMessageOptions.DontRequireReceiver);
		
		if(skilllist[selectbtnnum].charanum == 1 || skilllist[selectbtnnum].charanum == 10 ){
			StartSkill1(selectbtnnum,1.5f);
		}else if(skilllist[selectbtnnum].charanum == 2 || skilllist[selectbtnnum].charanum == 11){
			StartSkill2();
		}else if(skilllist[selectbtnnum].charanum == 3 || skilllist[selectbtnnum].charanum == 12){
			StartSkill3(skilllist[selectbtnnum].time_effect);
		}else if(skilllist[selectbtnnum].charanum == 4 || skilllist[selectbtnnum].charanum == 13){
			StartSkill4();
		}else if(skilllist[selectbtnnum].charanum == 5 || skilllist[selectbtnnum].charanum == 14){
			StartSkill5(skilllist[selectbtnnum].time_effect);
		}else if(skilllist[selectbtnnum].charanum == 6 || skilllist[selectbtnnum].charanum == 15){
			StartSkill6();
		}else if(skilllist[selectbtnnum].charanum == 7 || skilllist[selectbtnnum].charanum == 16){
			StartSkill7(0.5f,skilllist[selectbtnnum].time_effect);
		}else if(skilllist[selectbtnnum].charanum == 8 || skilllist[selectbtnnum].charanum == 17){
			StartSkill8();
		}else if(skilllist[selectbtnnum].charanum == 9 || skilllist[selectbtnnum].charanum == 18){
			StartSkill9(selectbtnnum);
		}else if(skilllist[selectbtnnum].charanum == 19){
			StartSkill10();
		}else if(skilllist[selectbtnnum].charanum == 20){
			StartSkill11();
		}
		// Runs after any dispatched skill, and also for a character number that matches no branch.
		StartCoroutine(SkillEnd (0.5f));
	}

	/// <summary>
	/// The wait goes through WaitForSeconds, so it is scaled by Time.timeScale; afterwards
	/// Input.enabled is set back to true.
	/// </summary>
	private IEnumerator SkillEnd(float wait){
		yield return new WaitForSeconds (wait);
		Input.enabled = true;
		yield return 0;
	}
	
	/// <summary>
	/// Reads the saved party and applies the same filtering and default party as
	/// StatusLoader.LoadPlayerData, so slot i agrees in both. It then creates one button per filled
	/// slot and fills the interval, duration and text from the character CSV.
	/// </summary>
	private void SetSkillButton(){
		// Positions are indexed by slot, so slot 3 sits at x -360, y 100.
		Vector3[] defpos = {
			new Vector3(-435.0f,150f,-50f),
			new Vector3(-435.0f,50f,-50f),
			new Vector3(-435.0f,-50f,-50f),
			new Vector3(-360.0f,100f,-50f),
			new Vector3(-360.0f,0f,-50f)};
		GameObject target = null;
		UISprite frameDefault;
		UISprite frameDown;
		UISprite frameIcon;
		
		string resname = "textdata/CharacterStates";
		TextAsset tex = Instantiate(Resources.Load (resname)) as TextAsset;
		string csvtext = (tex.text);
		// Splitting on CR and LF with empty entries removed makes each index a non-empty line. The
		// searches below start at 1, so row 0 is never matched by a scan.
		string[] csvlines = csvtext.Split (new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

		//setskill
		int randnum = 0;
		for (int i = 0; i < skilllist.Length; i++) {
			string state = "SELECTCHARA" + i;
			skilllist[i].charanum = GlobalGameData.LoadCharaName( state );

			// Character 20 is kept only when GlobalGameData.LoadChargeGame returns true for the
			// given identifier; otherwise the slot becomes empty.
			if(skilllist[i].charanum == 20){
				if( !GlobalGameData.LoadChargeGame("com.elrira.spmoja008.punkhazard") ){
					skilllist[i].charanum = 0;
				}
			}

			if(skilllist[i].charanum != 0) randnum++;
		}

		// If no slot is filled, the party defaults to characters 1–5 in slots 0–4.
		if (randnum == 0) {
			skilllist [0].charanum = 1;
			skilllist [1].charanum = 2;
			skilllist [2].charanum = 3;
			skilllist [3].charanum = 4;
			skilllist [4].charanum = 5;
		}

		UnityEngine.Object prefa = Resources.Load ("Prefabs/Game/Button_Skill");
		for (int i = 0; i < 5; i++) {
			if(skilllist[i].charanum > 0){
				target = Instantiate(prefa) as GameObject;
				target.name = "Button_Skill" + i;
				target.transform.parent = transform;
				target.transform.localPosition = defpos[i];
				target.transform.localScale = new Vector3(1,1,1);
				frameDefault = target.transform.Find("iconDefault").GetComponent<UISprite>();
				frameDown = target.transform.Find("iconDown").GetComponent<UISprite>();
				frameIcon = target.transform.Find("iconSkill").gameObject.transform.Find("icon").GetComponent<UISprite>();
				// Sprite names follow the same mapping as the cut-in. Character 4 gives
				// frame_chara_04, 13 gives frame_chara_0402 and frame_chara_04_down02, and 20
				// gives frame_chara_11.
				if(skilllist[i].charanum < 10){
					frameDefault.spriteName = "frame_chara_0" + skilllist[i].charanum;
					frameDown.spriteName = "frame_chara_0" + skilllist[i].charanum + "_down";
					frameIcon.spriteName = "frame_skil_chara_0" + skilllist[i].charanum + "_high";
				}else if(skilllist[i].charanum <= 18){
					frameDefault.spriteName = "frame_chara_0" + (skilllist[i].charanum -9) + "02";
					frameDown.spriteName = "frame_chara_0" + (skilllist[i].charanum -9) + "_down02";
					frameIcon.spriteName = "frame_skil_chara_0" + (skilllist[i].charanum -9) + "_high02";
				}else{
					frameDefault.spriteName = "frame_chara_" + (skilllist[i].charanum -9);
					frameDown.spriteName = "frame_chara_" + (skilllist[i].charanum -9) + "_down";
					frameIcon.spriteName = "frame_skil_chara_" + (skilllist[i].charanum -9) + "_high";
				}
				
				//skillDatalist
				string[] words = csvlines[(skilllist[i].charanum)].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
				// Fast path: the row at index charanum is used when its first column matches.
				// Otherwise every row from 1 is scanned, and if none matches an error is logged
				// and the last row read is used.
				if( int.Parse(words[0]) != skilllist[i].charanum){
					for (int k = 1; k < csvlines.Length; k++) {
						words = csvlines[k].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
						if(int.Parse(words[0]) == skilllist[i].charanum){
							break;
						}
					}//search is endding
					
					if(int.Parse(words[0]) != skilllist[i].charanum){
						Debug.Log("Read Error: Skill Data");
					}
				}
				// Column 9 is the interval passed to the button, 8 the effect duration and 7 the
				// cut-in text. The split drops empty cells, so an empty cell before these shifts
				// the indexes.
				skilllist[i].time_interbal = int.Parse(words[9]);
				skilllist[i].time_effect = int.Parse(words[8]);
				skilllist[i].text = words[7];
				
				Button_SkillController script = target.transform.GetComponent<Button_SkillController>();
				script.SetSkillData(skilllist[i].charanum,skilllist[i].time_interbal);
			}
		}
		prefa = null;
	}
	
	//#######################skill START##########################

	//styla
	//final skill team damage
	private void StartSkill1(int num,float bootnum){// attack
		// Damage is the slot player's attack times bootnum, for example 200 × 1.5 = 300. A player
		// that fails CheckAlive sends 0.
		float atk = 0f;
		GameObject target = GameObject.Find ("Player" + num);
		PlayerMotionController tarscript = target.GetComponent<PlayerMotionController> ();

		if (tarscript.CheckAlive ()) {
			//boot attack num
			atk = tarscript.GetAtk() * bootnum;
		}
		quizScript.SendMessage ("DamageEnemyAllSkillAttack", atk, SendMessageOptions.DontRequireReceiver);

		// Each skill schedules RecoveryStopMotionAllCharacter on the quiz controller after its own
		// delay, here 1 s.
		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
	}
	
	
	//ulta skill quiz reduction
	private void StartSkill2(){
		quizScript.SendMessage ("HalfQuestion", SendMessageOptions.DontRequireReceiver);

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
	}
	
	//reiji skill subtraction of question timer
	private void StartSkill3(float time){
		quizScript.SendMessage ("SubtractionQuestiontimer", time, SendMessageOptions.DontRequireReceiver);

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
	}
	
	//robin skill push enemy
	private void StartSkill4(){
		// Collects the objects under each of the three enemy tags and sends each one a damage
		// motion and a knockback.
		List<GameObject> targets = new List<GameObject>();
		targets.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy"));
		targets.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemy2"));
		targets.AddRange (GameObject.FindGameObjectsWithTag ("GameEnemyBoss"));
		
		for (int i = 0; i < targets.Count; i++) {
			targets[i].SendMessage("StartMotionDamage");              
			targets[i].SendMessage("StartKnockBack");
		}

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
	}
	
	//chopper skill boot damege for a time
	private void StartSkill5(float time){
		// The damage multiplier is set to 2 now and back to 1 after time seconds by
		// RecoveryBootDamage.
		quizScript.SendMessage ("SetSkillBootDamage", 2f, SendMessageOptions.DontRequireReceiver);

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
		// Started by name, which in Unity lets StopCoroutine with the same name cancel the
		// restore.
		StartCoroutine ("RecoveryBootDamage", time);
	}
	
	private IEnumerator RecoveryBootDamage(float time){
		yield return new WaitForSeconds (time);
		quizScript.SendMessage ("SetSkillBootDamage", 1f, SendMessageOptions.DontRequireReceiver);
	}
	
	//hancock skill player boot speeed
	private void StartSkill8(){
		// The player speed multiplier is 2 for the selected slot's effect duration, after which
		// RecoveryPlayerSpeedUp sets it back to 1.
		charaScript.BootPlayerMoveSpeed (2f);

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
		StartCoroutine (RecoveryPlayerSpeedUp (skilllist [selectbtnnum].time_effect));
	}
	
	private IEnumerator RecoveryPlayerSpeedUp(float waitTime){
		yield return new WaitForSeconds (waitTime);
		charaScript.BootPlayerMoveSpeed (1f);
	}
	
	//khalifa skill enemy speed down
	private void StartSkill7(float speed,float time){
		// speed is a multiplier that is restored to 1 after time seconds; StartSkill10 passes 0,
		// which halts enemies.
		charaScript.BootEnemyMoveSpeed (speed);

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
		StartCoroutine ("RecoveryEnemySpeedDown", time);
	}
	
	private IEnumerator RecoveryEnemySpeedDown(float time){
		yield return new WaitForSeconds (time);
		charaScript.BootEnemyMoveSpeed (1f);
	}
	
	//sabo skill recovery hp team
	private void StartSkill6(){
		GameObject[] target = GameObject.FindGameObjectsWithTag("GamePlayer");
		for(int i =0; i < target.Length; i++){
			// Adds 300 HP to every object tagged GamePlayer.
			target[i].SendMessage("AddHP",300f);
		}

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1f));
	}
	
	//salome skill boot damage
	private void StartSkill9(int num){
		GameObject target = GameObject.Find ("Player" + num);
		PlayerMotionController tarscript = target.GetComponent <PlayerMotionController>();
		// Damage is twice the slot player's attack, for example 150 gives 300. The motion recovery
		// here waits 1.5 s.
		float atk = tarscript.GetAtk () * 2f;

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1.5f));
		quizScript.SendMessage ("StartSkill9Damage", atk);
	}
	
	//smooty skill question timer && enemy stop
	private void StartSkill10(){
		// Both halves use the same duration: the question timer is reduced by time_effect, and
		// enemies move at speed 0 for time_effect seconds. Through both calls, the recovery below
		// is scheduled twice.
		StartSkill3 (skilllist [selectbtnnum].time_effect);
		StartSkill7 (0f, skilllist [selectbtnnum].time_effect);
	}
	
	//jinbey skill team reset
	private void StartSkill11(){
		StartCoroutine (charaScript.RandomRebornPlayer ());

		StartCoroutine (RecoveryStopMotionAllCharacterWaitTime (1.5f));
	}
	
	//#####skill function End############################################
	private IEnumerator RecoveryStopMotionAllCharacterWaitTime(float time){
		yield return new WaitForSeconds (time);
		quizScript.RecoveryStopMotionAllCharacter ();
	}
}
