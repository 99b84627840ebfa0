/*
 * Runs the battle lane on every frame: it spawns normal enemies on a timer, re-sorts the living
 * players from front to back, switches players and enemies between walk and idle by their distance
 * to the nearest opponent, and moves the camera after the frontmost player. The front positions
 * found in one Update are stored in frontPlayerPosX and frontEnemyPosX and read back in the next
 * Update, so every walk check uses last frame's values. Update relies on charaMaker, which SetUp
 * assigns. Players are held twice: AlivePlayers by party slot for revival, and playerobjs in
 * on-screen order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ファイル名: CharaController.cs
/// 概要: キャラとう指揮するクラス
/// </summary>
public class CharaController : MonoBehaviour 
{
	private const int REBORN_NEED_COUNT = 5;//プレイヤーが復活するまでに必要な正解数

	private CameraController cameracontroller;	//ゲームカメラクラス参照
	private CharaMaker charaMaker;				//キャラ作成クラス参照
	private DataTable table;					//ゲーム情報クラス参照
	[SerializeField]
	private float flontEnemyPivotValue;
	private GameObject boss01Object;			//期待1のボスオブジェクト 
	private GameObject boss02Object;			//期待2のボスオブジェクト
	private List<GameObject> playerobjs = new List<GameObject>();		//プレイヤーオブジェクトのリスト
	private List<GameObject> enemy01objs = new List<GameObject>();		//期待1のオブジェクトリスト
	private List<GameObject> enemy02objs = new List<GameObject>();		//期待2のオブジェクトリスト

    private GameObject stageImage;

	private float frontPlayerPosX;	//一番前のプレイヤー位置
	private float frontEnemyPosX;	//一番前のエネミー位置
	public bool bossMove = false; 	// ボスの登場許可フラグ

	/// <summary>
	/// Indexed by party slot 0–4 as created in SetUp; a slot is null when that party slot is empty,
	/// and objects stay here while inactive so AlivePlayer can reactivate them.
	/// </summary>
	private GameObject[] AlivePlayers = new GameObject[5];
	/// <summary>
	/// Per-slot countdown of ChangeRebornCount calls left before a downed player comes back.
	/// </summary>
	private int[] playerreborncountlist = new int[5] { REBORN_NEED_COUNT, REBORN_NEED_COUNT, REBORN_NEED_COUNT, REBORN_NEED_COUNT, REBORN_NEED_COUNT };

	/// <summary>
	/// Seconds gathered toward the next normal enemy spawn; MakeNomalEnemy adds to it and spends
	/// it.
	/// </summary>
	float timer = 0;
	/// <summary>
	/// Alternates spawns between the two normal enemy types when a second type is set.
	/// </summary>
	bool makeEnemySwitch;	
	
	void Awake()
	{
	 	// Instance is non-null only once a DataTable's Awake has run.
	 	table = DataTable.Instance;

        stageImage = transform.Find("Texture_Stage").gameObject;
	}

	public IEnumerator SetUp()
	{
		// Update skips camera movement while cameracontroller is null.
		cameracontroller = table.GetQuizScript().transform.GetComponent<CameraController>();
		charaMaker = this.gameObject.GetComponent<CharaMaker>();

		// Enemy setup runs first, so flontEnemyPivotValue already holds its base or boss value
		// when the players appear.
		yield return StartCoroutine(EnemySetUp());

		for (int i = 0; i < 5; i++)
		{
			// MakePlayer returns null for empty slots, so both collections can hold null here;
			// Update rebuilds playerobjs from tagged objects on every frame.
			AlivePlayers[i] = charaMaker.MakePlayer(i);
			playerobjs.Add(AlivePlayers[i]);
		}

		// The player base is placed only outside endless mode, at x -700, mirroring the enemy base
		// at x 700.
		if (!table.GetEndressMode())
		{
			GameObject baseobj = transform.Find("PlayerBase").gameObject;
			if (baseobj != null)
			{
                baseobj.transform.parent = transform;
                baseobj.transform.localPosition = new Vector3(-700, -60, 0);
				baseobj.transform.localScale = new Vector3(252, 312, 1);
				baseobj.SendMessage("SetHp", table.playerbasehp);
            }
		}

		yield return 0;
	}

	public IEnumerator EnemySetUp()
	{
		if(table.enemybasehp > 0)
		{
			charaMaker.MakeBase("EnemyBase", 700, table.enemybasehp);
			flontEnemyPivotValue = 700;
		}

		if(table.bossstate1.num != 0)
		{
			boss01Object = charaMaker.MakeBoss01(boss01Object);
			flontEnemyPivotValue = 1500;
		}

		yield return 0;
	}
	
	void Update()
	{
		// While either DataTable flag is set, nothing moves and the spawn timer does not advance.
		if(table.GetStop()) return;
		
		if(table.GetGameEnd()) return;

        MakeNomalEnemy();

		// Sorting first makes index 0 the frontmost living player for the motion loop below.
		ChangePleyerPosNum();

		/* プレイヤーのモーション遷移制御 */
		
		float playerpivot = -700;
		// Last frame's nearest enemy x; the front player stops 220 short of it.
		float enemypivot = frontEnemyPosX;
		for(int i = 0; i < playerobjs.Count; i++)
		{
            PlayerMotionController player = playerobjs[i].GetComponent<PlayerMotionController>();
            ObjectMoveController objMove = playerobjs[i].GetComponent<ObjectMoveController>();

			if(player.CheckAlive())
			{
				if(i == 0)
				{
                    // The front player walks while it is more than 220 left of the nearest enemy
                    // and left of x 620; for example, an enemy at 500 lets it walk until x reaches
                    // 280.
                    if(playerobjs[0].transform.localPosition.x < enemypivot - 220
                        && playerobjs[0].transform.localPosition.x < 620)
                    {
                        if(player.CheckMotionIdle())
						{
							player.StartMotionWalk();
						}
                    }
                    else
                    {
                        if(player.CheckMotionWalk())
						{
							player.StartMotionIdle();
						}
                    }

                    
					if(playerpivot < playerobjs[0].transform.localPosition.x)
					{
						playerpivot = playerobjs[0].transform.localPosition.x;
					}
				}
				else
				{
                    // Each follower walks until it is within 80 of the player ahead, which keeps
                    // the column spaced; if the player ahead reports not alive, it walks
                    // regardless of distance.
                    PlayerMotionController frontPlayer = playerobjs[i -1].GetComponent<PlayerMotionController>();
					if(frontPlayer.CheckAlive())
					{
					    if(playerobjs[i].transform.localPosition.x < playerobjs[i - 1].transform.localPosition.x - 80)
					    {
					        if(player.CheckMotionIdle())
					        {
							    player.StartMotionWalk();
						    }
					    }
					    else
					    {
						    if(player.CheckMotionWalk())
						    {
							    player.StartMotionIdle();
						    }
					    }
					}
					else
					{
						if(player.CheckMotionIdle())
						{
							player.StartMotionWalk();
						}
					}
				}
			}

            // Movement follows the motion state, so a player moves only while its walk motion
            // plays.
            if(player.CheckMotionWalk()) 
            {
                objMove.SetMove(true);  
            }
            else
            {
                objMove.SetMove(false);
            }

			// playerpivot ends as the largest x among the listed players, starting from -700.
			if(playerpivot < playerobjs[i].transform.localPosition.x)
			{
				playerpivot = playerobjs[i].transform.localPosition.x;
			}
		}
			
		

		if(cameracontroller != null)
		{
			cameracontroller.AutoChangeCameraPosX(playerpivot, Time.deltaTime);
		}



		/* 通常敵のモーション遷移制御 */

		enemypivot = flontEnemyPivotValue;
		
		// Normal enemies of both types, then the bosses, fold into enemypivot, which ends as the
		// smallest x among living enemies.
		foreach(GameObject enemy in enemy01objs)
		{
            enemypivot = MoveEnemy(enemy, enemypivot);
		}

		foreach(GameObject enemy in enemy02objs)
		{
            enemypivot = MoveEnemy(enemy, enemypivot);
				
		}


		/* ボスのモーション遷移制御 */
        
		if(bossMove)
		{
			// Bosses move only after bossMove is set; the second boss moves only once it exists
			// and the first boss is inactive.
			if(boss01Object != null)
			{
				enemypivot = MoveEnemy(boss01Object, enemypivot);
		    }

			if(boss01Object != null && boss02Object != null)
			{
				if(!boss01Object.activeSelf)
				{
						enemypivot = MoveEnemy(boss02Object, enemypivot);
				}
			}
		}
		else
		{
			// Bosses start moving once the front player was past x 280 in the previous frame, and
			// nothing here clears the flag again.
			if(frontPlayerPosX > 280)
			{
				bossMove = true;
			}
		}



		// Stored for next frame's checks and for the getters.
		frontPlayerPosX = playerpivot;
		frontEnemyPosX = enemypivot;
	}

	private float MoveEnemy(GameObject obj, float posx_frontenemy)
	{
		// A null entry leaves the running minimum unchanged.
		if(obj == null) 
        {
            return posx_frontenemy;
        }

		EnemyMotionController enemy = obj.GetComponent<EnemyMotionController>();
        EnemyPositionController enemyPos = obj.GetComponent<EnemyPositionController>();

        if(enemy.CheckAlive())
        {	
            // An enemy walks while last frame's front player is more than 220 to its left and the
            // enemy itself is right of x -620; otherwise it idles. For example, an enemy at 500
            // with the front player at 300 fails 300 < 280 and stops.
            if(frontPlayerPosX < obj.transform.localPosition.x - 220
                && - 700 < obj.transform.localPosition.x - 80)
            {
                if(enemy.CheckMotionIdle())
                {
                    enemy.StartMotionWalk();
                }
            }
            else
            {
                if(enemy.CheckMotionWalk())
                {
                    enemy.StartMotionIdle();
                }
            }

            // Running minimum, so the return value is the x of the leftmost living enemy seen so
            // far.
            if(posx_frontenemy > obj.transform.localPosition.x)
            {
                posx_frontenemy = obj.transform.localPosition.x;
            }     
        }


        // Dead enemies skip the checks above but still have their movement set from their current
        // motion.
        if(enemy.CheckMotionWalk())
        {
            enemyPos.SetMove(true);
        }
        else
        {
            enemyPos.SetMove(false);
        }
			
		return posx_frontenemy;
	}

    // 通常エネミーの生成
	private void MakeNomalEnemy()
	{
		// timer is increased after this check, so a spawn happens on the frame after the gathered
		// time passes one second.
		if(timer > 1)
		{
			if(table.enemystate2.num > 0)
			{
				// With a second type set, spawns alternate between the types; the switch flips
				// even when a spawn fails, so a full pool of one type passes the next turn to the
				// other.
				if(makeEnemySwitch)
				{	
					if(charaMaker.MakeNomalEnemy2(enemy02objs)) 
					{
						// Only a successful spawn spends one second; a failed one leaves timer
						// above 1, so another spawn is tried on every frame.
						timer--;
					}
					makeEnemySwitch = false;
				}
				else
				{
					if(charaMaker.MakeNomalEnemy1(enemy01objs)) 
					{
						timer--;
					}
					makeEnemySwitch = true;
				}	
			}
			else
			{
				if(charaMaker.MakeNomalEnemy1(enemy01objs)) 
				{
					timer--;
				}
			}

			if(timer > 2) //重い時用
			{
				// A large backlog is cut to its fractional part, for example 3.4 becomes 0.4, so
				// several enemies are not spawned in quick succession.
				timer %= 1;
			}
		}

		timer += Time.deltaTime;
	}

    // ボスを来させる
	public void ChangeBoss()
	{
		// Nothing is made while the second boss number is 0, which is the value EnemyStatusReset
		// sets.
		if(table.bossstate2.num != 0)
		{
			// Passing the current field lets CharaMaker reactivate the existing boss instead of
			// making a new one.
			boss02Object = charaMaker.MakeBoss02(boss02Object);
		}
	}
	
    // プレイヤーの位置の順序を変える
    public void ChangePleyerPosNum()
    {
        playerobjs.Clear();
        // FindGameObjectsWithTag returns only active objects, so deactivated players drop out
        // here.
        playerobjs.AddRange(GameObject.FindGameObjectsWithTag("GamePlayer"));

        bool isFinish = false;

        // From the end, so a removal does not skip the ally after it.
        for(int i = playerobjs.Count - 1; i >= 0; i--)
        {
            PlayerMotionController player = playerobjs[i].transform.GetComponent<PlayerMotionController>();
            if(!player.CheckAlive())
            {
                playerobjs.Remove(playerobjs[i]);
            }
        }

        // Bubble sort by x, descending, repeated until a pass makes no swap; afterwards index 0 is
        // the frontmost player.
        while(!isFinish)
        {
            isFinish = true;

            for(int ii = 0; ii < playerobjs.Count - 1; ii++)
            {
                if(playerobjs[ii].transform.localPosition.x < playerobjs[ii + 1].transform.localPosition.x)
                {
                    GameObject temp;

                    temp = playerobjs[ii];
                    playerobjs[ii] = playerobjs[ii + 1];
                    playerobjs[ii + 1] = temp;

                    isFinish = false;
                }
            }
        }

        for(int i = 0; i < playerobjs.Count; i++)
		{
		    // Names containing "f" get a fixed depth of -3; the others get -9 plus their position,
		    // so the front player is at -9 and the fifth at -5.
		    if(playerobjs[i].name.IndexOf("f") != -1)
            {
                playerobjs[i].transform.SetLocalPositionZ(-3f);  
            }
            else
            {
                playerobjs[i].transform.SetLocalPositionZ(-9 +i);
            }
        }
    }
	// プレイヤーオブジェクトを返す
    public GameObject GetPlayerObjSelectPos(int num)
    {
        // Position 0 is the frontmost living player; a position past the end gives null.
        if(num < playerobjs.Count)
        {
            return playerobjs[num];
        }

        return null;
    }

	// なんかこの位置にいるキャラのキャラ番号を返す
    public int GetPlayerCharaNumSelectPos(int num)
    {
        if(num < playerobjs.Count)
        {

            // Reads the one character after "Player", which CharaMaker sets to the party slot; for
            // example, "Player3f" gives slot 3.
            int arridx = int.Parse(playerobjs[num].name.Substring(6, 1));
            return table.playerstatelist[arridx].num;
        }

        return 0;
    }

	public void SetPlayerObject(GameObject[] objs)
	{
		// Copies in front-to-back order; objs must have room for every listed player.
		for(int i = 0; i < playerobjs.Count; i++)
		{
			objs[i] = playerobjs[i];
		}
	}


	public int GetPlayerNum()
	{
		return playerobjs.Count;
	}

	public float GetPosX_FrontPlayer()
	{
		return frontPlayerPosX;
	}

	public float GetPosX_FrontEnemy()
	{
		return frontEnemyPosX;
	}

    public void ChangeStageImage(int num)
    {
		// The path is main_bg_0 plus num, so 3 loads Images/main_bg_03; if the asset is not a
		// Material, mat is null.
		Material mat = Resources.Load("Images/main_bg_0" + num ) as Material;
		stageImage.renderer.material = mat;
		mat = null;	

		if(num == 6)
        {
            stageImage.transform.SetLocalPositionY (60);
        }
    }

	public void ChangeEndressStageImage()
	{
		// Range with int arguments excludes the maximum, so num is 1, 2 or 3.
		int num = UnityEngine.Random.Range(1, 4);
		Material mat = Resources.Load("Images/endress_bg_0" + num ) as Material;
		stageImage.renderer.material = mat;
		mat = null;			
	}

	public void StartMortionWinAllChara()
	{
		
		for(int i = 0; i < playerobjs.Count; i++)
		{
			// DontRequireReceiver lets players without a StartMotionWin handler pass silently.
			playerobjs[i].SendMessage( "StartMotionWin",SendMessageOptions.DontRequireReceiver);
		}
	}

	public void BootPlayerMoveSpeed(float num)
    {
        for(int i = 0; i < playerobjs.Count; i++)
        {
            // Reaches only the players in playerobjs, that is, those alive at the last sort.
            playerobjs[i].GetComponent<ObjectMoveController>().SetBootSpeed(num);
        }

    }

	public void BootEnemyMoveSpeed(float num)
    {
		List<GameObject> bufferobjs = new List<GameObject>();
        // The tag lookup finds only active objects, so inactive enemies are not changed.
        bufferobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy"));
        bufferobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy2"));
		bufferobjs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemyBoss"));

		foreach(GameObject enemy in bufferobjs)
		{
			enemy.GetComponent<EnemyPositionController>().ChangeBootSpeed(num);
		}
    }

	public IEnumerator RandomRebornPlayer()
	{
		bool reborn = false;
		int charaposnum = 0;
		// Waits as long as all five slots are in the sorted list, that is, until a player is down.
		while(playerobjs.Count == AlivePlayers.Length)
		{
			yield return null;
		}

		while(!reborn)
		{
			// Tries one random slot from 0 to 4 per frame until AlivePlayer revives one; empty or
			// active slots fail and another slot is drawn.
			charaposnum = UnityEngine.Random.Range(0, 5);

			reborn = AlivePlayer(charaposnum);

			if(reborn)
			{
                // The revived slot's skill button slider is set to full.
                GameObject.Find("Button_Skill" + charaposnum).SendMessage("ChangeHPSlider",1);
			}

			yield return null;
		}
		yield return 0;
	}

    // 生き返らせる
	public bool AlivePlayer(int i)
	{
		// Only a slot holding an object that is currently inactive can be revived; any other slot
		// returns false and changes nothing.
		if(AlivePlayers[i] != null && AlivePlayers[i].activeSelf == false)
		{
			DataTable.Instance.GetEndressScript().PlayerUp();
			AlivePlayers[i].SetActive(true);
			AlivePlayers[i].transform.parent = transform;
			// The same spot where MakePlayer places new players, off the left side.
			AlivePlayers[i].transform.localPosition = new Vector3(-1200, -55, -1);
			AlivePlayers[i].transform.localScale = new Vector3(1, 1, 1);

			PlayerMotionController player = AlivePlayers[i].transform.GetComponent<PlayerMotionController>();
			// Restores the slot's stats from DataTable, including full hp.
			player.SetData(table.playerstatelist[i].num, table.playerstatelist[i].name, table.playerstatelist[i].hp, table.playerstatelist[i].atk);

			AlivePlayers[i].GetComponent<ObjectMoveController>().SetUp();
			return true;
		}
		return false;
	}

    // 蘇生カウント
	public void ChangeRebornCount()
	{
		
		for(int i = 0; i < table.playerstatelist.Length; i++)
		{
			// Empty slots (num 0) are skipped.
			if(table.playerstatelist[i].num != 0)
			{
				string charaname = "Player" + i;
				// Rebuilds the name MakePlayer gave, with the same "f" suffix for 17.
				if(table.playerstatelist[i].num == 17)
				{
					charaname += "f";
				}
				GameObject objtemp = GameObject.Find(charaname);
				// GameObject.Find sees only active objects, so null means this slot's player is
				// currently down.
				if(objtemp == null)
				{
					playerreborncountlist[i]--;

					charaname = "Button_Skill" + i;
					objtemp = GameObject.Find(charaname);
					
					// The slider shows progress toward revival: after the first call the counter
					// is 4, giving (5 - 4) / 5 = 0.2, and at 0 it reaches 1.0.
					float num = (REBORN_NEED_COUNT - playerreborncountlist[i]) / (float)REBORN_NEED_COUNT;
					objtemp.SendMessage("ChangeHPSlider",num);
					

					if(playerreborncountlist[i] <= 0)
					{
						AlivePlayer(i);
						// The counter is reset only by a revival made here.
						playerreborncountlist[i] = REBORN_NEED_COUNT;
					}
				}
			}
		}
	}
}
