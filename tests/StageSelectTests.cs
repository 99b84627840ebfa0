// Stage select (jobs 9, 11 and the screen half of 10): LoadStage, StageSelect and the PanelStage view, driven by
// typed lines as the start drives them.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
	/// <summary>Boots with the episode tutorial closed and the restore warning seen, then loads the level.</summary>
	static string Open(Action prefs = null, string level = "StageSelect")
	{
		return TestGame.Load(level, () =>
		{
			PlayerPrefs.SetInt("episodeTutorial", 1);
			PlayerPrefs.SetInt("WarningRestore", 1);
			// Runs after the two defaults, so a test can delete or override them, as the first
			// test does with WarningRestore.
			prefs?.Invoke();
		}) + TestGame.Run("wait 2");
	}

	/// <summary>"1" for each enabled stage button of Center's easy, normal and hard rows.</summary>
	static string Enabled(string mode)
	{
		// Reads stage1Btn to stage8Btn in order and writes one digit for each, so "11000000" means
		// only stages 1 and 2 of that row are enabled.
		return string.Concat(Enumerable.Range(1, 8).Select(i =>
			TestGame.Find("Center/panelScroll/" + mode + "/stage" + i + "Btn").GetComponent<UIButton>().isEnabled ? "1" : "0"));
	}
	static string Sprite(string path) { return TestGame.Find(path).GetComponent<UISprite>().spriteName; }
	static string Label(string path) { return TestGame.Find(path).GetComponent<UILabel>().text; }

	[Fact]
	public void StageSelectShowsLocksOpensAnEpisodeAndAStageThenStartsTheGame()
	{
		// Starts at LoadStage instead of StageSelect, and removes WarningRestore so the restore
		// warning appears on top of the map.
		string log = Open(() => { PlayerPrefs.DeleteKey("WarningRestore"); PlayerPrefs.SetInt("Stage1Easy", 0x1); }, "LoadStage");
		Assert.Contains("LoadLevel StageSelect", log);
		Assert.Null(TestGame.Find("Panel_Loading"));
		Assert.Null(TestGame.Find("stage1/lock"));
		// Range(2, 7) yields episodes 2 to 8, so every episode except the first must still show a
		// lock.
		Assert.All(Enumerable.Range(2, 7), i => Assert.NotNull(TestGame.Find("stage" + i + "/lock")));

		// Confirming the warning must print the restore message, close the dialog and store
		// WarningRestore as 1.
		Assert.Contains("BillingStage: 購入情報を復元しています…", TestGame.Run("tap WarningDialog/MessageDialog/ok", "wait 1"));
		Assert.Null(TestGame.Find("WarningDialog/MessageDialog"));
		Assert.Equal(1, PlayerPrefs.GetInt("WarningRestore"));

		// The first tap on an episode only selects it: the name sprite changes and the ship moves,
		// but no detail panel opens.
		TestGame.Run("tap stage1", "wait 2");
		Assert.Equal("epsode_02", Sprite("stageSprtStageName"));
		Assert.Equal(new Vector3(10, 15, 0), TestGame.Find("ship").transform.localPosition);
		Assert.Null(TestGame.Find("panelStageDetail"));

		// A second tap on the selected episode opens its detail, with the easy row reflecting the
		// Stage1Easy rank set above.
		TestGame.Run("tap stage1", "wait 2");
		Assert.Equal("name_ep01", Sprite("Center/StageLogo"));
		Assert.Equal("easy_copper", Sprite("Center/panelScroll/easy/stage1Btn"));
		Assert.Equal("11000000", Enabled("easy"));

		TestGame.Run("tap Center/panelScroll/easy/stage1Btn", "wait 3");
		Assert.Equal("アーロンパーク ステージ1 EASY", Label("StageName/01"));
		// The stage dialog has already saved episode 1, stage 1, quiz mode 1 and EndressMode 0
		// before playGame loads LoadGame.
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { GlobalGameData.LoadEpisodeNum(), GlobalGameData.LoadStageNum(), GlobalGameData.LoadQuizModeNum(), PlayerPrefs.GetInt("EndressMode") });
		Assert.Contains("LoadLevel LoadGame", TestGame.Run("tap playGame", "wait 1"));
	}

	[Fact]
	public void BackClosesTheTopDialogAndOnTheMapReturnsToTheMenu()
	{
		Open();
		TestGame.Run("tap stage1", "wait 2", "tap stage1", "wait 2", "tap Center/panelScroll/easy/stage1Btn", "wait 3");
		// Back closes only the top dialog. The stage dialog goes, and the episode detail stays
		// open beneath it.
		TestGame.Run("tap Back", "wait 3");
		Assert.Null(TestGame.Find("PanelStageDialog"));
		Assert.NotNull(TestGame.Find("panelStageDetail"));
		// Escape acts like Back: it closes the detail, and then a Back on the bare map leaves for
		// MainScene.
		TestGame.Run("key Escape", "wait 2");
		Assert.Null(TestGame.Find("panelStageDetail"));
		Assert.Contains("LoadLevel MainScene", TestGame.Run("tap Back", "wait 1"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BuyingALockedEpisodeUnlocksItOnlyWhenTheStoreHoldsItPaid(bool paid)
	{
		try
		{
			// The mark is set before Open, so the store already reports the episode as paid when
			// buy is tapped.
			if (paid) BillingPlugin.MarkPaidForTest(GlobalGameData.PREFS_CHARGE_EPISODE03);
			Open();
			// Tapping the locked third episode twice brings up the billing dialog in place of the
			// detail panel.
			TestGame.Run("tap stage3", "wait 2", "tap stage3", "wait 3");
			Assert.StartsWith("空島編は", Label("BillingDialog/Label"));
			Assert.Null(TestGame.Find("panelStageDetail"));
			TestGame.Run("tap buy", "wait 1");
			Assert.Null(TestGame.Find("BillingDialog"));
			Assert.Equal(paid ? "購入が完了しました！" : "購入できませんでした。", Label("PanelBilling/MessageDialog/label"));
			Assert.Equal(paid, GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE03));
			// The lock is removed only when the purchase succeeded. A failed buy leaves both the
			// lock and the charge flag unset.
			Assert.Equal(!paid, TestGame.Find("stage3/lock") != null);
			// After the message is dismissed, a tap on the episode opens its detail only if it was
			// bought.
			TestGame.Run("tap PanelBilling/MessageDialog/ok", "wait 1", "tap stage3", "wait 3");
			Assert.Equal(paid, TestGame.Find("panelStageDetail") != null);
		}
		finally { BillingPlugin.ResetForTest(); }
	}

	[Fact]
	public void TheBundleUnlocksAllSevenAndRestoreBringsBackOnlyWhatTheStoreHoldsPaid()
	{
		try
		{
			// Only episode 5 is held as paid, so the restore must set its charge flag and leave
			// episode 4's flag false.
			BillingPlugin.MarkPaidForTest(GlobalGameData.PREFS_CHARGE_EPISODE05);
			Open();
			TestGame.Run("tap Restore", "wait 4", "tap restoreStart", "wait 2");
			Assert.Equal("購入情報を復元しました！", Label("PanelBilling/MessageDialog/label"));
			Assert.True(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE05));
			Assert.False(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE04));
			Assert.Null(TestGame.Find("stage5/lock"));

			// The pack is marked paid before buying, and one purchase must clear the locks on
			// episodes 2 to 8 and set episode 8's charge flag.
			BillingPlugin.MarkPaidForTest(GlobalGameData.PREFS_CHARGE_EPISODEPACK01);
			TestGame.Run("tap PanelBilling/MessageDialog/ok", "wait 1", "tap AllStageCharge", "wait 4", "tap buy", "wait 2");
			Assert.Equal("購入が完了しました！", Label("PanelBilling/MessageDialog/label"));
			Assert.All(Enumerable.Range(2, 7), i => Assert.Null(TestGame.Find("stage" + i + "/lock")));
			Assert.True(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE08));
		}
		finally { BillingPlugin.ResetForTest(); }
	}

	[Fact]
	public void ReturningFromAGameReopensTheEpisodeAndReviewOpensTheStoreLink()
	{
		// The portal host is redirected for this test and restored when the method ends and the
		// using disposes it.
		using var portal = new TestPortal();
		Open(() =>
		{
			PlayerPrefs.SetInt("FirstPlay", 1);
			// With the invoker flag set and episode 2 saved and paid, loading StageSelect reopens
			// episode 2's detail, as after a game. FirstPlay makes the review prompt eligible.
			PlayerPrefs.SetInt(GlobalGameData.PREFS_INVOKER_EPISODE_SELECT_NAME, 1);
			PlayerPrefs.SetInt(GlobalGameData.PREFS_CHARGE_EPISODE02, 1);
			GlobalGameData.SaveEpisodeNum(2);
		});
		Assert.Equal("name_ep02", Sprite("Center/StageLogo"));
		Assert.Equal("epsode_03", Sprite("stageSprtStageName"));
		Assert.NotNull(TestGame.Find("AppReview"));
		// StartReview opens the portal's store address, hides the prompt and stores AppReview as
		// 1.
		Assert.Contains("OpenURL " + Portal.PortalServer.StoreUrl, TestGame.Run("tap StartReview", "wait 1"));
		Assert.Null(TestGame.Find("AppReview"));
		Assert.Equal(1, PlayerPrefs.GetInt("AppReview"));
	}

	[Theory]
	[InlineData("NotYetReview", 0)]
	[InlineData("NotReview", 1)]
	public void LaterAndNeverCloseThePromptAndOnlyNeverStopsIt(string button, int reviewed)
	{
		Open(() => { PlayerPrefs.SetInt("FirstPlay", 1); PlayerPrefs.SetInt(GlobalGameData.PREFS_INVOKER_EPISODE_SELECT_NAME, 1); });
		// The time is backdated after the prompt is already up. The final check then shows whether
		// the button rewrote it: later resets it to now, never leaves it 20 days old.
		PlayerPrefs.SetString("StartingTime", DateTime.Now.AddDays(-20).ToString());
		TestGame.Run("tap " + button, "wait 1");
		Assert.Null(TestGame.Find("AppReview"));
		Assert.Equal(reviewed, PlayerPrefs.GetInt("AppReview"));
		Assert.Equal(reviewed == 0, (DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("StartingTime"))).TotalDays < 1);
	}

	[Theory]
	[InlineData(1, 0, -1, true)]
	[InlineData(0, 0, -1, false)]
	[InlineData(1, 1, -1, false)]
	[InlineData(1, 0, 9, false)]
	[InlineData(1, 0, 11, true)]
	public void ReviewPromptNeedsAPlayAndTenDaysSinceItLastShowed(int firstPlay, int reviewed, int shownDaysAgo, bool shows)
	{
		Open(() =>
		{
			PlayerPrefs.SetInt("FirstPlay", firstPlay);
			PlayerPrefs.SetInt("AppReview", reviewed);
			PlayerPrefs.SetInt(GlobalGameData.PREFS_INVOKER_EPISODE_SELECT_NAME, 1);
			// A negative value leaves ShowReview and StartingTime unset, as for a prompt that has
			// never shown. The 9 and 11 day cases put the cutoff between those two ages.
			if (shownDaysAgo >= 0)
			{
				PlayerPrefs.SetInt("ShowReview", 1);
				PlayerPrefs.SetString("StartingTime", DateTime.Now.AddDays(-shownDaysAgo).ToString());
			}
		});
		Assert.Equal(shows, TestGame.Find("AppReview") != null);
	}

	[Fact]
	public void ReviewStartTimeSavedInOneLanguageIsReadInAnother()
	{
		// Keeps the current culture so the finally block can restore it for later tests.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// The first load shows the prompt while German date formatting is current, so any
			// start time written then uses that culture.
			Open(() => { PlayerPrefs.SetInt("FirstPlay", 1); PlayerPrefs.SetInt(GlobalGameData.PREFS_INVOKER_EPISODE_SELECT_NAME, 1); });
			Assert.NotNull(TestGame.Find("AppReview"));
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			PlayerPrefs.SetInt(GlobalGameData.PREFS_INVOKER_EPISODE_SELECT_NAME, 1);
			// Reloads StageSelect directly, without Boot, so the prefs written under the German
			// culture survive into the en-US read.
			TestGame.Capture(() => Engine.LoadLevelNow("StageSelect"));
			TestGame.Run("wait 2");
			Assert.Null(TestGame.Find("AppReview"));	// shown today, so not again for ten days
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void MedalBitsPickEachStageSprite()
	{
		// One rank value for Stage1Easy must yield the eight sprites below. Stages 4 to 7 stay
		// not-yet while stage 8 shows gold.
		Open(() => GlobalGameData.SaveStageRank("Stage1Easy", 0x60000421));
		TestGame.Run("tap stage1", "wait 2", "tap stage1", "wait 2");
		Assert.Equal(new[] { "easy_copper", "easy_silver", "easy_gold", "easy_notyet", "easy_notyet", "easy_notyet", "easy_notyet", "easy_gold" },
			Enumerable.Range(1, 8).Select(i => Sprite("Center/panelScroll/easy/stage" + i + "Btn")).ToArray());
	}

	[Theory]
	[InlineData(0, 0, "10000000", "00000000")]
	[InlineData(0x444444, 0, "11111110", "11111100")]
	[InlineData(0x444444, 0x111111, "11111111", "11111101")]
	public void StagesSevenAndEightAndHardUnlockFromMedals(int normal, int hard, string easyNormal, string hardRow)
	{
		// The cases read: with no medals only stage 1 opens; normal medals open stage 7 and hard
		// up to 6; adding hard medals opens stage 8 and hard 8, but not hard 7.
		Open(() => { GlobalGameData.SaveStageRank("Stage1Normal", normal); GlobalGameData.SaveStageRank("Stage1Hard", hard); });
		TestGame.Run("tap stage1", "wait 2", "tap stage1", "wait 2");
		Assert.Equal(easyNormal, Enabled("easy"));
		Assert.Equal(easyNormal, Enabled("normal"));
		Assert.Equal(hardRow, Enabled("hard"));
	}

	[Fact]
	public void ArrowsPageOverLockedEpisodes()
	{
		// Episodes 2 and 4 are bought and 3 is not, so paging must step over episode 3 in both
		// directions.
		Open(() => { GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02, true); GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE04, true); });
		TestGame.Run("tap stage1", "wait 2", "tap stage1", "wait 2", "key RightArrow", "wait 2");	// no touch on the detail first
		Assert.Equal("name_ep02", Sprite("Center/StageLogo"));
		TestGame.Run("key RightArrow", "wait 2");
		Assert.Equal("name_ep04", Sprite("Center/StageLogo"));
		Assert.Equal(4, GlobalGameData.LoadEpisodeNum());
		// On episode 4, the last open one, the right arrow is fully faded. A further RightArrow
		// stays put, and LeftArrow then skips back to 2.
		Assert.Equal(0f, TestGame.Find("stageSprtRightArrow").GetComponent<UISprite>().alpha);
		TestGame.Run("key RightArrow", "wait 2", "key LeftArrow", "wait 2");
		Assert.Equal("name_ep02", Sprite("Center/StageLogo"));
		Assert.Equal(2, GlobalGameData.LoadEpisodeNum());
	}

	[Theory]
	[InlineData("normal/stage7Btn", "スカイピア ステージEX1 NORMAL")]
	[InlineData("hard/stage2Btn", "スカイピア ステージ2 HARD")]
	public void StageDialogNamesEpisodeStageAndMode(string button, string text)
	{
		// The Stage3Normal rank opens normal stage 7, which the dialog names EX1, and hard stage
		// 2, whose name keeps its number.
		Open(() => { GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE03, true); GlobalGameData.SaveStageRank("Stage3Normal", 0x444444); });
		TestGame.Run("tap stage3", "wait 2", "tap stage3", "wait 2", "tap Center/panelScroll/" + button, "wait 3");
		Assert.Equal(text, Label("StageName/01"));
	}

	[Fact]
	public void EndlessDialogShowsTheBestScoreInDigitsAndSavesEndlessMode()
	{
		Open(() => GlobalGameData.SaveRanking(new GlobalGameData.PrefsScoreData(1234)));
		TestGame.Run("tap endress", "wait 2", "tap endress", "wait 3");
		Assert.Equal("エンドレスモード", Label("StageName/01"));
		// A best of 1234 fills num00 to num03 with the digit sprites 4, 3, 2, 1, so num00 holds
		// the last digit.
		Assert.Equal(new[] { "result_number_endress_04", "result_number_endress_03", "result_number_endress_02", "result_number_endress_01" },
			Enumerable.Range(0, 4).Select(i => Sprite("EndressNum/num0" + i)).ToArray());
		// Range(4, 3) covers num04 to num06. These digit slots are disabled because the score has
		// only four digits.
		Assert.All(Enumerable.Range(4, 3), i => Assert.False(TestGame.Find("EndressNum/num0" + i).GetComponent<UISprite>().enabled));
		Assert.Null(TestGame.Find("stageDialogScoreBG"));
		Assert.True(GlobalGameData.LoadEndressMode());
	}
}
