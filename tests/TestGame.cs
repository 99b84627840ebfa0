// Test helpers: each test starts from a fresh engine, a fresh prefs file and the first level.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	/// <summary>Empties the engine and the game's prefs; optionally saves prefs first; boots the first level.</summary>
	public static void Boot(Action prefs = null, bool boot = true)
	{
		Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-test-" + Environment.ProcessId + ".prefs"));
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Input.m_animCount = 0;
		prefs?.Invoke();
		if (boot) { Engine.Boot(); Engine.Frame(); }
	}

	/// <summary>Fresh prefs (optionally saved first), the first level's lasting objects, then the given level at
	/// once, as a load from another level leaves them; returns what the load printed.</summary>
	public static string Load(string level, Action prefs = null)
	{
		Boot(prefs, false);
		return Capture(() => { Engine.Boot(); Engine.LoadLevelNow(level); });
	}

	/// <summary>Runs typed lines as the start does, and returns what they printed.</summary>
	public static string Run(params string[] lines) { return Capture(() => { foreach (string l in lines) Host.Execute(l); }); }

	public static string Capture(Action run)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { run(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	public static GameObject Find(string path) { return Host.FindShown(path); }
}

/// <summary>The portal stand-in on a free port, with the game's portal host pointed at it until disposed.</summary>
public sealed class TestPortal : IDisposable
{
	readonly string host = WWW.HostOverride;
	public readonly Portal.PortalServer Server = Portal.PortalServer.Start(0);
	public TestPortal() { WWW.HostOverride = Server.Host; }
	public void Dispose() { WWW.HostOverride = host; Server.Dispose(); }
}
