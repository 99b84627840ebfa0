// Stand-in for the Unity engine's runtime services: Time (a 30 fps game clock, not the wall clock), Debug (prints),
// Application (levels, URLs, quit: printed), Screen, SystemInfo, PlayerPrefs (a file, see GAME_PREFS), Resources,
// and the engine's own Input, which the host feeds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			// Real time advances by the fixed frame step here, not by the wall clock as in Unity,
			// so it equals frameCount times Engine.FrameTime however long each frame took.
			realtimeSinceStartup += Engine.FrameTime;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; frameCount = 0; realtimeSinceStartup = 0; }
	}

	public static class Debug
	{
		/// <summary>
		/// Always false in this stub; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Always Android here, whatever the host runs on; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate;
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// Only prints the URL; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Console.WriteLine("Quit"); Engine.QuitRequested = true; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
		/// <summary>
		/// The refresh rate is fixed at 60 and the size is whatever the writable width and height
		/// fields hold; Unity reports the display's current mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The same fixed value on every run here; Unity gives an identifier of the device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static string deviceModel { get { return "Host Device"; } }
	}

	/// <summary>Kept in the file that GAME_PREFS names (default ./game.prefs), written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		public static string FilePath
		{
			get { string p = Environment.GetEnvironmentVariable("GAME_PREFS"); return string.IsNullOrEmpty(p) ? "game.prefs" : p; }
		}
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}
		internal static void Reload() { values = null; }
		static void Put(string key, string v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Put(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Put(key, "s:" + value); }
		static string Get(string key, char type) { return Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null; }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true })); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string file = Engine.Views.FindFile("Resources", path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".view")
			{
				if (!typeof(GameObject).IsAssignableFrom(type) && type != typeof(Object)) return null;
				if (!loaded.TryGetValue(file, out var prefab) || prefab == null)
					loaded[file] = prefab = Engine.Views.Build(Engine.Views.Parse(file).children[0], true);
				return prefab;
			}
			if (ext == ".txt" && (type == typeof(Object) || type == typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			// Untyped, a placeholder is the asset its extension names (.mat a Material), which the scripts cast with "as".
			if (type == typeof(Object)) type = ext == ".mat" ? typeof(Material) : ext == ".png" ? typeof(Texture2D) : ext == ".ogg" ? typeof(AudioClip) : type;
			if (type == typeof(Object) || type == typeof(GameObject) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
		/// <summary>
		/// An empty body in this stub; Unity unloads the assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>The engine's input state, fed by the host a frame at a time. The scripts read it through their own
	/// global Input class.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp, mouseHeld, pendingMouseUp;
		static readonly List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;

		/// <summary>Host: a key pressed this frame and released the next.</summary>
		public static void PressKey(KeyCode k) { down.Add(k); pendingUp.Add(k); }
		/// <summary>Host: a click at a screen point, down this frame and up the next.</summary>
		public static void Click(Vector3 position) { mousePosition = position; mouseDown = true; mouseHeld = true; pendingMouseUp = true; }
		/// <summary>Host: moves the held mouse (or lifts it when up is true).</summary>
		public static void MoveMouse(Vector3 position, bool press, bool release)
		{
			mousePosition = position;
			if (press) { mouseDown = true; mouseHeld = true; }
			if (release) { mouseUp = true; mouseHeld = false; }
		}
		public static void SetTouches(params Touch[] t) { touches.Clear(); touches.AddRange(t); }
		internal static void EndFrame()
		{
			down.Clear(); up.Clear(); mouseDown = false; mouseUp = false;
			foreach (var k in pendingUp) up.Add(k);
			pendingUp.Clear();
			if (pendingMouseUp) { pendingMouseUp = false; mouseUp = true; mouseHeld = false; }
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
		}
		internal static void Reset() { down.Clear(); up.Clear(); pendingUp.Clear(); mouseDown = mouseUp = mouseHeld = pendingMouseUp = false; touches.Clear(); }

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		/// <summary>
		/// Only button 0 is ever reported in this stub; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Escape, RightArrow, LeftArrow, UpArrow, DownArrow, Return, Space, Menu, Home, Mouse0 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
