/*
 * Creates or reuses the game's characters from prefabs under the Resources path Prefabs/Game/,
 * parents each one under this object and fills its stats from DataTable. CharaController calls it
 * once in SetUp for bases, bosses and players, and on spawn ticks for normal enemies. Enemies and
 * bosses are pooled: an inactive object is reset and reactivated before a new one is instantiated,
 * and normal enemies are capped by maxcount. The object names and tags set here are what
 * CharaController searches by.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ファイル名: CharaMaker.cs
/// 概要: キャラ作成
/// </summary>

/*
 * [概要]
 * キャラクターを作成するクラス
 * 
 * [使用方法]
 * 作成したキャラクターをCharaControllerクラスから生成する
 */
 
 
// キャラクターの作成クラス 
public class CharaMaker : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Start, so the methods that read stats must not run before this component's
	/// Start.
	/// </summary>
	private DataTable table;

	private string resourcesRootName = "Prefabs/Game/";


	private void Start()
	{
		table = DataTable.Instance;
	}

	// 拠点作成
	public GameObject MakeBase(string baseName, float xPos, float baseHp)
    {
        GameObject gameOBJ;

        // Loaded by name, so baseName must match a prefab under Prefabs/Game/; the object also
        // takes that name.
        UnityEngine.Object prefab = Resources.Load( resourcesRootName + baseName );
		gameOBJ = Instantiate(prefab) as GameObject;
		prefab = null;

        gameOBJ.name = baseName;
		gameOBJ.transform.parent = transform;
		gameOBJ.transform.localPosition = new Vector3(xPos, -60, 0);
		// AliveBase and the player base in CharaController use the same height and scale.
		gameOBJ.transform.localScale = new Vector3(252, 312, 1);

		// SendMessage without options reports an error if nothing on the base handles SetHp.
		gameOBJ.SendMessage("SetHp", baseHp);
        return gameOBJ;
    }

    // 生き返らせる拠点
    public void AliveBase(GameObject baseObj, float xPos, float baseHp)
    {
        // Reuses an existing base: it is reactivated at xPos and its hp refilled, with nothing
        // loaded.
        baseObj.SetActive(true);
        baseObj.transform.localPosition = new Vector3(xPos, -60, 0);
		baseObj.transform.localScale = new Vector3(252, 312, 1);
		baseObj.SendMessage("SetHp", baseHp);
    }


	// ボスの作成
	public GameObject MakeBoss01(GameObject bossObject)
	{
        // A boss passed in is reset in place: reactivated at x 1200, stats reapplied and movement
        // SetUp called, and the same object is returned.
        if(bossObject != null)
        {
            bossObject.SetActive(true);
            bossObject.transform.localPosition = new Vector3(1200, -55, -2);
            bossObject.transform.localScale = new Vector3(1, 1, 1);

            EnemyMotionController enemy = bossObject.transform.GetComponent<EnemyMotionController>();
            EnemyPositionController enemyPos = bossObject.transform.GetComponent<EnemyPositionController>();

            enemy.SetData(table.bossstate1.num, table.bossstate1.name, table.bossstate1.hp, table.bossstate1.atk, true);
			enemyPos.SetBootSpeed(table.bossstate1.movespeed);
            enemyPos.SetUp();

            return bossObject;
        }

        // On the first call a new object comes from the shared Enemy prefab and is marked as a
        // boss by the true flag in SetData and by the GameEnemyBoss tag that BootEnemyMoveSpeed
        // searches.
        UnityEngine.Object prefab = Resources.Load( resourcesRootName + "Enemy");
        bossObject = Instantiate(prefab) as GameObject;
        prefab = null;

        bossObject.name = "GameEnemyBoss1";
        bossObject.tag = "GameEnemyBoss";
        bossObject.transform.parent = transform;
		bossObject.transform.localPosition = new Vector3(1200, -55, -2);
		bossObject.transform.localScale = new Vector3(1, 1, 1);

        EnemyMotionController enemy_1 = bossObject.transform.GetComponent<EnemyMotionController>();
        EnemyPositionController enemyPos_1 = bossObject.transform.GetComponent<EnemyPositionController>();

        enemy_1.SetData(table.bossstate1.num, table.bossstate1.name, table.bossstate1.hp, table.bossstate1.atk, true);
		enemyPos_1.SetBootSpeed(table.bossstate1.movespeed);
        return bossObject;
	}

	/// <summary>
	/// Same as MakeBoss01 but with bossstate2 and the name GameEnemyBoss2.
	/// </summary>
	public GameObject MakeBoss02(GameObject bossObject)
	{
        if(bossObject != null)
        {
            bossObject.SetActive(true);
            bossObject.transform.localPosition = new Vector3(1200, -55, -2);
            bossObject.transform.localScale = new Vector3(1, 1, 1);

            EnemyMotionController enemy = bossObject.transform.GetComponent<EnemyMotionController>();
            EnemyPositionController enemyPos = bossObject.transform.GetComponent<EnemyPositionController>();

            enemy.SetData(table.bossstate2.num, table.bossstate2.name, table.bossstate2.hp, table.bossstate2.atk, true);
			enemyPos.SetBootSpeed(table.bossstate2.movespeed);
            enemyPos.SetUp();

            return bossObject;
        }

        UnityEngine.Object prefab = Resources.Load( resourcesRootName + "Enemy");
        bossObject = Instantiate(prefab) as GameObject;
        prefab = null;

        bossObject.name = "GameEnemyBoss2";
        bossObject.tag = "GameEnemyBoss";
        bossObject.transform.parent = transform;
		bossObject.transform.localPosition = new Vector3(1200, -55, -2);
		bossObject.transform.localScale = new Vector3(1, 1, 1);

        EnemyMotionController enemy_1 = bossObject.transform.GetComponent<EnemyMotionController>();
        EnemyPositionController enemyPos_1 = bossObject.transform.GetComponent<EnemyPositionController>();

        enemy_1.SetData(table.bossstate2.num, table.bossstate2.name, table.bossstate2.hp, table.bossstate2.atk, true);
		enemyPos_1.SetBootSpeed(table.bossstate2.movespeed);
        return bossObject;
	}

    // プレイヤーの生成
	public GameObject MakePlayer(int i)
		{
        // A slot whose number is 0 yields null and no object.
        if(table.playerstatelist[i].num != 0)
        {
            string charaname = "Player"+ i;
            UnityEngine.Object prefab = Resources.Load( resourcesRootName + "Player");
            GameObject gameOBJ = Instantiate(prefab) as GameObject;
            prefab = null;
         
            // The name is Player plus the slot index, with "f" when the number is 17;
            // CharaController reads the slot from character 6 and rebuilds this name to find the
            // player.
            gameOBJ.name= charaname;
            if(table.playerstatelist[i].num == 17)
            {
                gameOBJ.name += "f";
            }
			gameOBJ.transform.parent = transform;
		    // New players start at x -1200, left of the player base at -700, and walk in.
		    gameOBJ.transform.localPosition = new Vector3(-1200, -55, -1);
		    gameOBJ.transform.localScale = new Vector3(1, 1, 1);

            PlayerMotionController player = gameOBJ.transform.GetComponent<PlayerMotionController>();
		    player.SetData(table.playerstatelist[i].num, table.playerstatelist[i].name, table.playerstatelist[i].hp, table.playerstatelist[i].atk);
			
            return gameOBJ;
        }

        return null;
	}

    // 通常敵の生成
    public bool MakeNomalEnemy1(List<GameObject> enemy01objs)
    {
		// Reuse comes first: the first inactive enemy in the list is reset to the spawn point at x
		// 1200 and gets fresh stats and a movement SetUp.
		foreach(GameObject emy in enemy01objs)
        {
            if(!emy.activeSelf)
            {
                emy.SetActive(true);
                emy.transform.localPosition = new Vector3(1200, -55, -1);
				emy.transform.localScale = new Vector3(1, 1, 1);

                EnemyMotionController enemy = emy.transform.GetComponent<EnemyMotionController>();
                EnemyPositionController enemyPos = emy.transform.GetComponent<EnemyPositionController>();

                enemy.SetData(table.enemystate1.num, table.enemystate1.name, table.enemystate1.hp, table.enemystate1.atk);
                enemyPos.SetBootSpeed(table.enemystate1.movespeed);
                emy.GetComponent<EnemyPositionController>().SetUp();

				return true;
            }
        }

        UnityEngine.Object prefab = Resources.Load( resourcesRootName + "Enemy");
		// A new enemy is made only when no pooled one is free and the list is below maxcount; with
		// maxcount 3 and three active enemies the method returns false and CharaController keeps
		// its timer.
		if(enemy01objs.Count < table.enemystate1.maxcount)
		{
			GameObject gameOBJ = Instantiate(prefab) as GameObject;
            // Added to the caller's list, CharaController's pool, so later calls can reuse it.
            enemy01objs.Add(gameOBJ);
            prefab = null;

            gameOBJ.name= "Enemy1";
            // This tag is what BootEnemyMoveSpeed looks up.
            gameOBJ.tag = "GameEnemy";
			gameOBJ.transform.parent = transform;
		    gameOBJ.transform.localPosition = new Vector3(1200, -55, -1);
			gameOBJ.transform.localScale = new Vector3(1, 1, 1);

            EnemyMotionController enemy = gameOBJ.transform.GetComponent<EnemyMotionController>();
            EnemyPositionController enemyPos = gameOBJ.transform.GetComponent<EnemyPositionController>();

            enemy.SetData(table.enemystate1.num, table.enemystate1.name, table.enemystate1.hp, table.enemystate1.atk);
            enemyPos.SetBootSpeed(table.enemystate1.movespeed);


			return true;
		}

        prefab = null;
		return false;
    }

    /// <summary>
    /// Same pooling as MakeNomalEnemy1, with enemystate2, the name Enemy2 and the tag GameEnemy2.
    /// </summary>
    public bool MakeNomalEnemy2(List<GameObject> enemy02objs)
    {
		foreach(GameObject emy in enemy02objs)
        {
            if(!emy.activeSelf)
            {
                emy.SetActive(true);
                emy.transform.localPosition = new Vector3(1200, -55, -1);
				emy.transform.localScale = new Vector3(1, 1, 1);

                EnemyMotionController enemy = emy.transform.GetComponent<EnemyMotionController>();
                EnemyPositionController enemyPos = emy.transform.GetComponent<EnemyPositionController>();

                enemy.SetData(table.enemystate2.num, table.enemystate2.name, table.enemystate2.hp, table.enemystate2.atk);
                enemyPos.SetBootSpeed(table.enemystate2.movespeed);
                emy.GetComponent<EnemyPositionController>().SetUp();

				return true;
            }
        }

		UnityEngine.Object prefab = Resources.Load( resourcesRootName + "Enemy");
		if(enemy02objs.Count < table.enemystate2.maxcount)
		{
			GameObject gameOBJ = Instantiate(prefab) as GameObject;
            enemy02objs.Add(gameOBJ);
            prefab = null;

            gameOBJ.name= "Enemy2";
            gameOBJ.tag = "GameEnemy2";
			gameOBJ.transform.parent = transform;
		    gameOBJ.transform.localPosition = new Vector3(1200, -55, -1);
			gameOBJ.transform.localScale = new Vector3(1, 1, 1);

            EnemyMotionController enemy = gameOBJ.transform.GetComponent<EnemyMotionController>();
            EnemyPositionController enemyPos = gameOBJ.transform.GetComponent<EnemyPositionController>();

            enemy.SetData(table.enemystate2.num, table.enemystate2.name, table.enemystate2.hp, table.enemystate2.atk);
            enemyPos.SetBootSpeed(table.enemystate2.movespeed);
			return true;
		}

        prefab = null;
		return false;
    }
}
