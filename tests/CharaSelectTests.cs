// Character select (issue 7): job 12 and the character half of job 10, through the CharaSelect level and typed lines.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharaSelectTests : IDisposable
{
	/// <summary>
	/// xUnit calls Dispose after each test, so a paid mark set by one test does not reach the next.
	/// </summary>
	public void Dispose() { BillingPlugin.ResetForTest(); }

	static void Open(Action prefs = null)
	{
		// The tutorial flags are set first, so prefs can still override them.
		TestGame.Load("CharaSelect", () => { PlayerPrefs.SetInt("charaTutorial", 1); PlayerPrefs.SetInt("menuTutorial", 1); prefs?.Invoke(); });
		TestGame.Run("wait 1");
	}
	static string Sprites(params string[] paths) { return string.Join(",", paths.Select(p => TestGame.Find(p).GetComponent<UISprite>().spriteName)); }
	static string Text(string path) { return TestGame.Find(path).GetComponent<UILabel>().text; }
	static int[] Team()
	{
		var c = GameObject.Find("Panel_CharaSelect_UI").GetComponent<CharaSelectController>();
		// Slot values 0 to 4 of the formation; 0 marks an empty slot.
		return Enumerable.Range(0, 5).Select(c.GetFormationCharaNum).ToArray();
	}
	/// <summary>
	/// Runs up to 90 frames and stops early once the level has loaded.
	/// </summary>
	static void RunUntilLevel(string level) { for (int i = 0; i < 90 && Application.loadedLevelName != level; i++) Engine.Frame(); }

	[Fact]
	public void ScreenShowsDefaultTeamAndCharacterOnesStates()
	{
		Open();
		string s = TestGame.Run("screen");
		for (int i = 1; i <= 5; i++) Assert.Contains("Sprite_Character sprite=\"character0" + i + "\"\n", s);
		// HPNum1 holds the ones digit, so character one's HP reads 110; ATK reads 22 with no
		// hundreds digit, and the team total reads 0650, i.e. 650.
		Assert.Contains("HPNum1 sprite=\"HP_0\"\n    HPNum2 sprite=\"HP_1\"\n    HPNum3 sprite=\"HP_1\"\n", s);
		Assert.Contains("ATKNum1 sprite=\"ATK_2\"\n    ATKNum2 sprite=\"ATK_2\"\n    ATKNum3 sprite=\"null\"\n", s);
		Assert.Contains("Label_SkillEfect text=\"Skill text 1\"\n    Label_CharaName sprite=\"charaname_01\"\n", s);
		Assert.Contains("Sprite_Num_TotalHP1 sprite=\"all_0\"\n    Sprite_Num_TotalHP2 sprite=\"all_5\"\n    Sprite_Num_TotalHP3 sprite=\"all_6\"\n    Sprite_Num_TotalHP4 sprite=\"all_0\"\n", s);
	}

	[Fact]
	public void SavedTeamSlotChoiceAndEmptyingDisablesOK()
	{
		Open(() => PlayerPrefs.SetInt("SELECTCHARA0", 3));
		Assert.Equal(new[] { 3, 0, 0, 0, 0 }, Team());
		TestGame.Run("tap Button_panel2", "tap Button_CharaIcon05");
		Assert.Equal(new[] { 3, 5, 0, 0, 0 }, Team());
		Assert.Equal("character05", Sprites("Button_panel2/Sprite_Character"));
		// Character 5's HP reads 150; the total of characters 3 and 5 is 130+150=280, shown as
		// 0280.
		Assert.Equal("HP_0,HP_5,HP_1", Sprites("HPNum1", "HPNum2", "HPNum3"));
		Assert.Equal("all_0,all_8,all_2,all_0", Sprites("Sprite_Num_TotalHP1", "Sprite_Num_TotalHP2", "Sprite_Num_TotalHP3", "Sprite_Num_TotalHP4"));
		TestGame.Run("tap Button_panel2", "tap Button_panel2");
		Assert.Equal("charaname_05", Sprites("Label_CharaName"));
		// After both slots have been tapped twice the team is empty, so OK is disabled and tapping
		// it opens no save dialog.
		TestGame.Run("tap Button_panel1", "tap Button_panel1", "tap Button_OK", "wait 1");
		Assert.Equal(new int[5], Team());
		Assert.Equal(0f, TestGame.Find("Button_panel1/Sprite_Character").GetComponent<UISprite>().alpha);
		Assert.False(TestGame.Find("Button_OK").GetComponent<UIButton>().isEnabled);
		Assert.Null(TestGame.Find("SaveDialog"));
	}

	[Fact]
	public void LockedCharacterAsksToBuyAndStaysLockedUnpaid()
	{
		Open();
		// A gray icon marks a character that is locked until bought.
		Assert.Equal(Color.gray, TestGame.Find("Button_CharaIcon06/Background").GetComponent<UISprite>().color);
		TestGame.Run("tap Button_panel2", "tap Button_CharaIcon06");
		Assert.Equal("アラバスタ編を購入すると\n\nチョッパーが使用可能に！", Text("BillingStage/Label"));
		Assert.Contains("OpenURL ", TestGame.Run("tap LinkActOnSpecComm"));
		// The purchase fails because nothing was marked paid, so the team keeps its defaults.
		TestGame.Run("tap Buy", "wait 1");
		Assert.Equal("購入できませんでした。", Text("PanelBilling/MessageDialog/label"));
		Assert.False(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02));
		Assert.Null(TestGame.Find("Panel_CharaSelect_UI/BillingStage"));
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Team());
	}

	[Fact]
	public void CharacterMarkedPaidUnlocksWhenBought()
	{
		// The paid mark must be set before the level opens so the purchase succeeds.
		BillingPlugin.MarkPaidForTest(GlobalGameData.PREFS_CHARGE_EPISODE02);
		Open();
		TestGame.Run("tap Button_CharaIcon06", "tap Buy", "wait 1");
		Assert.Equal("購入が完了しました！", Text("PanelBilling/MessageDialog/label"));
		Assert.True(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02));
		Assert.Equal(Color.white, TestGame.Find("Button_CharaIcon06/Background").GetComponent<UISprite>().color);
		TestGame.Run("tap ok", "tap Button_panel2", "tap Button_CharaIcon06");
		Assert.Equal(new[] { 1, 6, 3, 4, 5 }, Team());
		Assert.Equal("character06", Sprites("Button_panel2/Sprite_Character"));
	}

	[Fact]
	public void DressButtonAsksToBuyTheCostumeWhileUnpaid()
	{
		Open();
		TestGame.Run("tap Button_DressChange2");
		Assert.Equal("魚人島編を購入すると\n\n新世界編衣装が使用可能に！", Text("BillingStage/Label"));
		TestGame.Run("tap Buy", "wait 1");
		Assert.Equal("購入できませんでした。", Text("PanelBilling/MessageDialog/label"));
		Assert.False(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE07));
		Assert.Equal("character02", Sprites("Button_panel2/Sprite_Character"));
	}

	[Fact]
	public void SaveKeepsTheTeamAndReturnsToTheMenu()
	{
		Open();
		TestGame.Run("tap Button_panel1", "tap Button_CharaIcon05", "tap Button_OK", "tap Save_OK");
		RunUntilLevel("MainScene");
		Assert.Equal("MainScene", Application.loadedLevelName);
		Assert.Equal("Menu", GameObject.FindGameObjectWithTag("NextPanel").name);
		// Character 5 moved into slot 1, so its old slot 5 was emptied: a character appears only
		// once.
		Assert.Equal(new[] { 5, 2, 3, 4, 0 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("SELECTCHARA" + i, -1)));
	}

	[Fact]
	public void BackReturnsToTheMenuWithoutSaving()
	{
		Open();
		TestGame.Run("tap Button_panel1", "tap Button_CharaIcon05", "tap Button_Cancel", "tap Back_OK");
		RunUntilLevel("MainScene");
		Assert.Equal("MainScene", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("SELECTCHARA0"));
	}

	[Fact]
	public void EscapeTogglesTheCancelDialogOnceTheRestoreWarningWasSeen()
	{
		Open();
		// Escape does nothing until WarningRestore is set.
		TestGame.Run("key Escape");
		Assert.Null(TestGame.Find("CancelDialog"));
		PlayerPrefs.SetInt("WarningRestore", 1);
		TestGame.Run("key Escape");
		Assert.NotNull(TestGame.Find("CancelDialog"));
		TestGame.Run("key Escape");
		Assert.Null(TestGame.Find("CancelDialog"));
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void OneCostumeOfACharacterPerTeam()
	{
		Open(() => GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE07, true));
		TestGame.Run("tap Button_DressChange1");
		// Dress change turns character 1 into 10, its costume form; choosing 1 for slot 2 then
		// empties slot 1.
		Assert.Equal(new[] { 10, 2, 3, 4, 5 }, Team());
		Assert.Equal("character01b", Sprites("Button_panel1/Sprite_Character"));
		TestGame.Run("tap Button_panel2", "tap Button_CharaIcon01");
		Assert.Equal(new[] { 0, 1, 3, 4, 5 }, Team());
	}

	[Fact]
	public void ReselectingRemovesACharacter()
	{
		Open();
		TestGame.Run("tap Button_panel3", "tap Button_CharaIcon03", "tap Button_CharaIcon01");
		// Tapping the character already in slot 3 removes it; tapping character 1, which sits in
		// slot 1, removes that too.
		Assert.Equal(new[] { 0, 2, 0, 4, 5 }, Team());
	}

	[Fact]
	public void LockedSlot20IsDroppedWhenUnpaid()
	{
		Open(() => { PlayerPrefs.SetInt("SELECTCHARA0", 20); PlayerPrefs.SetInt("SELECTCHARA1", 2); });
		Assert.Equal(new[] { 0, 2, 0, 0, 0 }, Team());
	}

	[Fact]
	public void ATeamLeftEmptyBecomesOneToFive()
	{
		Open(() => PlayerPrefs.SetInt("SELECTCHARA4", 20));
		// The only saved slot holds locked 20, which is dropped; an empty team is filled with 1 to
		// 5.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Team());
	}

	[Fact]
	public void DigitsAboveTheValueShowNull()
	{
		Open();
		Assert.Equal("ATK_2,ATK_2,null", Sprites("ATKNum1", "ATKNum2", "ATKNum3"));
		// A value of 0 shows HP_0 in the ones place and null above it, and the name shows null.
		GameObject.Find("Panel_CharaSelect_UI").GetComponent<ShowCharaStates>().ChangeShowState(0);
		Assert.Equal("HP_0,null,null", Sprites("HPNum1", "HPNum2", "HPNum3"));
		Assert.Equal("null", Sprites("Label_CharaName"));
	}
}
