// The engine host's part: loads the first level, runs frames at 30 fps of game time, and turns typed lines into
// taps, keys, slides, drags, waits and screen dumps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>Runs one typed line; returns false once the game has quit or the line was "quit".</summary>
	public static bool Execute(string line)
	{
		// Only spaces split words, and a run of them counts as one, so no argument can contain a
		// space.
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with # are skipped, and true keeps the
		// reading loop going.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
			case "tap":
				if (w.Length == 1) { UnityEngine.Input.Click(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0)); }
				else
				{
					GameObject go = FindShown(w[1]);
					if (go == null) { Console.WriteLine("no object " + w[1]); return true; }
					// The mouse click stays at the screen centre while UICamera.Tap sends the tap
					// to the found object, so its screen position does not matter.
					UnityEngine.Input.Click(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0));
					UICamera.Tap(go);
				}
				Engine.Frame(); Engine.Frame();
				break;
			case "key":
				// Key names match KeyCode ignoring case; an unknown or missing name throws out of
				// Execute.
				UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Engine.Frame(); Engine.Frame();
				break;
			case "slide":
				{
					UISlider s = FindShown(w[1])?.GetComponent<UISlider>();
					if (s == null) { Console.WriteLine("no slider " + w[1]); return true; }
					s.sliderValue = float.Parse(w[2], Inv);
					Engine.Frame();
					break;
				}
			case "drag":
				{
					float[] p = w.Skip(1).Take(4).Select(x => float.Parse(x, Inv)).ToArray();
					const int steps = 6;
					for (int i = 0; i <= steps; i++)
					{
						// Seven evenly spaced points, one frame each: "drag 0 0 60 120" gives
						// (0,0), (10,20) … (60,120).
						var pos = new Vector3(p[0] + (p[2] - p[0]) * i / steps, p[1] + (p[3] - p[1]) * i / steps, 0);
						// The first point presses and begins the touch, and the last releases and
						// ends it.
						UnityEngine.Input.MoveMouse(pos, i == 0, i == steps);
						UnityEngine.Input.SetTouches(new Touch { position = pos, phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved });
						Engine.Frame();
					}
					Engine.Frame();
					break;
				}
			case "wait":
				Engine.RunFor(float.Parse(w[1], Inv));
				break;
			case "pause":
			case "resume":
				// Copied to a list first, so the set of objects messaged is fixed before any
				// handler runs; objects without the handler are skipped.
				foreach (GameObject g in Engine.AllObjects().ToList())
					g.SendMessage("OnApplicationPause", w[0] == "pause", SendMessageOptions.DontRequireReceiver);
				Engine.Frame();
				break;
			case "screen":
				Console.Write(Screen());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
		}
		// Once the game asks to quit, any command ends the reading loop as "quit" does.
		return !Engine.QuitRequested;
	}

	/// <summary>The active object whose path ends with the given name or path (a tap can only reach what shows).</summary>
	public static GameObject FindShown(string path)
	{
		// Matches whole segments: for Root/Panel/ok, "ok" and "Panel/ok" match but "k" does not;
		// the first match in AllObjects' order wins.
		return Engine.AllObjects().Where(g => g.activeInHierarchy)
			.FirstOrDefault(g => ("/" + PathOf(g)).EndsWith("/" + path, StringComparison.Ordinal));
	}
	static string PathOf(GameObject g)
	{
		string p = g.name;
		for (Transform t = g.transform.parent; t != null; t = t.parent) p = t.gameObject.name + "/" + p;
		return p;
	}

	/// <summary>The level's name, then each active object with what it shows.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder("level " + Application.loadedLevelName + "\n");
		foreach (GameObject root in Engine.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
			Dump(root.transform, 0, sb);
		return sb.ToString();
	}
	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.gameObject.name);
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if (c is Behaviour b && !b.enabled) continue;
			if (c is AudioSource a) { if (a.isPlaying) sb.Append(" playing=").Append(a.clip.name).Append(" volume=").Append(a.volume.ToString("0.00", Inv)); continue; }
			foreach (string member in new[] { "text", "spriteName", "sliderValue", "fillAmount", "isChecked", "isEnabled", "alpha" })
			{
				object v = Value(c, member);
				// Defaults are left out: an alpha or fillAmount of exactly 1 and an isEnabled of
				// true print nothing.
				if (v == null || ((member == "alpha" || member == "fillAmount") && (float)v == 1f) || (member == "isEnabled" && (bool)v)) continue;
				sb.Append(' ').Append(member == "spriteName" ? "sprite" : member).Append('=');
				// Floats get two decimals, strings are quoted with newlines shown as \n, and bools
				// print as True or False.
				sb.Append(v is float f ? f.ToString("0.00", Inv) : v is string s ? "\"" + s.Replace("\n", "\\n") + "\"" : v.ToString());
			}
		}
		sb.Append('\n');
		// A child that is inactive itself is skipped along with everything below it.
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Dump(child, depth + 1, sb);
	}
	static object Value(Component c, string member)
	{
		const BindingFlags f = BindingFlags.Instance | BindingFlags.Public;
		Type t = c.GetType();
		// Only types whose name starts with UI are read; any other gives null and prints nothing.
		if (!t.Name.StartsWith("UI")) return null;	// NGUI's widgets

		PropertyInfo p = t.GetProperty(member, f);
		// A property wins over a field of the same name; indexers are skipped, and a member that
		// is neither gives null.
		if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(c);
		return t.GetField(member, f)?.GetValue(c);
	}
}
