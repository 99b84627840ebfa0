/*
 * Runs a timed special-command minigame with three live panel modes. StartSPCommand pauses the
 * game through DataTable, picks a mode that differs from the last one, plays the mission banner
 * and only then sets spmode and lays out that mode's panels. While spmode is nonzero, Update runs
 * the mode's per-frame logic and drains the gauge through SendMessage to LossGageSPMode on this
 * object. When getGageplanvalue reaches zero, it sends StartSPAttack with spbootatkcount and hides
 * all tagged panels. Correct touches raise spbootatkcount through MakeDamageUpSprite. Wrong
 * touches set sp_misswaittime, and SPMiss disables the buttons until that wait runs out. Buttons
 * are pooled in Start and toggled active rather than destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SPCommandController : MonoBehaviour {
	private const float SP_LIMITTIME = 5.0f;		//切替までの時間

	GameObject[] spbtn1 = new GameObject[10];
	GameObject[] spbtn2 = new GameObject[3];

	private const float	SP1_MOVESPEED = 565f;
	private const float SP1MAKEWAITE_DEF = 0.32f;
	private const float SP1_MISSWAITTIME_DEF = 1.0f;
	private const float SP2_MISSWAITTIME_DEF = 1.0f;

	GameObject sprite_mission;		//切り替え時のSpriteオブジェクト
	GameObject sprite_damageup;		//ダメージアップ時のSpriteオブジェクト
	GameObject spbtn3;
	GameObject spbtn4;

	private int		spmode;			//パネルタイプ
	private int		spmode_old;		//直近のパネルタイプ

	private float	spbootatkcount;	//SP時のUP回数
	private float	sp_misswaittime;	//SP_MISS時の待機時間

	private float sp1makewaite;		//sp1モードのパネル生成インターバル
	private int		sp1makemisscount;
	private int		sp1makeokcount;

	private int		sp2touchnum;	//sp2モードのタッチすべき番号

	private int		sp3touchcunt;	//sp3モードのタッチした回数

	private float	sp4_value;


	//--------------------

	//数値が大きいほど、ゲージが動く幅が大きくなる
	private float lossspgagespeed;

	GameObject frame;
	bool damageEffect;
	GameObject beforePanel;

	//------------------------------------------------------------
	void Start () {
		frame = transform.Find("BordFrame").gameObject;

		Object spmissionlabel = Resources.Load("Prefabs/Game/SP_Label") as Object;
		sprite_mission = Instantiate(spmissionlabel) as GameObject;
		spmissionlabel = null;
		// Setting transform.parent keeps the world position, so the prefab's local position and
		// scale are saved first and reapplied under this object.
		var pos = sprite_mission.transform.localPosition;
		var scale = sprite_mission.transform.localScale;
		sprite_mission.transform.parent = transform;
		sprite_mission.transform.localPosition = pos;
		sprite_mission.transform.localScale = scale;

		Object spdamageup = Resources.Load("Prefabs/Game/Sprite_Damageup") as Object;
		sprite_damageup = Instantiate(spdamageup) as GameObject;
		spdamageup = null;
		pos = sprite_damageup.transform.localPosition;
		scale = sprite_damageup.transform.localScale;
		sprite_damageup.transform.parent = transform;
		sprite_damageup.transform.localPosition = pos;
		sprite_damageup.transform.localScale = scale;

		Object btn1 = Resources.Load("Prefabs/Game/Button_SP1") as Object;
		for(int i=0; i<spbtn1.Length; i++)
		{
			spbtn1[i] = Instantiate(btn1) as GameObject;
			// SP1 buttons hang under BordFrame, so their spawn x of 700 and the -700 cutoff are
			// measured in the frame's space.
			spbtn1[i].transform.parent = frame.transform;
			spbtn1[i].SetActive(false);
		}
		btn1 = null;

		Object btn2 = Resources.Load("Prefabs/Game/Button_SP2") as Object;
		for(int i=0; i<spbtn2.Length; i++)
		{
			spbtn2[i] = Instantiate(btn2) as GameObject;
			spbtn2[i].transform.parent = transform;
			spbtn2[i].SetActive(false);
		}

		btn2 = null;

		Object btn3 = Resources.Load("Prefabs/Game/Button_SP3") as Object;
		spbtn3 = Instantiate(btn3) as GameObject;
		spbtn3.transform.parent = transform;
		btn3 = null;

		Object btn4 = Resources.Load("Prefabs/Game/Button_SP4") as Object;
		spbtn4 = Instantiate(btn4) as GameObject;
		spbtn4.transform.parent = transform;
		btn4 = null;

		spbtn3.SetActive(false);
		spbtn4.SetActive(false);

		sprite_mission.SetActive(false);
		sprite_damageup.SetActive(false);
	}

	void Update() {
		// spmode 0 means idle, and it stays 0 while the mission banner plays, so the gauge does
		// not drain before the mode starts.
		if(spmode <= 0) return;

		if(spmode == 1) SP1UpdateFunction();
		else if(spmode == 2) SP2UpdateFunction();

		//SPModeのときにゲージを減らす
		if (spmode > 0)
		{
			var result = lossspgagespeed * Time.deltaTime;
			//ゲージを減らす
			SendMessage("LossGageSPMode", result, SendMessageOptions.DontRequireReceiver );
			// The value is a percentage, so the gauge's 0..1 target is multiplied by 100.
			float gageplanvalue = GetComponent<SPGageController>().getGageplanvalue();
			if(gageplanvalue <= 0)
			{
				//SPパネルを片付けて攻撃開始
				SendMessage("StartSPAttack", spbootatkcount, SendMessageOptions.DontRequireReceiver);
				DestroySPPanel();
				spmode = 0;
			}
		}
	}

	//------------------------------------------------------------
	//SPコマンド開始
	IEnumerator StartSPCommand()
	{
		// While the stop flag is set, SPGageController.Update skips its easing and passive drain,
		// but LossGageSPMode still writes the fill directly.
		DataTable.Instance.SetStop(true);
		spbootatkcount = 0f;
		sp_misswaittime = 0f;

		//コマンドの種類を生成する

		int mode;
		//前回遊んだモードだったら、ループさせて振りなおす
		mode = 0;
		// Random.Range with int bounds excludes the upper one, giving 1 to 3. If the last mode was
		// 2, every draw of 2 is rerolled.
		while(mode == 0 || mode == spmode_old)
		{
			mode = Random.Range(1, 4);
		}

		yield return StartCoroutine(MakeSPMissionPanel(mode));		//パネル生成

		// spmode is only set after the banner coroutine finishes.
		spmode = mode;			//祝成立と同時にSPモードに
		spmode_old = spmode;
		lossspgagespeed = 0.2f;

		switch(spmode)
		{
		case 1: 
			sp1makewaite = 0;
			beforePanel = null;
			break;
		case 2:
			MakeSP2Panel();
			break;
		case 3:
			MakeSP3Panel();
			sp3touchcunt = 0;
			break;
		case 4: //マイルドにSP1と同様の処理
		default:
			sp1makewaite = 0;
			beforePanel = null;
			break;
		}

		yield return 0;
	}

	void DestroySPPanel()
	{
		// FindGameObjectsWithTag only returns active objects, so each call here hides whatever
		// tagged panels are currently shown, freeing the pooled buttons for reuse.
		GameObject[] needdestroylist = GameObject.FindGameObjectsWithTag("GameSPPanel");
		Debug.Log(needdestroylist.Length);
		foreach(GameObject needdestroylist1 in needdestroylist)
		{
			needdestroylist1.SetActive(false);
		}
	}

	//------------------------------------------------------------
	//「ダメージアップ」のパネルを生成する
	IEnumerator MakeDamageUpSprite()
	{
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_10_Power));
		// Every call counts toward the attack, even when the visual below is skipped.
		spbootatkcount += 1;
		// This guard only stops overlapping calls from restarting the fade while one is still
		// showing.
		if(damageEffect)
		{
			yield break;
		}
		damageEffect = true;
		sprite_damageup.SetActive(true);
		TweenAlpha alpha = sprite_damageup.GetComponent<TweenAlpha>();
		alpha.from = 0;
		alpha.to = 1;
		alpha.Reset();
		alpha.Play(true);

		yield return new WaitForSeconds(0.4f);

		alpha.from = 1;
		alpha.to = 0;
		alpha.Reset();
		alpha.Play(true);
		damageEffect = false;

		yield return 0;
	}

	void	DestroyDamageUpSprite(UITweener script)
	{
		script.gameObject.SetActive(false);
	}

	//------------------------------------------------------------
	//「せえの！」みたいなのを出すやつ
	IEnumerator MakeSPMissionPanel(int mode)
	{
		sprite_mission.SetActive(true);

		UISprite modenumber = sprite_mission.transform.Find("label").GetComponent<UISprite>();

		// For example, mode 2 selects the sprite named mission_02.
		modenumber.spriteName = "mission_" + "0" + mode.ToString();
		modenumber.MakePixelPerfect();
		//アニメを設定しておく

		TweenAlpha alpha = sprite_mission.GetComponent<TweenAlpha>();
		TweenScale scale = sprite_mission.GetComponent<TweenScale>();

		alpha.from = 0;
		alpha.to = 1;
		alpha.Reset();
		scale.from = new Vector3(2, 2, 1);
		scale.to = Vector3.one;
		scale.Reset();

		//アニメ再生
		alpha.Play(true);
		scale.Play(true);

		// The scale tween disables itself once it finishes, so this waits out the zoom before the
		// extra 0.3 seconds.
		while (scale.enabled) {
			yield return null;
		}
		yield return new WaitForSeconds(0.3f);
		yield return 0;
	}

	//------------------------------------------------------------
	//SPのモードが1ばんの時にボタンを作る

	void MakeSP1Panel() {

		int randam = 0;
		// After six misses in a row, randam stays 0, which forces an OK panel.
		if(sp1makemisscount < 6)
		{
			randam = Random.Range(0, 100);
		}
		// This check runs second and wins: after two OK panels in a row, randam is 100 and the
		// next panel is a miss. Otherwise about 30% of panels are OK.
		if(sp1makeokcount > 1)
		{
			randam = 100;
		}

		//値が低いとハズレを出やすくする
		if(randam < 30)
		{
			GameObject needactive = null;
			//未使用のSPボタンを検索する
			foreach(GameObject spbutton in spbtn1)
			{
				// Takes the first inactive button in the pool of ten.
				if(!spbutton.activeSelf) 
				{
					spbutton.SetActive(true);
					needactive = spbutton;
				}

				if(needactive != null)
				{
					break;
				}
			}
			if(beforePanel != null)
			{
				// New panels go 182 units to the right of the previous one's current x, which
				// keeps even spacing while the row scrolls. The first panel starts at x 700.
				needactive.transform.localPosition = new Vector3(beforePanel.transform.localPosition.x + 182.0f, -258.0f, 0);
			}
			else
			{
				needactive.transform.localPosition = new Vector3(700.0f, -258.0f, 0);

			}
			needactive.transform.localScale = new Vector3(1, 1, 1);
			UISprite buttonsprite = needactive.transform.Find("Background").GetComponent<UISprite>();
			buttonsprite.spriteName = "command_button_ok";

			needactive.GetComponentInChildren<UIButton>().isEnabled = true;
			// Tells the button whether it is an OK panel, and CheckSP1Touch later receives that
			// flag.
			needactive.SendMessage("SetState", true);
			sp1makeokcount ++;
			sp1makemisscount = 0;

			beforePanel = needactive;
		}
		else
		{
			GameObject needactive = null;
			//未使用のSPボタンを検索する
			foreach(GameObject spbutton in spbtn1)
			{
				if(!spbutton.activeSelf) 
				{
					spbutton.SetActive(true);
					needactive = spbutton;
				}

				if(needactive != null)
				{
					break;
				}
			}
			if(beforePanel != null)
			{
				needactive.transform.localPosition = new Vector3(beforePanel.transform.localPosition.x + 182.0f, -258.0f, 0);
			}
			else
			{
				needactive.transform.localPosition = new Vector3(700.0f, -258.0f, 0);
			}
			needactive.transform.localScale = new Vector3(1, 1, 1);
			UISprite buttonsprite = needactive.transform.Find("Background").GetComponent<UISprite>();
			buttonsprite.spriteName = "command_button_miss";
			needactive.GetComponentInChildren<UIButton>().isEnabled = true;
			needactive.SendMessage("SetState", false);
			sp1makeokcount = 0;
			sp1makemisscount ++;
			beforePanel = needactive;
		}


	}

	//-----
	//------------------------------------------------------------
	//sp1専用。setStateにフラグを送り、呼ばれる

	void CheckSP1Touch(bool state)
	{
		// Touches during a miss wait are ignored entirely, including the sound.
		if(sp_misswaittime > 0)
		{
			return;
		}

		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_07_Command));
		if(state)
		{
			StartCoroutine(MakeDamageUpSprite());
		}
		else
		{
			Debug.Log("NG Touch");
			// During this wait SP1UpdateFunction stops scrolling and spawning and only counts the
			// wait down.
			sp_misswaittime = SP1_MISSWAITTIME_DEF;
			StartCoroutine(SPMiss());
		}
	}


	//------------------------------------------------------------
	//すP1の更新用

	void SP1UpdateFunction() {
		if(sp_misswaittime <= 0)
		{
			GameObject[] panellist = GameObject.FindGameObjectsWithTag("GameSPPanel");
			//移動させる
			float moveplan = SP1_MOVESPEED * Time.deltaTime;
			for(int i=0; i<panellist.Length; i++)
			{
				// The mission label can carry the same tag, so it is excluded by name from
				// scrolling.
				if(panellist[i].name != "SP_Label(Clone)")
				{
					panellist[i].transform.localPosition = new Vector3(panellist[i].transform.localPosition.x - moveplan, panellist[i].transform.localPosition.y, panellist[i].transform.localPosition.z);
				}
				//離れすぎたら非アクティブにする
				if(panellist[i].transform.localPosition.x < -700)
				{
					panellist[i].SetActive(false);
				}
			}

			//パネルを新しく生成するか判定する
			if(sp1makewaite < 0)
			{
				MakeSP1Panel();
				// Adding the interval instead of resetting to it keeps the average spawn rate at
				// one panel per 0.32 seconds despite frame jitter. Because the timer starts at 0,
				// the first panel appears on the second frame.
				sp1makewaite += SP1MAKEWAITE_DEF;
			}
			sp1makewaite -= Time.deltaTime;


		}
		else
		{
			sp_misswaittime -= Time.deltaTime;
		}
	}

	//------------------------------------------------------------
	//SPのモードが2ばんの時にボタンを作る

	void MakeSP2Panel() {
		//ボタンの種類に被りが出ないように、生成予定リストを作る
		List<int> plandmaketype = new List<int>();
		for(int i=1; i<=3; i++)
		{
			plandmaketype.Add(i);
		}


		// Three panels sit at x -260, 0 and 260. Each takes a random number from the remaining
		// list and removes it, so numbers never repeat. For example, picking index 1 from [1,2,3]
		// gives 2 and leaves [1,3].
		for(int i=0; i<3; i++)
		{
			GameObject needactive = null;
			//未使用のSPボタンを検索する
			foreach(GameObject spbutton in spbtn2)
			{
				if(!spbutton.activeSelf) 
				{
					spbutton.SetActive(true);
					needactive = spbutton;
				}

				if(needactive != null)
				{
					break;
				}
			}
			//アクティブにする
			needactive.transform.localPosition = new Vector3(-260f + i*260f, -258, 0);
			needactive.transform.localScale = new Vector3(1, 1, 1);

			//ボタンの種類を決める
			UISprite buttonsprite = needactive.transform.Find("Background").GetComponent<UISprite>();
			int maketype = Random.Range(0, plandmaketype.Count);
			buttonsprite.spriteName = "command_button0" + plandmaketype[maketype];
			needactive.SendMessage("SetState", plandmaketype[maketype]);
			plandmaketype.RemoveAt(maketype);

			needactive.GetComponentInChildren<UIButton>().isEnabled = true;
		}
		// The player must press the numbers in order 1, 2, 3.
		sp2touchnum = 1;
	}

	//------------------------------------------------------------
	//sp2専用。

	public void CheckSP2Touch(int num, GameObject panel) {
		if(sp_misswaittime > 0)
		{
			return;
		}

		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_07_Command));
		if(sp2touchnum == num)
		{
			// A correct panel is hidden so it cannot be pressed again.
			panel.SetActive(false);
			sp2touchnum ++;
			//3回タッチに成功したら、SPパネル作り直し
			if(sp2touchnum >= 4)
			{
				// A completed round raises spbootatkcount by two: once here and once inside
				// MakeDamageUpSprite.
				spbootatkcount++;
				StartCoroutine(MakeDamageUpSprite());
				// Hiding all tagged panels frees the three pooled buttons so MakeSP2Panel can
				// reuse them.
				DestroySPPanel();
				MakeSP2Panel();
			}
			Debug.Log("OK Touch: Count " + spbootatkcount);
		}
		else
		{
			Debug.Log("NG Touch");
			sp_misswaittime = SP1_MISSWAITTIME_DEF;
			StartCoroutine(SPMiss());
		}
	}
	//------------------------------------------------------------
	//すP2の更新用

	void SP2UpdateFunction() {
		// In this mode nothing moves, so only the miss wait is counted down.
		if(sp_misswaittime <= 0)
		{

		}
		else
		{
			sp_misswaittime -= Time.deltaTime;
		}
	}
	//------------------------------------------------------------
	//SPモードの3ばんのサポート
	void MakeSP3Panel() {
		spbtn3.SetActive(true);
		spbtn3.transform.localPosition = new Vector3(0, -248, 0);
		spbtn3.transform.localScale = new Vector3(1, 1, 1);
	}

	//プレイヤーが押したときに呼ぶ
	public void CheckSP3Touch() {
		Debug.Log("CheckSP3Touch");
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_07_Command));
		sp3touchcunt += 1;
		// Subtracting 5 instead of zeroing keeps any excess count, so every fifth press gives one
		// damage-up.
		if(sp3touchcunt >= 5)
		{
			sp3touchcunt-=5;
			StartCoroutine(MakeDamageUpSprite());
		}

	}
	//------------------------------------------------------------
	//SPモードの4ばんのサポート
	void MakeSP4Panel() {
		spbtn4.SetActive(true);
		spbtn4.transform.localPosition = new Vector3(0, -255, 0);
		spbtn4.transform.localScale = new Vector3(456, 106, 1);
	}

	void AddSPBootATKCount() {
		// This only acts in mode 4.
		if (spmode != 4)
			return;
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_07_Command));
		StartCoroutine(MakeDamageUpSprite());
	}

	//------------------------------------------------------------
	//プレイヤーが間違った操作をしたらパネルを押せなくさせる。 

	IEnumerator	SPMiss() {

		GameObject[] sp_panels = GameObject.FindGameObjectsWithTag("GameSPPanel");
		foreach(GameObject s in sp_panels) {
			// Only a UIButton on the panel root is checked; panels without one are left untouched.
			UIButton btn = s.GetComponent<UIButton>();
			if(btn != null)
			{
				btn.isEnabled = false;
			}
		}
		// The wait is counted down by the mode's update function in Update.
		while(sp_misswaittime > 0) {
			yield return null;
		}
		//止めた時点で終了していたら、読み込み直さない
		if(spmode != 0) {
			foreach(GameObject s in sp_panels) {
				// The check skips panels that were destroyed while waiting.
				if(s) {
					UIButton btn = s.GetComponent<UIButton>();
					if(btn != null)
					{
						btn.isEnabled = true;
					}
				}
			}
		}

		yield return 0;
	}
}
