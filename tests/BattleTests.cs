// Battle (jobs 13 to 16 and TimerController of 19): LoadGame, Game and Result with the quiz and character panels,
// driven by typed lines as the start drives them; then the rules the battle rests on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>Boots with the battle tutorials closed, saves what the stage dialog saves, and loads the level.</summary>
	static string Play(int episode, int stage, string mode, bool endless = false, string level = "Game", string wait = "wait 0.5")
	{
		TestGame.Load(level, () =>
		{
			// Both tutorial flags are set to 1 before the level loads, so no tutorial panel covers
			// the battle the test taps through.
			PlayerPrefs.SetInt("gameTutorial", 1);
			PlayerPrefs.SetInt("endressTutorial", 1);
			GlobalGameData.SaveEpisodeNum(episode);
			GlobalGameData.SaveStageNum(stage);
			GlobalGameData.SaveQuizModeNum(mode);
			GlobalGameData.SaveEndressMode(endless);
			// A fixed seed makes every run draw the same random sequence, so question numbers and
			// enemy picks repeat between runs.
			UnityEngine.Random.seed = 1;
		});
		return TestGame.Run(wait);
	}

	static T Of<T>(string path) { return TestGame.Find(path).GetComponent<T>(); }
	static QuizController Quiz { get { return Of<QuizController>("Panel_QuizGame"); } }

	/// <summary>What a player taps next: the right answer, the SP3 panel, an OK SP1 panel, the lowest SP2 panel.</summary>
	static GameObject Target(bool answers = true)
	{
		var shown = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
		// The order is the priority: the first name with a shown match wins. With answers false,
		// Skip(1) drops Button_Ans0, so only SP panels are tapped.
		foreach (string t in new[] { "Button_Ans0", "Button_SP3(Clone)", "command_button_ok", "command_button01", "command_button02", "command_button03" }.Skip(answers ? 0 : 1))
		{
			// A target matches either by its own object name or by the sprite name of its
			// Background child, because the SP command buttons are told apart only by their
			// sprite.
			GameObject go = shown.FirstOrDefault(g => g.name == t || g.transform.Find("Background")?.GetComponent<UISprite>()?.spriteName == t);
			if (go != null) return go;
		}
		return null;
	}

	/// <summary>Plays right (answers and SP panels) until done or the seconds of play run out; returns the log.</summary>
	static string Fight(Func<bool> done, float seconds)
	{
		string log = "";
		// Each pass taps once and runs 0.3 s, so seconds=150 allows up to 500 taps; done is
		// checked before every pass, so a fight already over taps nothing.
		for (float t = 0; t < seconds && !done(); t += 0.3f)
		{
			GameObject go = Target();
			if (go != null) UICamera.Tap(go);
			log += TestGame.Run("wait 0.3");
		}
		// Fails with the time limit in the message when the loop ran out instead of reaching done.
		Assert.True(done(), "not done in " + seconds + " s");
		return log;
	}

	[Fact]
	public void BattleLoadsAsksQuizzesAttacksUsesSkillAndSPAndClearsTheStage()
	{
		// A wait of only 0.07 s catches LoadGame mid-load, while its loading bar is still up.
		string log = Play(1, 1, "easy", level: "LoadGame", wait: "wait 0.07");
		Assert.Contains("LoadLevel Game", log);
		Assert.NotNull(TestGame.Find("Panel_Loading/LoadingBar"));
		string screen = TestGame.Run("wait 0.5", "screen");
		Assert.Null(TestGame.Find("Panel_Loading"));
		Assert.Contains("EpisodeName sprite=\"name_ep01\"\n    StageName sprite=\"stage_level01\"\n    StageMode sprite=\"stage_easy\"", screen);
		Assert.Contains("playing=BGM_01_Rookie_Intro", screen);
		float x = TestGame.Find("Player0").transform.localPosition.x;

		screen = TestGame.Run("wait 1.5", "screen");
		// After 1.5 s more the first ally has walked over 200 units to the right.
		Assert.True(TestGame.Find("Player0").transform.localPosition.x > x + 200);
		Assert.Matches("Label_Question text=\"Question 1-\\d+\"", screen);
		Assert.Matches("Button_Ans0\n *Label text=\"Right 1-\\d+\"\n *Button_Ans1\n *Label text=\"Wrong", screen);
		screen = TestGame.Run("tap Button_Ans0", "wait 0.3", "screen");
		Assert.Contains("sprite sprite=\"correct_effect\"", screen);
		Assert.Contains("playing=SE_04_Correct", screen);
		Assert.True(Of<UISprite>("Slider_SPGage/Foreground").fillAmount > 0);

		// The skill button fills in 20 s; its cut-in runs on frozen time, then its damage reaches the enemy base.
		log = Fight(() => TestGame.Find("Button_Skill0/iconSkill") != null, 150);
		// One extra second lets the enemy HP bar settle before its value is taken as the baseline.
		TestGame.Run("wait 1");
		float bar = Of<UISlider>("Enemy_HPGage").sliderValue;
		screen = TestGame.Run("tap Button_Skill0", "wait 0.2", "screen");
		Assert.Contains("SkillText text=\"Skill text 1\"", screen);
		// A time scale of 0 shows the cut-in is running on frozen game time.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GlobalGameData.LoadUseSkill());
		TestGame.Run("wait 4");
		Assert.Null(TestGame.Find("skillcutin"));
		Assert.True(Of<UISlider>("Enemy_HPGage").sliderValue < bar);

		log += Fight(() => TestGame.Find("Sprite_End") != null, 200);
		// The regex needs an SP attack count from 1 to 9 somewhere in the log of both fights.
		Assert.Matches("Start SP Attack:spbootatkcount:[1-9]", log);
		screen = TestGame.Run("screen");
		Assert.Contains("Sprite_End sprite=\"result_stageclear_logo\"", screen);
		Assert.Contains("playing=BGM_05_GameClear_Intro", screen);
		Assert.Contains("LoadLevel Result", TestGame.Run("wait 5"));
		// Fight only taps right answers, so accuracy is 100 and no ally is down.
		Assert.Equal(new[] { 100, 0 }, new[] { GlobalGameData.LoadAccuracyRate(), GlobalGameData.LoadCharaDown() });
		Assert.InRange(GlobalGameData.LoadClearTime(), 20, 120);
	}

	[Fact]
	public void EndlessRoundsFollowAsTheEnemySideFallsAndEndWhenEveryAllyIsDown()
	{
		Play(0, 0, "easy", endless: true);
		Assert.Null(TestGame.Find("PlayerBase"));
		EndressMode endless = Of<EndressMode>("Panel_QuizGame");
		// roundNum reaches 2 once the first round's enemy side has fallen.
		string log = Fight(() => endless.roundNum == 2, 200);
		Assert.Contains("ENEMY01 name:01 hp:65 atk:13", log);
		Assert.Contains("playing=BGM_03_Endress", TestGame.Run("wait 1", "screen"));
		Assert.NotNull(TestGame.Find("EnemyBase"));

		// With no more taps the allies are worn down over up to 120 s, and the game goes to Result
		// with round 2 saved.
		Assert.Contains("LoadLevel Result", TestGame.Run("wait 120"));
		Assert.Equal(2, GlobalGameData.LoadRound());
		Assert.True(GlobalGameData.LoadEnemyDestruct() > 0);
	}

	[Fact]
	public void PauseFreezesTimeReplayResumesAndBackToStageSelectAsksFirst()
	{
		Play(1, 1, "easy");
		string screen = TestGame.Run("wait 1.5", "tap Button_Pause", "screen");
		Assert.Contains("PauseWindow\n      Check\n        Button_Replay\n        Button_GotoSelectStage", screen);
		// Time.time is read while paused; after 2 s of running it must be unchanged.
		float t = Time.time;
		TestGame.Run("wait 2");
		Assert.Equal(t, Time.time);

		TestGame.Run("tap Button_Replay", "wait 0.5");
		Assert.Null(TestGame.Find("PauseWindow"));
		Assert.True(Time.time > t);
		Assert.NotNull(TestGame.Find("Panel_QuizGame"));

		// Escape pauses again, as the time scale of 0 shows.
		TestGame.Run("key Escape");
		Assert.Equal(0f, Time.timeScale);
		TestGame.Run("tap Button_GotoSelectStage");
		// The first tap on Button_GotoSelectStage hides the Check group, which is the
		// confirmation; NO backs out and the next tap asks again before OK leaves.
		Assert.Null(TestGame.Find("PauseWindow/Check"));
		TestGame.Run("tap Button_NO", "tap Button_GotoSelectStage");
		Assert.Contains("LoadLevel StageSelect", TestGame.Run("tap Button_OK"));
		// Leaving for StageSelect puts the time scale back to 1, and the saved invoker window says
		// the stage select was reached from the game.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal((int)GlobalGameData.INVOKER_EPISODE_WINDOW.game, GlobalGameData.LoadInvokerEpisodeWindowNum());
	}

	[Fact]
	public void TheReplayScriptHidesThePauseWindowSoTheNextPauseShowsIt()
	{
		Play(1, 1, "easy");
		TestGame.Run("wait 1.5", "tap Button_Pause");
		// The replay script is put on a new object under PauseWindow and sent OnClick directly,
		// not tapped.
		GameObject replay = new GameObject("Replay");
		replay.transform.parent = TestGame.Find("PauseWindow").transform;
		replay.AddComponent<Button_ReplayController>().SendMessage("OnClick");
		TestGame.Run("wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(TestGame.Find("PauseWindow"));
		TestGame.Run("key Escape");
		Assert.NotNull(TestGame.Find("PauseWindow/Check"));
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void LosingShowsGameOverSavesNoAccuracyAndTheResultButtonsLeave()
	{
		Play(8, 1, "hard");
		Assert.Contains("playing=BGM_02_NewWorld", TestGame.Run("screen"));
		// No answers are given; up to 100 one-second waits let the enemies win on episode 8 hard.
		for (int i = 0; i < 100 && TestGame.Find("Sprite_End") == null; i++) TestGame.Run("wait 1");
		string screen = TestGame.Run("screen");
		Assert.Contains("Sprite_End sprite=\"result_gameover_logo\"", screen);
		Assert.Contains("playing=BGM_06_GameOver_Intro", screen);
		// Accuracy 0 and five allies down: the whole team fell.
		Assert.Equal(new[] { 0, 5 }, new[] { GlobalGameData.LoadAccuracyRate(), GlobalGameData.LoadCharaDown() });
		Assert.False(GlobalGameData.LoadNonDamage());

		Assert.Contains("LoadLevel Result", TestGame.Run("wait 4"));
		Assert.Contains("PanelResult\n    Button_GotoMenu\n    Button_GotoStageSelect", TestGame.Run("screen"));
		Assert.Contains("LoadLevel MainScene", TestGame.Run("tap Button_GotoMenu"));
		// Result is reloaded directly so its second button can be tapped too.
		Engine.LoadLevelNow("Result");
		Assert.Contains("LoadLevel StageSelect", TestGame.Run("wait 0.1", "tap Button_GotoStageSelect"));
	}

	[Fact]
	public void BossQuizTimerCountsDownAndAnswersWrongWhenItRunsOut()
	{
		Play(1, 3, "easy");
		Fight(() => TestGame.Find("BossQuiz_TimeCounter") != null, 90);
		string screen = TestGame.Run("wait 0.1", "screen");
		// Nine shows right after the boss quiz opens; 4.5 s later the counter reads five.
		Assert.Contains("BossQuiz_TimeCounter sprite=\"ikkiuchi_count9\"", screen);
		Assert.Matches("Label_Question2 text=\"問題:Question 1-\\d+\"", screen);
		Assert.Contains("playing=BGM_04_OneOnOne", screen);
		Assert.Contains("BossQuiz_TimeCounter sprite=\"ikkiuchi_count5\"", TestGame.Run("wait 4.5", "screen"));

		// About 10.4 s after opening, the count has run out and the question is marked wrong with
		// the miss effect and sound.
		screen = TestGame.Run("wait 5.8", "screen");
		Assert.Contains("sprite sprite=\"miss_effect\"", screen);
		Assert.Contains("playing=SE_05_Incorrect", screen);
		TestGame.Run("wait 2");
		Assert.Null(TestGame.Find("BossQuiz"));
		// The counter object is searched in Engine.AllObjects rather than by path; its
		// TimerController must be gone.
		Assert.Null(Engine.AllObjects().First(g => g.name == "BossQuiz_TimeCounter").GetComponent<TimerController>());
	}

	// ---- rules ----------------------------------------------------------------------------------------------

	[Fact]
	public void StageDataComesFromTheModesFileAndEndlessRoundsMapToStages()
	{
		Play(1, 3, "easy");
		DataTable table = DataTable.Instance;
		StatusLoader loader = Of<StatusLoader>("GamePart");
		// Easy stage 1-3: enemy base HP 0, boss 900 HP and 20 attack, second enemy 105 HP.
		Assert.Equal(new[] { 0f, 900, 20, 105 }, new[] { table.enemybasehp, table.bossstate1.hp, table.bossstate1.atk, table.enemystate2.hp });
		// 1350 and 1800 are 900 times 1.5 and 2; 157 and 210 are 105 times the same factors, with
		// 157.5 shown as 157.
		foreach (var m in new[] { ("normal", 1350f, 157f), ("hard", 1800f, 210f) })
		{
			GlobalGameData.SaveQuizModeNum(m.Item1);
			loader.StartCoroutine(loader.StatusLoad(table));
			Assert.Equal(new[] { m.Item2, m.Item3 }, new[] { table.bossstate1.hp, table.enemystate2.hp });
		}
		// The player base HP stays 650 whatever the quiz mode.
		Assert.Equal(650f, table.playerbasehp);

		Play(0, 0, "easy", endless: true);
		table = DataTable.Instance;
		loader = Of<StatusLoader>("GamePart");

		// Rounds 1-6 are easy stages 1-6, 7-12 normal, 13 on hard; from round 19 each round adds 10 attack.
		foreach (var r in new[] { (1, 600f, 60f, 12f, 0f), (7, 900, 90, 18, 0), (13, 1200, 120, 24, 0), (19, 1200, 120, 34, 0), (6, 0, 75, 15, 1050), (24, 0, 150, 90, 2100) })
		{
			// The enemy status is reset before each load so values from the round before do not
			// carry over.
			table.EnemyStatusReset();
			loader.EndressLoadEnemyData(table, r.Item1);
			// A second boss with num 0 is not in the round, so its HP is compared as 0.
			Assert.Equal(new[] { r.Item2, r.Item3, r.Item4, r.Item5 }, new[] { table.enemybasehp, table.enemystate1.hp, table.enemystate1.atk, table.bossstate2.num == 0 ? 0 : table.bossstate2.hp });
		}
	}

	[Fact]
	public void AlliesHitEnemiesInBandsByTheirDistanceFromTheFront()
	{
		Play(1, 1, "easy", wait: "wait 3.5");
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("GameEnemy");
		Assert.Equal(3, enemies.Length);
		float[] allies = { 0, -50, -120, -200, -280 }, foes = { 200, 280, 350 };
		for (int i = 0; i < 5; i++) TestGame.Find("Player" + i).transform.SetLocalPositionX(allies[i]);
		for (int i = 0; i < 3; i++) enemies[i].transform.SetLocalPositionX(foes[i]);
		// One frame lets the moved positions take effect before the motions are stopped and the
		// attack is read.
		Engine.Frame();
		Quiz.StopMotionAllCharacter();
		AttackController attack = Quiz.GetComponent<AttackController>();
		attack.PlayerAttack();
		attack.StartCoroutine(attack.EnemyAttack());	// an enemy attack begun before the hit lands leaves it as it was
		TestGame.Run("wait 1");
		// Player0 (atk 22) reaches all three bands, Player1 (24) two, Player2 (26) the nearest; Player3 and 4 none.
		Assert.Equal(new[] { 0f, 60 - 46, 60 - 22 }, enemies.Select(e => e.GetComponent<EnemyMotionController>().GetHP()).ToArray());
	}

	[Fact]
	public void AlliesAtZeroHPAreNotCountedWhereverTheyStand()
	{
		Play(1, 1, "easy");
		foreach (int i in new[] { 3, 4 })	// the last two: one right after another that is dropped
			TestGame.Find("Player" + i).GetComponent<PlayerMotionController>().SetData(i + 1, "0" + (i + 1), 0, 10);
		CharaController chara = Of<CharaController>("Panel_Character");
		chara.ChangePleyerPosNum();
		Assert.Equal(3, chara.GetPlayerNum());
	}

	[Fact]
	public void AllyStatesAreFoundByNumberWhenTheDataRowsAreOutOfOrder()
	{
		Play(1, 1, "easy");
		// Engine.Views.root is the private folder the engine reads Resources from; the test points
		// it at a copy it may edit.
		FieldInfo root = typeof(Engine).GetNestedType("Views", BindingFlags.NonPublic).GetField("root", BindingFlags.NonPublic | BindingFlags.Static);
		string game = (string)root.GetValue(null), copy = Directory.CreateTempSubdirectory().FullName;
		foreach (string f in Directory.GetFiles(Path.Combine(game, "Resources"), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(copy, Path.GetRelativePath(game, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		string states = Path.Combine(copy, "Resources", "textdata", "CharacterStates.txt");
		string[] rows = File.ReadAllLines(states);
		(rows[2], rows[3]) = (rows[3], rows[2]);	// characters 2 and 3 change places
		File.WriteAllLines(states, rows);
		// The finally block restores the original root and deletes the copy even if the reload
		// throws.
		root.SetValue(null, copy);
		try
		{
			StatusLoader loader = Of<StatusLoader>("GamePart");
			loader.StartCoroutine(loader.StatusLoad(DataTable.Instance));
		}
		finally { root.SetValue(null, game); Directory.Delete(copy, true); }
		// HP 110, 120, 130 still come in character number order despite the swapped rows.
		Assert.Equal(new[] { 110f, 120, 130 }, DataTable.Instance.playerstatelist.Take(3).Select(s => s.hp));
		Assert.Equal(650f, DataTable.Instance.playerbasehp);
	}

	[Fact]
	public void ChainBonusGrowsWithTheSquareOfTheStreakAndAMissEndsIt()
	{
		Play(1, 1, "easy");
		FieldInfo bonus = typeof(QuizController).GetField("chainbouas", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (string answer in new[] { "Button_Ans0", "Button_Ans0", "Button_Ans0", "Button_Ans1", "Button_Ans0" })
		{
			// Waits up to 60 steps of 0.3 s until the fourth answer button exists and input is
			// enabled, that is, until the next question is ready.
			for (int i = 0; i < 60 && (TestGame.Find("Button_Ans3") == null || !Input.enabled); i++) TestGame.Run("wait 0.3");
			TestGame.Run("tap " + answer, "wait 0.3");
		}
		// The streak squares times 100: three rights give 100, 400, 900; the miss at the fourth
		// ends the streak, so the fifth adds 100 again, 1500 in all.
		Assert.Equal(100 + 400 + 900 + 100, (int)bonus.GetValue(Quiz));
	}

	[Fact]
	public void SPCommandNeverRepeatsItsModeAndCountsEachModesInputs()
	{
		Play(1, 1, "easy");
		int last = 0;
		for (int round = 0; round < 2; round++)
		{
			// Filling the SP gauge to 100 lets StartSPCommand begin a command round.
			Quiz.SendMessage("ChangeSPGage", 100f);
			Quiz.SendMessage("StartSPCommand");
			TestGame.Run("wait 1.5");
			// The mode is the last character of the label sprite name read as a digit, e.g. a name
			// ending in 2 gives mode 2.
			int mode = Of<UISprite>("SP_Label(Clone)/label").spriteName[^1] - '0';
			// last starts at 0, so the first round accepts any mode; the second must differ from
			// the first.
			Assert.NotEqual(last, mode);
			string log = "";
			// Mode 1 takes one tap, mode 2 three, mode 3 five.
			for (int taps = 0; taps < (mode == 1 ? 1 : mode == 2 ? 3 : 5); taps++)
			{
				GameObject go = null;
				// Waits up to 2 s for an SP panel to show before tapping; answers are left out by
				// Target(false).
				for (int i = 0; i < 20 && (go = Target(false)) == null; i++) TestGame.Run("wait 0.1");
				UICamera.Tap(go);
				log += TestGame.Run("wait 0.1");
			}
			for (int i = 0; i < 100 && !log.Contains("Start SP Attack"); i++) log += TestGame.Run("wait 0.1");
			// One OK panel counts one, a round of three numbered panels two, five taps on the third one.
			Assert.Contains("spbootatkcount:" + (mode == 2 ? 2 : 1), log);
			// Waits up to 30 s until the battle is no longer stopped and time runs at normal
			// speed, so the next round starts clean.
			for (int i = 0; i < 300 && (DataTable.Instance.GetStop() || Time.timeScale != 1f); i++) TestGame.Run("wait 0.1");
			last = mode;
		}
	}

	[Fact]
	public void ADownedAllyComesBackAfterFiveRightAnswers()
	{
		Play(1, 1, "easy");
		// 9999 damage drops the first ally.
		TestGame.Find("Player0").GetComponent<PlayerMotionController>().EffectDamage(9999);
		CharaController chara = Of<CharaController>("Panel_Character");
		// Four right-answer counts are not enough: the ally stays down and its icon shows one
		// left.
		for (int i = 0; i < 4; i++) chara.ChangeRebornCount();
		Assert.Null(TestGame.Find("Player0"));
		Assert.Equal("frame_chara_power_01", Of<UISprite>("Button_Skill0/iconAlive/num").spriteName);
		chara.ChangeRebornCount();
		Assert.NotNull(TestGame.Find("Player0"));
		Assert.Null(TestGame.Find("Button_Skill0/iconAlive"));
	}

	[Fact]
	public void TwoBossesShareOneBarAndTheStageClearsWhenBothAreEmpty()
	{
		Play(1, 8, "easy");
		HPBarController bar = Of<HPBarController>("Enemy_HPGage");
		bar.ChangeBossHPBarWidth(1, 0);
		TestGame.Run("wait 0.1");
		// With boss 1 at 0, the bar is 0.01 plus 0.99 times boss 2's 900 of the 2050 total, about
		// 0.4446, compared to three decimals.
		Assert.Equal(0.01f + 0.99f * 900 / 2050, Of<UISlider>("Enemy_HPGage").sliderValue, 3);
		Assert.False(DataTable.Instance.GetGameEnd());
		bar.ChangeBossHPBarWidth(2, 0);
		// Emptying the second boss ends the game at once, before any frame runs.
		Assert.True(DataTable.Instance.GetGameEnd());
		Assert.Contains("Sprite_End sprite=\"result_stageclear_logo\"", TestGame.Run("wait 0.1", "screen"));
	}
}
