// Menu (jobs 3 to 8, the screen half of 6, BaseController from 19): MainScene, its tabs and the panel forms of the
// option and help screens, driven by typed lines as the start drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>Fresh prefs (the menu tutorial seen unless told), the lasting objects of the first level, then
	/// MainScene; returns what that printed. `before` runs on the empty engine first (its objects get one frame),
	/// `loaded` right after the level is built.</summary>
	static string Open(Action prefs = null, bool tutorialSeen = true, Action before = null, Action loaded = null)
	{
		// The false second argument keeps Boot from loading a level; MainScene is loaded below.
		TestGame.Boot(() => { if (tutorialSeen) PlayerPrefs.SetInt("menuTutorial", 1); prefs?.Invoke(); }, false);
		if (before != null) { before(); Engine.Frame(); }
		// Capture keeps what Boot and the level load print, and the one-second wait's output is
		// appended.
		return TestGame.Capture(() => { Engine.Boot(); Engine.LoadLevelNow("MainScene"); loaded?.Invoke(); }) + TestGame.Run("wait 1");
	}
	static string Sprite(string path) { return TestGame.Find(path).GetComponent<UISprite>().spriteName; }
	static string Label(string path) { return TestGame.Find(path).GetComponent<UILabel>().text; }
	/// <summary>The number the shown digit sprites of a score make (sprite 0 holds the ones digit).</summary>
	static string Digits(string path)
	{
		// Enabled digit sprites are reversed so the highest digit comes first, and the last
		// character of each sprite name is its digit.
		return string.Concat(TestGame.Find(path).GetComponentsInChildren<UISprite>().Where(s => s.enabled).Reverse().Select(s => s.spriteName.Last()));
	}
	/// <summary>BaseController as a caller would use it, on an object of MainScene (whose own menu is switched off).</summary>
	static BaseController Base()
	{
		// The scene's own menu is switched off so only the new BaseController drives the panels.
		GameObject.Find("PnaleMenu").SetActive(false);
		return new GameObject("Base").AddComponent<BaseController>();
	}
	static void NextPanel(string name) { ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/NextPanel"))).name = name; }

	[Fact]
	public void FirstRunOpensTheMenuTutorialAndDontShowAgainKeepsItClosed()
	{
		Open(tutorialSeen: false);
		TestGame.Run("tap BtnSkip", "wait 1");
		Assert.Null(TestGame.Find("MenuTutorial(Clone)"));
		// Skipping closes the tutorial but leaves menuTutorial at 0, so the next open shows it
		// again.
		Assert.Equal(0, PlayerPrefs.GetInt("menuTutorial"));

		Open(tutorialSeen: false);
		Assert.Equal("1", Label("MenuTutorial(Clone)/pages/page"));
		TestGame.Run("tap BtnNext");
		Assert.Equal("tutorial_menu02", Sprite("MenuTutorial(Clone)/pict"));
		// Tapping Draw before finishing saves menuTutorial as 1, and reloading MainScene then
		// opens no tutorial.
		TestGame.Run("tap Draw", "tap BtnNext", "tap BtnNext", "wait 1");
		Assert.Null(TestGame.Find("MenuTutorial(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("menuTutorial"));
		TestGame.Run("tap menuBtnOption", "wait 1");
		Assert.NotNull(TestGame.Find("PanelOption(Clone)"));

		Engine.LoadLevelNow("MainScene");
		TestGame.Run("wait 1");
		Assert.Null(TestGame.Find("MenuTutorial(Clone)"));
	}

	[Fact]
	public void MenuButtonsSlideInAndLoadTheirLevelsAndEscapeOnTheTopGoesToTitle()
	{
		Open();
		Assert.Equal(new Vector3(-250, 150, 0), TestGame.Find("menuBtnStage").transform.localPosition);
		Assert.Contains("OpenURL ", TestGame.Run("tap menuBtnSupport"));
		Assert.Contains("LoadLevel LoadStage", TestGame.Run("tap menuBtnStage", "wait 1"));
		// Opening the stage level from the menu records invoker window 0.
		Assert.Equal(0, GlobalGameData.LoadInvokerEpisodeWindowNum());
		Open();
		Assert.Contains("LoadLevel CharaSelect", TestGame.Run("tap menuBtnChara", "wait 1"));
		Open();
		Assert.Contains("LoadLevel Title", TestGame.Run("key Escape", "wait 1"));
	}

	[Fact]
	public void ReopeningTheOpenTabIsIgnoredAndEscapeClosesIt()
	{
		Open();
		TestGame.Run("tap menuBtnOption", "wait 1", "tap menuBtnOption", "wait 1");
		Assert.Single(Engine.AllObjects(), g => g.name == "PanelOption(Clone)");
		string log = TestGame.Run("key Escape", "wait 1");
		Assert.Null(TestGame.Find("PanelOption(Clone)"));
		// Escape on an open tab closes it without loading a level; on the top it loads Title.
		Assert.DoesNotContain("LoadLevel", log);
	}

	[Fact]
	public void ATapWhileATabSlidesAwayLeavesTheMenuWorking()
	{
		Open();
		// Help is tapped only 0.1 s after Escape, while the option tab is still sliding away; that
		// tap is ignored, and a later one opens Help.
		TestGame.Run("tap menuBtnOption", "wait 1", "key Escape", "wait 0.1", "tap menuBtnHelp", "wait 2");
		Assert.Null(TestGame.Find("PanelOption(Clone)"));
		TestGame.Run("tap menuBtnHelp", "wait 1");
		Assert.NotNull(TestGame.Find("PanelHelp(Clone)"));
	}

	[Fact]
	public void ANextPanelNamedStageSelectOpensTheStageTabOnce()
	{
		Open(before: () => NextPanel("StageSelect"));
		Assert.NotNull(TestGame.Find("PanelMenu(Clone)/PanelStage(Clone)"));
		// The NextPanel object is used up, so the stage tab opens only once.
		Assert.Null(GameObject.FindGameObjectWithTag("NextPanel"));
	}

	[Fact]
	public void OptionTabShowsSavesAndPlaysTheVolumes()
	{
		Open();
		TestGame.Run("tap menuBtnOption", "wait 1");
		Assert.Equal(new[] { 0.5f, 0.5f }, new[] { "optionSliderBGM", "optionSliderSE" }.Select(s => TestGame.Find(s).GetComponent<UISlider>().sliderValue));
		TestGame.Run("slide optionSliderBGM 0.2", "slide optionSliderSE 0.7");
		Assert.Equal(new[] { 0.2f, 0.7f }, new[] { GlobalGameData.LoadBGMVolume(), GlobalGameData.LoadSEVolume() });
		// The BGM slider at 0.2 is saved and applied to the playing title music.
		Assert.Matches(@"AudioManager playing=BGM_00_Title_\w+ volume=0\.20", TestGame.Run("screen"));
		// The next button tap plays its sound at the saved SE volume of 0.7.
		Assert.Contains("playing=SE_00_Common00 volume=0.70", TestGame.Run("tap menuBtnHelp", "screen"));
		TestGame.Run("key Escape", "wait 1", "tap menuBtnOption", "wait 1");
		Assert.Equal(0.2f, TestGame.Find("optionSliderBGM").GetComponent<UISlider>().sliderValue);
	}

	[Fact]
	public void HelpTabStepsThroughPagesZeroToFourAndWraps()
	{
		Open();
		TestGame.Run("tap menuBtnHelp", "wait 1");
		var pages = Enumerable.Range(0, 5).Select(_ => { TestGame.Run("tap helpBtnNext"); return Sprite("helpWindow"); }).ToArray();
		// Five Next taps step pages 1, 2, 3, 4 and wrap to 0; Prev from 0 wraps back to 4.
		Assert.Equal(new[] { 1, 2, 3, 4, 0 }.Select(i => "Dommy_OPTION_BGM_Gameimage_" + i), pages);
		TestGame.Run("tap helpBtnPrev");
		Assert.Equal(new[] { "Dommy_OPTION_BGM_Gameimage_4", "Dommy_HELPWindow_exp_4" }, new[] { Sprite("helpWindow"), Sprite("helpDescription") });
		TestGame.Run("tap menuBtnHelp", "wait 1");	// the help tab is still open on a page step: nothing happens
		Assert.Equal("Dommy_HELPWindow_exp_4", Sprite("helpDescription"));
	}

	/// <summary>No view holds HelpController (the help prefab serves PanelMenu's own paging), so this builds what
	/// its Start looks up: "mask" with the three panels, its arrows, touch area and text1..text6.</summary>
	[Fact]
	public void HelpControllerPagesByItsArrowsAndByAFlick()
	{
		Open();
		GameObject Child(GameObject parent, string name) { var g = new GameObject(name); g.transform.parent = parent?.transform; return g; }
		GameObject mask = Child(null, "mask"), help = Child(null, "help");
		foreach (string p in new[] { "Panel00", "Panel01", "Panel02" })
		{
			GameObject panel = Child(mask, p);
			// The panel tweens are added disabled, as HelpController's Start only needs to find
			// them.
			panel.AddComponent<TweenPosition>().enabled = false;
			Child(panel, "helpWindow").AddComponent<UISprite>();
		}
		foreach (string b in new[] { "helpBtnPrev", "helpBtnNext", "GameObject" }) Child(help, b).AddComponent<UIButtonMessage>();
		// The touch area reacts on press, so press and release positions form a flick.
		help.transform.Find("GameObject").GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
		for (int i = 1; i <= 6; i++) Child(help, "text" + i);
		var controller = help.AddComponent<HelpController>();
		// Six picture names are put into the private pictList; the Prev arrow is hidden on the
		// first page.
		typeof(HelpController).GetField("pictList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, Enumerable.Range(0, 6).Select(i => "help" + i).ToList());
		TestGame.Run("wait 1");
		Assert.Null(TestGame.Find("help/helpBtnPrev"));

		// Pressing at x 600 and releasing at x 300 is a 300-unit flick to the left, turning to the
		// second page.
		UnityEngine.Input.MoveMouse(new Vector3(600, 300, 0), true, false);	// a flick to the left on the touch area
		UICamera.Tap(TestGame.Find("help/GameObject"));
		Engine.Frame();
		UnityEngine.Input.MoveMouse(new Vector3(300, 300, 0), false, true);
		TestGame.Run("wait 2");
		Assert.Equal("help1", Sprite("mask/Panel01/helpWindow"));
		Assert.NotNull(TestGame.Find("help/text2"));
		Assert.Null(TestGame.Find("help/text1"));

		TestGame.Run("tap helpBtnPrev", "wait 2");
		Assert.Equal("help0", Sprite("mask/Panel01/helpWindow"));
		Assert.NotNull(TestGame.Find("help/text1"));
		Assert.Null(TestGame.Find("help/helpBtnPrev"));
		TestGame.Run("tap helpBtnNext", "wait 2", "tap helpBtnNext", "wait 2");
		// From page 0, two Next taps reach page 2.
		Assert.Equal("help2", Sprite("mask/Panel01/helpWindow"));
	}

	[Fact]
	public void RecordTabShowsTheBestScoresAsDigitsAndSendsTheHighScore()
	{
		// The portal is disposed at the end of the test.
		using var portal = new TestPortal();
		Open(() => { foreach (int s in new[] { 42, 123456, 7890 }) GlobalGameData.SaveRanking(new GlobalGameData.PrefsScoreData(s)); });
		TestGame.Run("tap menuBtnRecord", "wait 1");
		// Scores saved as 42, 123456, 7890 are shown best first.
		Assert.Equal(new[] { "123456", "7890", "42" }, new[] { "HighScore1st", "HighScore2st", "HighScore3st" }.Select(Digits));
		Assert.Equal("ハイスコア(1st)送信状況:未送信", Label("Panel02/LoginStatus"));

		TestGame.Run("tap RecordBtnHiScore", "wait 1", "tap HiScoreBtnTransmission", "wait 1");
		// Only the best score, 123456, is sent.
		Assert.Equal(new[] { 123456 }, portal.Server.Scores);
		Assert.Equal("ハイスコア(1st)送信状況:送信済", Label("Panel02/LoginStatus"));
		Assert.Equal("ハイスコアを送信しました", Label("TransmissionPanel/label"));
		TestGame.Run("tap CancelButton", "tap Panel02/RecordBtnBack", "wait 1");
		Assert.Null(TestGame.Find("TransmissionPanel"));
		Assert.Equal(0f, TestGame.Find("Panel01").transform.localPosition.x);
	}

	[Fact]
	public void TrophyViewShowsWonTrophiesAndNewMarksClearsTheMarksAndSendsTheTrophies()
	{
		using var portal = new TestPortal();
		Open(() => { GlobalGameData.SaveTrophy("Trophy01", true); GlobalGameData.SaveTrophy("Trophy12", true); GlobalGameData.SaveDrawNewTrophy("Trophy12", true); });
		TestGame.Run("tap menuBtnRecord", "wait 1", "tap RecordBtnTrophy", "wait 1");
		string[] Shown() { return TestGame.Find("Trophy").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name).ToArray(); }
		// Skip(1) drops the Trophy object itself; each won trophy shows a cover, and only Trophy12
		// its new mark.
		Assert.Equal(new[] { "cover01", "cover12", "new12" }, Shown());
		// Viewing the trophies clears the new flag, so a reopened view shows covers only.
		Assert.False(GlobalGameData.LoadDrawNewTrophy("Trophy12"));

		TestGame.Run("tap TrophyBtnTransmission", "wait 1");
		Assert.Equal(new[] { 1, 12 }, portal.Server.Trophies);
		Assert.Equal("トロフィー送信状況:送信済", Label("Panel03_Android/LoginStatus"));

		TestGame.Run("tap CancelButton", "key Escape", "wait 1", "tap menuBtnRecord", "wait 1");
		Assert.Equal(new[] { "cover01", "cover12" }, Shown());
	}

	[Fact]
	public void StaffRollShowsTheStaffTextScrollingAndCloses()
	{
		Open();
		TestGame.Run("tap StaffRoll", "wait 1");
		Assert.Equal(Resources.Load("textdata/staffroll").ToString(), Label("staff"));
		float y = TestGame.Find("StaffRoll(Clone)/scroll").transform.localPosition.y;
		TestGame.Run("wait 1");
		// The staff text scrolls up over one second.
		Assert.True(TestGame.Find("StaffRoll(Clone)/scroll").transform.localPosition.y > y);
		TestGame.Run("tap closeStaffRoll", "wait 1");
		Assert.Null(TestGame.Find("StaffRoll(Clone)"));
	}

	[Fact]
	public void EachTutorialOpensFromTheTutorialTabPagesAndClosesAndBackReturnsToTheTop()
	{
		Open();
		TestGame.Run("tap Tutorial", "wait 1");
		foreach (var (button, tutorial, name) in new[] { ("tMenu", "MenuTutorial(Clone)", "menu"), ("tStage", "EpisodeTutorial(Clone)", "episode"),
			("tChara", "CharaSelectTutorial(Clone)", "chara"), ("tQuiz", "ButtleTutorial(Clone)", "buttle"), ("tEndress", "EndressTutorial(Clone)", "endress") })
		{
			TestGame.Run("tap " + button, "wait 1");
			// Opened from the tutorial tab, a tutorial has no Draw button.
			Assert.Null(TestGame.Find(tutorial + "/Draw"));
			TestGame.Run("tap BtnNext", "tap BtnNext");
			Assert.Equal("tutorial_" + name + "03", Sprite(tutorial + "/pict"));
			// The third Next after page 3 closes the tutorial.
			TestGame.Run("tap BtnNext", "wait 1");
			Assert.Null(TestGame.Find(tutorial));
		}
		TestGame.Run("tap Back", "wait 1");
		Assert.Null(TestGame.Find("PanelTutorial(Clone)"));
		Assert.Contains("LoadLevel Title", TestGame.Run("key Escape", "wait 1"));
	}

	[Theory]
	[InlineData(false, BaseController.PanelType.Title)]
	[InlineData(true, BaseController.PanelType.Menu)]
	public void BaseControllerOpensTheTitleOrWithANextPanelTheMenu(bool next, BaseController.PanelType shown)
	{
		BaseController controller = null;
		// Base() runs right after MainScene is built, with or without a NextPanel placed on the
		// empty engine.
		Open(before: next ? () => NextPanel("Menu") : null, loaded: () => controller = Base());
		TestGame.Run("wait 2");
		// Without a NextPanel the controller shows Title; with one named Menu it shows Menu.
		Assert.Equal(shown, controller.m_curPanelType);
		Assert.NotNull(TestGame.Find("Panel" + shown + "/Panel" + shown + "(Clone)"));
	}

	[Fact]
	public void PanelOptionAndPanelHelpLoadedAsPanelsSaveTheirSettings()
	{
		BaseController controller = null;
		Open(() => { PlayerPrefs.SetInt("gameTutorial", 1); PlayerPrefs.SetInt("endressTutorial", 1); PlayerPrefs.SetInt("charaTutorial", 1); },
			before: () => NextPanel("Menu"), loaded: () => controller = Base());
		TestGame.Run("wait 2");
		// changePanel is a coroutine, so it is started and then given two seconds to swap panels.
		controller.StartCoroutine(controller.changePanel(BaseController.PanelType.Option));
		TestGame.Run("wait 2", "slide PanelOption/PanelOption(Clone)/optionSliderBGM 0.3", "tap chkOnOff");
		Assert.Equal(0.3f, GlobalGameData.LoadBGMVolume());
		// chkOnOff saves vibration as 0.
		Assert.Equal(0, PlayerPrefs.GetInt(Consts.PREF_VIBRATION, -1));
		TestGame.Run("tap btnBack", "wait 2");
		Assert.Equal(BaseController.PanelType.Menu, controller.m_curPanelType);
		Assert.Null(TestGame.Find("PanelOption"));

		controller.StartCoroutine(controller.changePanel(BaseController.PanelType.PHelp));
		TestGame.Run("wait 2", "tap tutorialReset");
		// Tutorial reset sets back to 0 the three flags set to 1 when the test opened.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { "gameTutorial", "endressTutorial", "charaTutorial" }.Select(k => PlayerPrefs.GetInt(k)));
	}
}
