// Issue 2's parts: GlobalGameData's saved data (job 17), NetworkUtility's portal protocol (job 18) and, from job 19,
// ScreenRotation, NGUIUtilScalableUIRoot, HideArrow, DestroyTimer, DontDestroyOnLoad, debugBtn and AudioManager's
// pause and resume. Nothing here reaches the network: GetURL only builds strings.
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PartsTests
{
	/// <summary>
	/// Root is the portal root that GetURL starts from once the static initializer has run, so the
	/// expected addresses below are built on it, and the portal test's finally block sets it back
	/// to this value.
	/// </summary>
	const string Root = "https://portal.example";
	/// <summary>
	/// Wraps a bare score in the record type that SaveScore and SaveRanking take.
	/// </summary>
	static GlobalGameData.PrefsScoreData Score(int s) { return new GlobalGameData.PrefsScoreData(s); }
	// The values of GlobalGameData's key constants whose names match the pattern.
	static string[] Keys(string pattern) => typeof(GlobalGameData).GetFields()
		.Where(f => f.IsLiteral && Regex.IsMatch(f.Name, pattern)).Select(f => (string)f.GetRawConstantValue()).ToArray();
	// Boots and starts the title music as PanelTitle does: a 1 s blank intro, then the loop.
	static void BootWithTitleMusic()
	{
		TestGame.Boot();
		AudioManager audio = AudioManager.instance;
		// LoopPointBGMPlay is a coroutine, so it is started on the AudioManager for its waits to
		// advance with the engine's frames.
		audio.StartCoroutine(audio.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_00_Title_Intro, AudioManager.BGMTYPE.BGM_00_Title_Loop));
	}

	// ---- job 17: GlobalGameData -------------------------------------------------------------------------------

	[Fact]
	public void SavedDataKeepsVolumesPurchasesPlayResultsAndAgreement()
	{
		TestGame.Boot();
		// With nothing saved yet, both volumes read back 0.5.
		Assert.Equal((0.5f, 0.5f), (GlobalGameData.LoadBGMVolume(), GlobalGameData.LoadSEVolume()));
		GlobalGameData.SaveBGMVolume(0.2f); GlobalGameData.SaveSEVolume(0.9f);
		Assert.Equal((0.2f, 0.9f), (GlobalGameData.LoadBGMVolume(), GlobalGameData.LoadSEVolume()));
		Assert.False(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02));
		GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02, true);
		Assert.True(GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE02));
		GlobalGameData.SaveEpisodeNum(3); GlobalGameData.SaveStageNum(5); GlobalGameData.SaveAccuracyRate(87);
		GlobalGameData.SaveClearTime(125); GlobalGameData.SaveCharaDown(2); GlobalGameData.SaveUseSkill(true);
		GlobalGameData.SaveNonDamage(false); GlobalGameData.SaveEndressMode(true);
		GlobalGameData.SaveEnemyDestruct(10000); GlobalGameData.SaveRound(1000);	// capped for the digit displays
		// The ten values come back in the order they were saved, except the two capped ones: 10000
		// destroyed enemies reads back as 9999 and round 1000 reads back as 999.
		Assert.Equal(new object[] { 3, 5, 87, 125, 2, true, false, true, 9999, 999 }, new object[] {
			GlobalGameData.LoadEpisodeNum(), GlobalGameData.LoadStageNum(), GlobalGameData.LoadAccuracyRate(),
			GlobalGameData.LoadClearTime(), GlobalGameData.LoadCharaDown(), GlobalGameData.LoadUseSkill(),
			GlobalGameData.LoadNonDamage(), GlobalGameData.LoadEndressMode(), GlobalGameData.LoadEnemyDestruct(),
			GlobalGameData.LoadRound() });
		// The agreement reads 0 until SaveAgreed stores it, then 1.
		Assert.Equal(0, GlobalGameData.LoadIsAgreed());
		GlobalGameData.SaveAgreed();
		Assert.Equal(1, GlobalGameData.LoadIsAgreed());
	}

	/// <summary>
	/// The mode string is matched case-sensitively: "easy", "normal" and "hard" store 1, 2 and 3,
	/// while "Hard" matches none of them and reads back 0.
	/// </summary>
	[Theory]
	[InlineData("easy", 1)]
	[InlineData("normal", 2)]
	[InlineData("hard", 3)]
	[InlineData("Hard", 0)]
	public void QuizModeIsSavedAsItsNumber(string mode, int num)
	{
		TestGame.Boot(boot: false);
		GlobalGameData.SaveQuizModeNum(mode);
		Assert.Equal(num, GlobalGameData.LoadQuizModeNum());
	}

	[Theory]
	[InlineData(false, false, false)]
	[InlineData(true, false, true)]
	[InlineData(false, true, true)]
	public void Episode8OpensWhenTheBookIsConnectedOrItWasBought(bool book, bool bought, bool open)
	{
		TestGame.Boot(boot: false);
		// Storing the opposite of the expected result first means the assertion passes only if
		// BookConnectUpdate writes the flag itself.
		GlobalGameData.SaveChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE08, !open);	// a stale flag is overwritten
		GlobalGameData.SaveBookConnect(book); GlobalGameData.SaveNormalCharge(bought);
		// BookConnectUpdate derives episode 8's flag as book connected or normal charge bought:
		// both false gives closed, and either one true gives open.
		GlobalGameData.BookConnectUpdate();
		Assert.Equal(open, GlobalGameData.LoadChargeGame(GlobalGameData.PREFS_CHARGE_EPISODE08));
	}

	[Fact]
	public void MedalsSetEveryBitOfEveryStageAndClearOnlyTheirOwnKeys()
	{
		TestGame.Boot(boot: false);
		// Eight episodes times three difficulties gives 24 keys, and the count check below guards
		// the pattern against picking up too many or too few.
		string[] stages = Keys("^PREFS_EPISODE0[1-8]_(EASY|NORMAL|HARD)$");
		Assert.Equal(24, stages.Length);
		// The stage number is saved here so the check at the end can show that ClearStageRank
		// leaves keys other than the medal keys alone.
		GlobalGameData.SaveStageNum(4);
		GlobalGameData.AllStageClear(true);
		// AllStageClear(true) writes 0x77777777 into every one of the 24 stage keys, and
		// AllStageClear(false) writes 0 into each.
		Assert.All(stages, k => Assert.Equal(0x77777777, GlobalGameData.LoadStageRank(k)));
		GlobalGameData.AllStageClear(false);
		Assert.All(stages, k => Assert.Equal(0, GlobalGameData.LoadStageRank(k)));
		// stars is used as a flags enum: st3Silver OR st8Gold stores 0x40000200, and reading it
		// back shows st3Gold unset.
		GlobalGameData.SaveStageRank(GlobalGameData.PREFS_EPISODE03_NORMAL, (int)(GlobalGameData.stars.st3Silver | GlobalGameData.stars.st8Gold));
		var medals = (GlobalGameData.stars)GlobalGameData.LoadStageRank(GlobalGameData.PREFS_EPISODE03_NORMAL);
		Assert.Equal(0x40000200, (int)medals);
		Assert.False(medals.HasFlag(GlobalGameData.stars.st3Gold));
		GlobalGameData.ClearStageRank();
		// ClearStageRank deletes the 24 keys rather than writing zero into them, so PlayerPrefs no
		// longer has any of them.
		Assert.All(stages, k => Assert.False(PlayerPrefs.HasKey(k)));
		Assert.Equal(4, GlobalGameData.LoadStageNum());
	}

	[Fact]
	public void TrophiesAndTheirNewMarksAreKeptApartAndClearTrophyWipesAllSixteen()
	{
		TestGame.Boot(boot: false);
		// Two digits after PREFS_TROPHY select the sixteen trophy keys, and the count check guards
		// that pattern.
		string[] trophies = Keys("^PREFS_TROPHY\\d\\d$");
		Assert.Equal(16, trophies.Length);
		foreach (string t in trophies) GlobalGameData.SaveTrophy(t, true);
		// The new mark is stored per trophy and apart from the trophy itself, so setting trophy
		// 05's mark leaves trophy 06's mark unset.
		GlobalGameData.SaveDrawNewTrophy(GlobalGameData.PREFS_TROPHY05, true);
		Assert.True(GlobalGameData.LoadDrawNewTrophy(GlobalGameData.PREFS_TROPHY05));
		Assert.False(GlobalGameData.LoadDrawNewTrophy(GlobalGameData.PREFS_TROPHY06));
		GlobalGameData.SaveDrawNewTrophy(GlobalGameData.PREFS_TROPHY05, false);	// the mark goes, the trophy stays
		Assert.True(GlobalGameData.LoadTrophy(GlobalGameData.PREFS_TROPHY05));
		GlobalGameData.ClearTrophy();
		Assert.All(trophies, t => Assert.False(GlobalGameData.LoadTrophy(t)));
	}

	/// <summary>
	/// Each row gives the scores sent in order, then the three slots' scores and their competition
	/// ranks. In the first row, the second 300 goes below the first one and 100 drops out, giving
	/// 500, 300, 300 with ranks 1, 2, 2.
	/// </summary>
	[Theory]
	[InlineData(new[] { 500, 300, 100, 300 }, new[] { 500, 300, 300 }, new[] { 1, 2, 2 })]	// a tie goes below the older one
	[InlineData(new[] { 500, 500, 100 }, new[] { 500, 500, 100 }, new[] { 1, 1, 3 })]		// ties share a rank, the next skips
	[InlineData(new[] { 300, 100, 500, 50 }, new[] { 500, 300, 100 }, new[] { 1, 2, 3 })]	// a top score pushes the rest down
	[InlineData(new[] { 500, 300, 100, 100, 0 }, new[] { 500, 300, 100 }, new[] { 1, 2, 3 })]	// a tie with the last stays out
	[InlineData(new[] { 100 }, new[] { 100, 0, 0 }, new[] { 1, 2, 2 })]						// empty slots rank below
	public void RankingKeepsTheTopThreeInCompetitionOrder(int[] sent, int[] scores, int[] orders)
	{
		TestGame.Boot(boot: false);
		foreach (int s in sent) GlobalGameData.SaveRanking(Score(s));
		// Every slot from 0 to RankingNumMax minus 1 is read. Since each expected array holds
		// three entries, the sequence comparisons hold only if there are three slots.
		var ranking = Enumerable.Range(0, GlobalGameData.RankingNumMax).Select(GlobalGameData.LoadRanking).ToList();
		Assert.Equal(scores, ranking.Select(r => r.score));
		Assert.Equal(orders, ranking.Select(r => r.order));
	}

	[Fact]
	public void ScoreAndRankingReadDefaultsUntilSavedAndAfterClearing()
	{
		TestGame.Boot(boot: false);
		var none = GlobalGameData.LoadScore();
		// With nothing saved, LoadScore gives score 0 and the time 2000-01-01.
		Assert.Equal((0, new DateTime(2000, 1, 1)), (none.score, none.time));
		GlobalGameData.SaveScore(Score(1234));
		Assert.Equal(1234, GlobalGameData.LoadScore().score);
		// SaveScore stamps the current time, which is checked here to within a minute either way.
		Assert.InRange((DateTime.Now - GlobalGameData.LoadScore().time).TotalMinutes, -1, 1);
		GlobalGameData.SaveRanking(Score(0));		// an empty ranking takes no zero score
		// An order of -1 marks a slot that holds no score.
		Assert.Equal(-1, GlobalGameData.LoadRanking(0).order);
		GlobalGameData.SaveRanking(Score(10));
		Assert.Equal((1, 10), (GlobalGameData.LoadRanking(0).order, GlobalGameData.LoadRanking(0).score));
		GlobalGameData.ClearScore(); GlobalGameData.ClearRanking();
		Assert.Equal(0, GlobalGameData.LoadScore().score);
		// After ClearRanking, slot 0 is back to the empty form: order -1 and score 0.
		Assert.Equal((-1, 0), (GlobalGameData.LoadRanking(0).order, GlobalGameData.LoadRanking(0).score));
	}

	[Fact]
	public void SendingFlagsFollowTheInstanceUntilSavedThenTheSavedValue()
	{
		TestGame.Boot();
		// Before either flag is saved, the loaders answer from the instance's fields: the score
		// flag set true reads true, and the trophy flag, never set, reads false.
		GlobalGameData.instance.ScoreTransmission = true;
		Assert.True(GlobalGameData.LoadScoreRankingTransmissionActive());
		Assert.False(GlobalGameData.LoadTrophyRankingTransmissionActive());
		GlobalGameData.SaveScoreRankingTransmissionActive(false); GlobalGameData.SaveTrophyRankingTransmissionActive(true);
		// Once saved, the stored values win over the instance: the score flag reads false although
		// the instance says true. The instance's TrophyTransmission also reads true afterwards,
		// although it was set false just before.
		GlobalGameData.instance.ScoreTransmission = true; GlobalGameData.instance.TrophyTransmission = false;
		Assert.False(GlobalGameData.LoadScoreRankingTransmissionActive());
		Assert.True(GlobalGameData.LoadTrophyRankingTransmissionActive());
		Assert.True(GlobalGameData.instance.TrophyTransmission);
	}

	// ---- job 18: NetworkUtility -------------------------------------------------------------------------------

	[Theory]
	[InlineData(NetworkUtility.TypeURL.URL_NewsDetail, Root + "/appi/game/news_info_detail.php")]
	[InlineData(NetworkUtility.TypeURL.URL_AdMob, Root + "/appi/admob_info.php")]
	[InlineData(NetworkUtility.TypeURL.URL_AdMob_au, Root + "/appi/admob_info.php")]
	[InlineData(NetworkUtility.TypeURL.URL_TrophyInfo, Root + "/appi/trophy_puzzle_info.php")]
	[InlineData(NetworkUtility.TypeURL.URL_TrophyAchieveInfo, Root + "/appi/trophy_puzzle_achieve_info.php")]
	[InlineData(NetworkUtility.TypeURL.URL_GameInitiate, Root + "/appi/game/game_initiate.php")]
	[InlineData(NetworkUtility.TypeURL.URL_TrophyAchieveRegist, Root + "/appi/game/trophy_puzzle_achieve_regist.php")]
	[InlineData(NetworkUtility.TypeURL.URL_GameScoreSend, Root + "/appi/game/game_score_send.php")]
	[InlineData(NetworkUtility.TypeURL.URL_InputCoordinationCode, Root + "/link_appli/link_appli_input.php")]
	[InlineData(NetworkUtility.TypeURL.URL_LinkUrl, Root + "/appi/env_switch.php")]
	[InlineData(NetworkUtility.TypeURL.URL_StoreMyApp, "market://details?id=jp.co.cytalor.DORBEVAN0139")]
	[InlineData(NetworkUtility.TypeURL.URL_StorePortalApp, "market://details?id=com.elrira.spmoja001")]
	[InlineData(NetworkUtility.TypeURL.URL_UserPolicy, Root + "/terms/terms_list.php?id=26")]
	[InlineData(NetworkUtility.TypeURL.URL_UserPolicy2, Root + "/terms/terms_list.php?id=26")]
	[InlineData(NetworkUtility.TypeURL.URL_UserPolicy1_au, Root + "/terms/terms_list.php?id=26")]
	[InlineData(NetworkUtility.TypeURL.URL_UserPolicy2_au, Root + "/terms/terms_list.php?id=26")]
	[InlineData(NetworkUtility.TypeURL.URL_StoreMyAppURL, Root + "/appi/game/dl_url.php")]
	[InlineData(NetworkUtility.TypeURL.URL_ActOnSpecCommTrans, Root + "/terms/terms_list.php?id=27")]
	[InlineData(NetworkUtility.TypeURL.URL_Support, "http://faq.example/contact/faq_list/1408")]
	public void GetUrlBuildsEveryPortalAddress(NetworkUtility.TypeURL type, string url)
	{
		// Running the static initializer again puts back the starting root, so a root left by
		// another test cannot leak into these rows.
		typeof(NetworkUtility).TypeInitializer.Invoke(null, null);	// the root the game starts with: https, as the ids go in headers
		// Several types share an address: both ad types give the same address, and the four policy
		// types give the same terms id. The two store types are market: URIs, and the support page
		// sits on its own host, so none of these three uses the root.
		Assert.Equal(url, NetworkUtility.GetURL(type));
	}

	[Fact]
	public void PortalRootFollowsTheSwitchReplyAndIgnoresMalformedOnes()
	{
		const string score = "/appi/game/game_score_send.php";
		// The root is static state shared by every test, so the finally block always sets it back
		// to Root, even when an assertion fails.
		try
		{
			// A reply whose url field is a string returns that root, and GetURL then builds on it.
			Assert.Equal("http://other.example", NetworkUtility.ConvertResponseToLinkUrl_Setup("{\"url\":\"http://other.example\"}"));
			// Non-JSON text, a numeric url, a top-level array and an empty reply each return ""
			// and leave the root as set above, which the score address then confirms.
			foreach (string bad in new[] { "<html>503</html>", "{\"url\":5}", "[\"http://x.example\"]", "" })
				Assert.Equal("", NetworkUtility.ConvertResponseToLinkUrl_Setup(bad));
			Assert.Equal("http://other.example" + score, NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_GameScoreSend));
			// a root that is not http: the terms fall back to their own absolute address
			NetworkUtility.ConvertResponseToLinkUrl_Setup("{\"url\":\"other.example\"}");
			// With a root lacking http, the policy falls back to an http address on the portal
			// host, not the https one built from Root.
			Assert.Equal("http://portal.example/terms/terms_list.php?id=26", NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_UserPolicy));
		}
		finally { NetworkUtility.ConvertResponseToLinkUrl_Setup("{\"url\":\"" + Root + "\"}"); }
	}

	[Fact]
	public void RequestsAreTheJsonThePortalReads()
	{
		// news_id goes out as a JSON number, while appli_id in the requests below is always the
		// string "8".
		Assert.Equal("{\"news_id\":7}", NetworkUtility.ConvertRequestToNewsDetail(7));
		Assert.All(new[] { NetworkUtility.ConvertRequestToTrophyInfo(), NetworkUtility.ConvertRequestToTrophyAchieve(),
			NetworkUtility.ConvertRequestToDLURL() }, r => Assert.Equal("{\"appli_id\":\"8\"}", r));
		Assert.Equal("{\"appli_id\":\"8\",\"score\":1234}", NetworkUtility.ConvertRequestToScoreSend(1234));
		// The achievement ids go out as a list of objects in the given order, and an empty id
		// array gives an empty list.
		Assert.Equal("{\"appli_id\":\"8\",\"puzzle_id\":3,\"list\":[{\"achieve_id\":1},{\"achieve_id\":16}]}",
			NetworkUtility.ConvertRequestToTrophyRegist(3, new[] { 1, 16 }));
		Assert.Equal("{\"appli_id\":\"8\",\"puzzle_id\":3,\"list\":[]}", NetworkUtility.ConvertRequestToTrophyRegist(3, new int[0]));
	}

	[Fact]
	public void RequestHeadersNameTheAppTheDeviceAndTheLength()
	{
		// The version comes from the device values and the model from SystemInfo, so the
		// expectations follow whatever the environment reports.
		string ver = (string)Device.Values["GetAppVer"], model = SystemInfo.deviceModel;
		Hashtable h = NetworkUtility.CreateRequestHeader(42);
		// Content-Length echoes the argument 42, and Content-Type is text/plain.
		Assert.Equal(new object[] { "8", ver, "Android", model, Device.Values["GetAndroidID"], "text/plain", 42 },
			new[] { "X-App-Id", "X-App-Version", "X-Platform", "X-Model", "X-Device-Id", "Content-Type", "Content-Length" }.Select(k => h[k]));
		Assert.Equal("op11/" + ver + " ( Android Android; ja-jp; " + model + " )", h["User-Agent"]);
		// Only the presence of X-Hash-Id is checked here, not its value.
		Assert.True(h.ContainsKey("X-Hash-Id"));
	}

	[Theory]
	[InlineData(null, 0)]
	[InlineData("", 0)]
	[InlineData("503 Service Unavailable", 503)]
	[InlineData("Connection refused", int.MinValue)]
	[InlineData("99999999999 Too Large", int.MaxValue)]
	public void ErrorCodeIsTheFirstNumberOfTheError(string error, int code)
	{
		// The rows trace the rule: null or empty gives 0, a leading number gives that number, text
		// without a number gives int.MinValue, and a number too large for an int gives
		// int.MaxValue.
		Assert.Equal(code, NetworkUtility.ConvertErrorCode(error));
	}

	[Fact]
	public void AdListKeepsWellFormedEntriesAndRefusesMalformedReplies()
	{
		var ads = NetworkUtility.ConvertResponseToAdmobInfo("{\"list\":[" +
			"{\"admob_id\":3,\"admob_url\":\"http://ad.example\",\"admob_image_url\":\"http://ad.example/a.png\"}," +
			"{\"admob_id\":\"12\",\"admob_url\":\"u\",\"admob_image_url\":\"i\"},{\"admob_id\":\"x\",\"admob_url\":\"u\",\"admob_image_url\":\"i\"}," +
			"{\"admob_id\":4,\"admob_url\":5,\"admob_image_url\":\"i\"},7]}");
		// Entries are kept even when broken, but with defaults. An id of 3 or "12" is read as a
		// number, while an id of "x" gives 0 but keeps its url. A numeric url empties both the url
		// and the id, and the bare 7 gives id 0 and url "".
		Assert.Equal(new[] { 3, 12, 0, 0, 0 }, ads.Select(a => a.id));
		Assert.Equal(new[] { "http://ad.example", "u", "u", "", "" }, ads.Select(a => a.url));
		Assert.Equal("http://ad.example/a.png", ads[0].imageUrl);
		// A reply that is not an object holding a "list" array returns null instead of an empty
		// list.
		foreach (string bad in new[] { "<html>503</html>", "[]", "{}", "{\"list\":{}}" })
			Assert.Null(NetworkUtility.ConvertResponseToAdmobInfo(bad));
	}

	[Fact]
	public void TrophyInfoReadsPuzzlesWithStringOrNumberFields()
	{
		string text = "{\"puzzle_id\":\"5\",\"puzzle_name\":\"P\",\"image_url\":\"i\",\"comp_flag\":\"1\",\"up_date\":\"20140102030405\"," +
			"\"achieve_text_list\":[{\"achieve_text\":\"T1\"},{\"achieve_text\":2}]}";
		string numbers = "{\"puzzle_id\":6,\"puzzle_name\":\"Q\",\"image_url\":\"j\",\"comp_flag\":0,\"up_date\":20140102030405,\"achieve_text_list\":[]}";
		// The third puzzle carries only puzzle_id 7, yet reads back as id 0 with a false comp flag
		// and a null text list.
		var info = NetworkUtility.ConvertResponseToTrophyInfo("{\"appli_name\":\"A\",\"puzzle_list\":[" + text + "," + numbers + ",{\"puzzle_id\":7}]}");
		Assert.Equal("A", info.appName);
		Assert.Equal(new[] { 5, 6, 0 }, info.puzzleList.Select(p => p.puzzleID));
		Assert.Equal(new[] { true, false, false }, info.puzzleList.Select(p => p.compFlag));
		// A numeric achieve_text reads back as null, while its slot in the list is kept.
		Assert.Equal(new[] { "T1", null }, info.puzzleList[0].achieveText);
		// up_date is read as fourteen digits: year, month, day, hour, minute and second.
		Assert.Equal(new DateTime(2014, 1, 2, 3, 4, 5), info.puzzleList[0].update);
		Assert.Equal(new DateTime(2014, 1, 2, 3, 4, 5), info.puzzleList[1].update);	// fourteen digits as a number
		Assert.Null(info.puzzleList[2].achieveText);
		// A reply gives null if it is not JSON, lacks appli_name, lacks puzzle_list, or has a
		// puzzle_list that is not an array.
		foreach (string bad in new[] { "oops", "{\"puzzle_list\":[]}", "{\"appli_name\":\"A\"}", "{\"appli_name\":\"A\",\"puzzle_list\":{}}" })
			Assert.Null(NetworkUtility.ConvertResponseToTrophyInfo(bad));
	}

	[Fact]
	public void TrophyAchieveReadsIdsAndFlagsAndSkipsBrokenEntries()
	{
		var got = NetworkUtility.ConvertResponseToTrophyAchieve("{\"puzzle_list\":[{\"puzzle_id\":5,\"achieve_id_list\":[" +
			"{\"achieve_id\":1,\"achieve_conf_flag\":0},{\"achieve_id\":\"16\",\"achieve_conf_flag\":\"1\"},{\"achieve_id\":2}]},{\"puzzle_id\":\"x\"}]}");
		Assert.Equal(5, got[0].puzzleID);
		// Ids may be numbers or strings. The third entry, which has no achieve_conf_flag, reads
		// back as id 0 with a false flag.
		Assert.Equal(new[] { 1, 16, 0 }, got[0].achieveID);
		Assert.Equal(new[] { false, true, false }, got[0].achieveConfFlag);
		// A puzzle whose id is not a number reads id 0 and gets no id list at all.
		Assert.Equal((0, null), (got[1].puzzleID, got[1].achieveID));
		foreach (string bad in new[] { "oops", "{}", "{\"puzzle_list\":5}" })
			Assert.Null(NetworkUtility.ConvertResponseToTrophyAchieve(bad));
	}

	[Fact]
	public void SmallRepliesReadOnlyFieldsOfTheRightType()
	{
		var init = NetworkUtility.ConvertResponseToGameInitiate("{\"regist_status\":\"1\",\"hash_id\":\"h\",\"serial_code_status\":1}");
		// regist_status is read from the string "1", hash_id from a string and serial_code_status
		// from a number. The second reply swaps those types, and each field falls back to false or
		// null.
		Assert.Equal((true, "h", true), (init.registStatus, init.hashID, init.bookLink));
		init = NetworkUtility.ConvertResponseToGameInitiate("{\"regist_status\":\"yes\",\"hash_id\":3,\"serial_code_status\":\"1\"}");
		Assert.Equal((false, null, false), (init.registStatus, init.hashID, init.bookLink));
		// A top-level array gives null, not an empty record.
		Assert.Null(NetworkUtility.ConvertResponseToGameInitiate("[]"));
		Assert.Equal("market://x", NetworkUtility.ConvertResponseToDlURLInfo("{\"dl_url\":\"market://x\"}").downloadURL);
		foreach (string bad in new[] { "oops", "{}", "{\"dl_url\":1}" })
			Assert.Null(NetworkUtility.ConvertResponseToDlURLInfo(bad));
		// A numeric url leaves news.url null but keeps the record. A reply missing its body gives
		// no record at all.
		var news = NetworkUtility.ConvertResponseToNewsDetail("{\"title\":\"t\",\"body\":\"b\",\"url\":1}");
		Assert.Equal(("t", "b", null), (news.title, news.body, news.url));
		Assert.Null(NetworkUtility.ConvertResponseToNewsDetail("{\"title\":\"t\"}"));
	}

	[Fact]
	public void Base64AndTextConversionsKeepJapaneseText()
	{
		const string text = "トロフィー 16";
		// The text is encoded as UTF-8 before Base64, so "abc" gives the standard "YWJj" and
		// Japanese text makes the round trip unchanged.
		Assert.Equal("YWJj", NetworkUtility.EncodeBase64("abc"));
		Assert.Equal(text, NetworkUtility.DecodeBase64(NetworkUtility.EncodeBase64(text)));
		// Input that is not Base64 throws FormatException and is not turned into an empty string.
		Assert.Throws<FormatException>(() => NetworkUtility.DecodeBase64("not base64!"));
		// StringToBytes gives UTF-8: one katakana character becomes these three bytes.
		Assert.Equal(new byte[] { 0xE3, 0x83, 0x88 }, NetworkUtility.StringToBytes("ト"));
		Assert.Equal(text, NetworkUtility.BytesToString(NetworkUtility.StringToBytes(text)));
		Assert.Equal("a\u00E3\u0083\u0088", NetworkUtility.Utf16ToUtf8("aト"));	// one char per UTF-8 byte
	}

	// ---- job 19: small parts ----------------------------------------------------------------------------------

	[Fact]
	public void ScreenRotationFollowsTheDeviceSettingAtStartAndOnResume()
	{
		// The device setting and the screen orientation are shared by every test, so both are
		// saved here and put back in the finally block.
		object setting = Device.Values["GetScreenRotation"];
		ScreenOrientation orientation = Screen.orientation;
		try
		{
			TestGame.Boot();
			Engine.Frame();		// the maker logo has set AutoRotation
			// A setting of 0 gives LandscapeLeft at start, and a setting of 1 gives AutoRotation
			// when the game resumes.
			Device.Values["GetScreenRotation"] = 0;
			new GameObject("rotation").AddComponent<ScreenRotation>();
			Engine.Frame();
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
			Device.Values["GetScreenRotation"] = 1;
			TestGame.Run("pause");
			// Changing the setting and pausing leaves the orientation alone. Only the resume that
			// follows reads the setting again.
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);	// read again only on resume
			TestGame.Run("resume");
			Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		}
		finally { Device.Values["GetScreenRotation"] = setting; Screen.orientation = orientation; }
	}

	[Fact]
	public void ScalableUIRootWidensTheHeightOnlyForNarrowerScreens()
	{
		int width = Screen.width, height = Screen.height;
		try
		{
			TestGame.Boot();
			// At 1024 by 768, the component sets the root as soon as it is added, before any
			// frame: automatic off, manual height 720, minimum 1 and maximum int.MaxValue.
			Screen.width = 1024; Screen.height = 768;
			GameObject go = new GameObject("UI Root");
			UIRoot root = go.AddComponent<UIRoot>();
			go.AddComponent<NGUIUtilScalableUIRoot>();
			Assert.Equal((false, 720, 1, int.MaxValue), (root.automatic, root.manualHeight, root.minimumHeight, root.maximumHeight));
			Screen.width = 1136; Screen.height = 640;
			Engine.Frame();
			// After one frame at 1136 by 640, the manual height becomes 640.
			Assert.Equal(640, root.manualHeight);
		}
		finally { Screen.width = width; Screen.height = height; }
	}

	[Fact]
	public void HideArrowHidesTheArrowOfTheEndThePanelHasReached()
	{
		TestGame.Boot();
		GameObject min = new GameObject("minArrow"), max = new GameObject("maxArrow");
		HideArrow hide = new GameObject("panel").AddComponent<HideArrow>();
		hide.minArrow = min; hide.maxArrow = max;
		hide.minLimit = -100; hide.maxLimit = 100; hide.Margin = 10;
		// Each row gives a position with the expected states of the two arrows. At -105, past
		// minLimit, the min arrow is hidden. At -90, the edge of the margin, both are shown. At 95
		// and at 110, within the margin of maxLimit or past it, the max arrow is hidden.
		foreach (var (x, minShown, maxShown) in new[] { (-105f, false, true), (-90f, true, true), (0f, true, true), (95f, true, false), (110f, true, false) })
		{
			hide.transform.localPosition = new Vector3(x, 0, 0);
			Engine.Frame();
			// x is part of both tuples so that a failing row names its position.
			Assert.Equal((x, minShown, maxShown), (x, min.activeSelf, max.activeSelf));
		}
	}

	[Fact]
	public void DestroyTimerRemovesItsObjectOnceItsTimeHasPassed()
	{
		TestGame.Boot();
		GameObject go = new GameObject("effect");
		go.AddComponent<DestroyTimer>().destroytimelimit = 1f;
		TestGame.Run("wait 0.9");
		// Unity's equality reads a destroyed object as null, so false here means the object still
		// exists 0.9 s into its 1 s limit.
		Assert.False(go == null);
		TestGame.Run("wait 0.2");
		// By 1.1 s in total, the limit has passed and the object is gone.
		Assert.True(go == null);
	}

	[Fact]
	public void DontDestroyOnLoadKeepsItsObjectThroughALevelLoad()
	{
		TestGame.Boot();
		GameObject kept = new GameObject("kept"), lost = new GameObject("lost");
		kept.AddComponent<DontDestroyOnLoad>();
		Engine.Frame();
		Application.LoadLevel("GARRIREXLogo");
		Engine.Frame();
		// Only the object with the component survives the level load, and the plain object is
		// destroyed.
		Assert.Equal((false, true), (kept == null, lost == null));
	}

	[Fact]
	public void DebugButtonRemovesItsObjectAtOnce()
	{
		TestGame.Boot();
		GameObject go = new GameObject("debugBtn");
		go.AddComponent<debugBtn>();
		Engine.Frame();
		// One frame is enough for the object to be destroyed.
		Assert.True(go == null);
	}

	// Both run within GARRIREXLogo's three seconds: resuming in another level stays silent (the last test).
	[Fact]
	public void AudioPausedInTheIntroReplaysTheIntroASecondAfterResume()
	{
		BootWithTitleMusic();
		TestGame.Run("wait 0.5", "pause");
		// Pausing half a second into the one-second intro saves the intro position, about 0.5.
		Assert.InRange(GlobalGameData.LoadIntroBGMTime(), 0.4f, 0.6f);
		Assert.DoesNotContain("playing=", TestGame.Run("screen"));
		// Nothing plays while paused, nor for the first 0.8 s after resume.
		Assert.DoesNotContain("playing=", TestGame.Run("resume", "wait 0.8", "screen"));
		// By 1.1 s after resume, the intro plays again.
		Assert.Contains("playing=BGM_00_Title_Intro", TestGame.Run("wait 0.3", "screen"));
	}

	[Fact]
	public void AudioPausedInTheLoopResumesTheLoopWhereItWas()
	{
		BootWithTitleMusic();
		TestGame.Run("wait 1.5", "pause");		// the intro is over, the loop half way
		// Once the intro is over, its saved time is 0, and the loop's position is saved instead.
		Assert.Equal(0f, GlobalGameData.LoadIntroBGMTime());
		Assert.InRange(GlobalGameData.LoadLoopBGMTime(), 0.3f, 0.7f);
		string screen = TestGame.Run("resume", "wait 1.1", "screen");
		Assert.Contains("playing=BGM_00_Title_Loop", screen);
		// After resume, the loop carries on and the intro is not replayed.
		Assert.DoesNotContain("playing=BGM_00_Title_Intro", screen);
	}

	[Fact]
	public void PlainMusicStopsTheIntroAndTheIntroCanStartAgain()
	{
		BootWithTitleMusic();
		AudioManager audio = AudioManager.instance;
		audio.StartCoroutine(audio.BGMPlay(AudioManager.BGMTYPE.BGM_03_Endress_Loop));
		string screen = TestGame.Run("wait 0.1", "screen");
		Assert.Contains("playing=BGM_03_Endress_Loop", screen);
		// A plain BGMPlay replaces the intro that is playing.
		Assert.DoesNotContain("playing=BGM_00_Title_Intro", screen);
		audio.StartCoroutine(audio.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_00_Title_Intro, AudioManager.BGMTYPE.BGM_00_Title_Loop));
		// A later LoopPointBGMPlay starts the intro again, so the earlier stop does not block it.
		Assert.Contains("playing=BGM_00_Title_Intro", TestGame.Run("wait 0.1", "screen"));
	}

	[Fact]
	public void AudioResumedInAnotherLevelStaysSilent()
	{
		TestGame.Boot(boot: false);
		// Engine.Boot starts in the Boot level, so the pause is taken there, and the resume lands
		// after the load into GARRIREXLogo.
		Engine.Boot();
		AudioManager audio = AudioManager.instance;
		audio.StartCoroutine(audio.BGMPlay(AudioManager.BGMTYPE.BGM_00_Title_Loop));
		string log = TestGame.Run("pause", "resume", "wait 1.5", "screen");	// paused in Boot, resumed in GARRIREXLogo
		Assert.Contains("LoadLevel GARRIREXLogo", log);
		// The music paused in Boot is not restarted in the new level.
		Assert.DoesNotContain("playing=", log);
	}
}
