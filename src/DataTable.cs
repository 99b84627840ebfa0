/*
 * Holds the match settings shared by the game scripts: references to the quiz, character and
 * endless-mode controllers, base hp, boss and enemy stats, and the five player slots. A single
 * instance registers itself in Awake, where it also loads the saved mode and progress from
 * GlobalGameData, and other scripts reach it through Instance. The stop and game-end flags kept
 * here halt CharaController's Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ファイル名: DataTable_.cs
/// 概要: ゲームデータ
/// </summary>

// キャラクターの種類
[Serializable()]
public class CharaStatus
{
	public string name;		// キャラ名
	/// <summary>
	/// A num of 0 marks an absent slot or unit for CharaController and CharaMaker.
	/// </summary>
	public int num;			// キャラ番号
	public float hp;		// キャラHP
	public float atk;		// 攻撃力
	public float movespeed;	// 移動速度
	/// <summary>
	/// Upper bound on the pooled normal enemies of this type.
	/// </summary>
	public int maxcount;	// 画面上出現数
	public int possitionnum;// 初期位置用
}

public class DataTable : MonoBehaviour 
{
	public QuizController quizController;
	public CharaController charaController;
	public EndressMode endressController;
	[SerializeField]
	private bool endressMode = false;

	[SerializeField]
	private int episodeNum = 0;
	[SerializeField]
	private int stageNum = 0;
	[SerializeField]
	private int quizMode = 0;

	[SerializeField]
	private bool stopFlag = false;
	[SerializeField]
	private bool gameendflag = false;

    // 基地ステータスの格納
	public float playerbasehp = 0;
	public float enemybasehp = 0;
	public CharaStatus bossstate1;
	public CharaStatus bossstate2;

	public CharaStatus enemystate1;
	public CharaStatus enemystate2;

	/// <summary>
	/// Five player slots, indexed like AlivePlayers in CharaController.
	/// </summary>
	public CharaStatus[] playerstatelist = new CharaStatus[5];

	[SerializeField]
	private List<bool> StageChargeList = new List<bool>();

	private static DataTable instance_ = null;

	public static DataTable Instance
	{
		get
		{
			// Reading this before any DataTable has woken logs a warning and returns null.
			if(instance_ == null)
			{
				Debug.LogWarning("Instance Null");
			}

			return instance_;
		}
	}

	void Awake()
	{
		// The first DataTable to wake stays the instance; later ones still run but are not
		// registered.
		if(instance_ == null)
		{
			instance_ = this;
		}
		print("asd");
		endressMode = GlobalGameData.LoadEndressMode();
		if(endressMode)
		{
			// Endless mode adds eight entries: index 0 is true, and indices 1 to 7 come from
			// LoadChargeGame.
			StageChargeList.Add(true);
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.arabasta"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.skypiea"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.waterseven"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.thrillerbark"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.marineford"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.fishmanisland"));
			StageChargeList.Add(GlobalGameData.LoadChargeGame("com.elrira.spmoja008.punkhazard"));
		}
		else
		{
			// Episode, stage and quiz mode are loaded only outside endless mode.
			episodeNum = GlobalGameData.LoadEpisodeNum();
			stageNum = GlobalGameData.LoadStageNum();
			quizMode = GlobalGameData.LoadQuizModeNum();
		}
	}

	void Start()
	{

	}

	public QuizController GetQuizScript()
	{
		// Each script getter logs a warning and returns null when its reference was not assigned.
		if(quizController != null)
		{
			return quizController;
		}

		Debug.LogWarning("Non Script QuizController.");

		return null;
	}

	public CharaController GetCharaScript()
	{
		if(charaController != null)
		{
			return charaController;
		}

		Debug.LogWarning("Non Script CharaController.");

		return null;
	}

	public EndressMode GetEndressScript()
	{
		if(endressController != null)
		{
			return endressController;
		}

		Debug.LogWarning("Non Script EndressMode.");

		return null;
	}

	public bool GetEndressMode()
	{
		return endressMode;
	}

	public bool GetStageCharge(int index)
	{
		return StageChargeList[index];
	}

	public int GetEpisodeNum()
	{
		return episodeNum;
	}
	
	public int GetStageNum()
	{
		return stageNum;
	}

	public int GetQuizmode()
	{
		return quizMode;
	}

	public void SetStop(bool bStop)
	{
		stopFlag = bStop;
	}

	public bool GetStop()
	{
		return stopFlag;
	}

	public void SetGameEnd(bool end)
	{
		gameendflag = end;

	}

	public bool GetGameEnd()
	{
		return gameendflag;
	}

    public void EnemyStatusReset()
    {
        // With num 0, CharaController builds no bosses and spawns no type-2 enemies; with maxcount
        // 0 no new normal enemy is instantiated, though pooled ones can still be reused. The hp
        // fields of the statuses are left as they are.
        enemybasehp = 0;

        bossstate1.name = null;
        bossstate1.num = 0;

        bossstate1.atk = 0;
        bossstate1.movespeed = 0;

        bossstate1.maxcount = 0;
        bossstate1.possitionnum = 0;

        bossstate2.name = null;
        bossstate2.num = 0;

        bossstate2.atk = 0;
        bossstate2.movespeed = 0;

        bossstate2.maxcount = 0;
        bossstate2.possitionnum = 0;

        enemystate1.name = null;
        enemystate1.num = 0;

        enemystate1.atk = 0;
        enemystate1.movespeed = 0;

        enemystate1.maxcount = 0;
        enemystate1.possitionnum = 0;

        enemystate2.name = null;
        enemystate2.num = 0;

        enemystate2.atk = 0;
        enemystate2.movespeed = 0;

        enemystate2.maxcount = 0;
        enemystate2.possitionnum = 0;
    }
}
