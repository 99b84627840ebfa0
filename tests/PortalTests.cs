// Boot to the title screen and the portal parts (jobs 1, 2, and from 19 StoreLink, ForceUpdate, ServiceUnavailable,
// BrisanexAlready, MessageDialog), with NetworkController's error paths, against the portal stand-in.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class PortalTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so each test gets its
	/// own portal server.
	/// </summary>
	readonly TestPortal portal = new TestPortal();

	public void Dispose() { portal.Dispose(); }

	// A second start: Logo goes on to Title by itself; after the fade and the slide-in.
	static void ToTitle()
	{
		// Storing the agreement before boot makes the logo go straight on to Title, and 7.5 s
		// covers the fade and the slide-in.
		TestGame.Boot(() => GlobalGameData.SaveAgreed());
		TestGame.Run("wait 7.5");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	static string ClosedPort()
	{
		// Binding to port 0 lets the system pick a free port. Stopping at once leaves nothing
		// listening there, so connections to it are refused.
		var t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int port = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return "127.0.0.1:" + port;
	}

	// A tap on a ForceUpdate button, as a force-update notice would hold it.
	static string TapForceUpdate()
	{
		var go = new GameObject("ForceUpdate");
		go.AddComponent<UIButton>();
		// UIButtonMessage sends "Button" to the object when it is tapped, which reaches the
		// ForceUpdate component.
		go.AddComponent<UIButtonMessage>().functionName = "Button";
		go.AddComponent<ForceUpdate>();
		return TestGame.Run("tap ForceUpdate", "wait 0.1");
	}

	[Fact]
	public void FirstRunShowsTheAgreementAndAgreeingOpensTheTitle()
	{
		TestGame.Boot();
		// On a first run with no agreement stored, the logo shows the agreement dialog, not the
		// title.
		Assert.Contains("PanelAgreeDialog", TestGame.Run("wait 7", "screen"));
		Assert.Contains("OpenURL https://portal.example/terms/terms_list.php?id=26", TestGame.Run("tap btnPolicy"));
		Assert.Contains("LoadLevel Title", TestGame.Run("tap btnAgree"));
		Assert.Equal(1, GlobalGameData.LoadIsAgreed());
	}

	[Fact]
	public void OnceAgreedTheLogoGoesToTheTitleByItself()
	{
		TestGame.Boot(() => GlobalGameData.SaveAgreed());
		// Carriage returns are removed so that the two loads match as consecutive lines whatever
		// the line endings.
		Assert.Contains("LoadLevel Logo\nLoadLevel Title", TestGame.Run("wait 7").Replace("\r", ""));
	}

	[Fact]
	public void TitleShowsItsButtonsAndTheAdAndOpensTheirPages()
	{
		ToTitle();
		string screen = TestGame.Run("screen");
		Assert.Contains("playing=BGM_00_Title_Intro", screen);
		Assert.Contains("panel_AdMob\n        button_AdMob", screen.Replace("\r", ""));
		Assert.Contains("OpenURL " + Portal.PortalServer.AdUrl, TestGame.Run("tap button_AdMob"));
		Assert.Contains("OpenURL http://faq.example/contact/faq_list/1408", TestGame.Run("tap titleBtnSupport"));
		Assert.Contains("OpenURL https://portal.example/terms/terms_list.php?id=26", TestGame.Run("tap titleBtnPolicy"));
		Assert.Contains("LoadLevel MainScene", TestGame.Run("tap titleBtnTap", "wait 0.5"));
	}

	[Fact]
	public void EscapeTogglesTheQuitDialogWhoseButtonsCancelAndQuit()
	{
		ToTitle();
		Assert.Null(TestGame.Find("QuitDialog"));
		TestGame.Run("key Escape");
		Assert.NotNull(TestGame.Find("QuitDialog"));
		TestGame.Run("key Escape");
		Assert.Null(TestGame.Find("QuitDialog"));
		TestGame.Run("key Escape", "tap QuitCancel");
		Assert.Null(TestGame.Find("QuitDialog"));
		Assert.Contains("Quit", TestGame.Run("key Escape", "tap QuitApp"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BrisanexPopupLinksTheStoreAndRemembersDontShowAgain()
	{
		ToTitle();
		// With the popup open, Escape leaves the quit dialog closed.
		TestGame.Run("tap titleBtnBrisanex", "key Escape");
		Assert.NotNull(TestGame.Find("Anchor/BrisanexAlreadyDialog"));
		Assert.Null(TestGame.Find("QuitDialog"));
		TestGame.Run("tap cancel");	// StoreLink hides it
		Assert.Null(TestGame.Find("BrisanexAlreadyDialog"));

		string portalLink = "OpenURL market://details?id=com.elrira.spmoja001";
		Assert.Contains(portalLink, TestGame.Run("tap titleBtnBrisanex", "tap Button_store_link", "wait 0.1"));
		Assert.Null(TestGame.Find("BrisanexAlreadyDialog"));
		// Opening the store from the popup alone leaves the don't-show-again key at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("BrisanexAlready"));

		// After this sequence of taps, the key is stored as 1, and the next button tap goes to the
		// store without showing the popup.
		TestGame.Run("tap titleBtnBrisanex", "tap Draw", "tap Delite", "tap Draw", "tap Button_store_link", "wait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("BrisanexAlready"));
		Assert.Contains(portalLink, TestGame.Run("tap titleBtnBrisanex"));
		Assert.Null(TestGame.Find("BrisanexAlreadyDialog"));
	}

	[Fact]
	public void ForceUpdateOpensTheStoreUrlThePortalGives()
	{
		ToTitle();
		Assert.Contains("OpenURL " + Portal.PortalServer.StoreUrl, TapForceUpdate());
	}

	[Fact]
	public void WithThePortalDownTheTitleHasNoAdAndTheStoreLinkSaysSo()
	{
		// Every request goes to a port where nothing listens, so the portal cannot be reached.
		WWW.HostOverride = ClosedPort();
		ToTitle();
		Assert.NotNull(TestGame.Find("titleBtnTap"));
		Assert.Null(TestGame.Find("button_AdMob"));

		TapForceUpdate();
		// The dialog shows its message about the store address that could not be fetched.
		Assert.Equal("ストアのURLを取得できませんでした", TestGame.Find("Anchor/MessageDialog/label").GetComponent<UILabel>().text);
		TestGame.Run("tap MessageDialog/ok", "wait 0.1");
		Assert.Null(TestGame.Find("MessageDialog"));
	}

	[Fact]
	public void AMalformedReplyGivesNoAdAndNoStoreUrl()
	{
		var server = new HttpListener();
		WWW.HostOverride = ClosedPort();
		server.Prefixes.Add("http://" + WWW.HostOverride + "/");
		server.Start();
		// The listener answers every request with the same HTML page until it is closed.
		Task.Run(async () =>
		{
			while (server.IsListening)
			{
				HttpListenerContext c = await server.GetContextAsync();
				c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("<html>busy</html>"));
				c.Response.Close();
			}
		});
		try
		{
			ToTitle();
			Assert.Null(TestGame.Find("button_AdMob"));
			// A reply that cannot be read opens no store page and shows the message dialog
			// instead.
			Assert.DoesNotContain("OpenURL", TapForceUpdate());
			Assert.NotNull(TestGame.Find("Anchor/MessageDialog"));
		}
		finally { server.Close(); }
	}

	[Fact]
	public void AnUnavailablePortalShowsTheNoticeAndATapTakesItDown()
	{
		// The portal server is set to report itself unavailable before the title loads.
		portal.Server.Unavailable = true;
		ToTitle();
		Assert.Null(TestGame.Find("button_AdMob"));
		Assert.NotNull(TestGame.Find("PanelTitle(Clone)/ServiceUnavailable"));
		TestGame.Run("tap ServiceUnavailable", "wait 0.1");
		// One tap on the notice removes it.
		Assert.Null(TestGame.Find("ServiceUnavailable"));
	}
}
