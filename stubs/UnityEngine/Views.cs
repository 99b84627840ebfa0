// Stand-in for the Unity engine's scene and prefab loading and its serializer: reads the plain-text views in
// Levels/ and Resources/ (syntax in the README), builds their objects, and sets inspector values as the
// serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Engine
	{
		public sealed class ViewNode
		{
			public string name, tag, file;
			public bool active = true;
			public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> components = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
			public List<ViewNode> children = new List<ViewNode>();
		}

		internal static class Views
		{
			static string root;
			public static string Root
			{
				get
				{
					if (root != null) return root;
					string env = Environment.GetEnvironmentVariable("GAME_ROOT");
					if (!string.IsNullOrEmpty(env)) return root = env;
					foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
						for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
							if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return root = d.FullName;
					var built = typeof(Engine).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "GameRoot");
					return root = built?.Value ?? Directory.GetCurrentDirectory();
				}
			}

			/// <summary>Finds a file below folder by a path without extension, ignoring case, as Resources.Load does.</summary>
			public static string FindFile(string folder, string path)
			{
				string dir = Path.Combine(Root, folder);
				string[] parts = path.Replace('\\', '/').Split('/');
				for (int i = 0; i < parts.Length - 1; i++)
				{
					if (!Directory.Exists(dir)) return null;
					dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
					if (dir == null) return null;
				}
				if (!Directory.Exists(dir)) return null;
				string last = parts[parts.Length - 1];
				return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
					.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase));
			}

			static readonly Dictionary<string, ViewNode> cache = new Dictionary<string, ViewNode>();
			public static ViewNode LoadLevel(string name)
			{
				string f = FindFile("Levels", name);
				return f == null ? null : Parse(f);
			}

			public static ViewNode Parse(string file)
			{
				if (cache.TryGetValue(file, out var cached)) return cached;
				var top = new ViewNode { name = Path.GetFileNameWithoutExtension(file), file = file };
				var stack = new List<ViewNode> { top };
				foreach (string raw in File.ReadAllLines(file))
				{
					if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
					int indent = raw.Length - raw.TrimStart(' ').Length, depth = indent / 2 + 1;
					var n = ParseLine(raw.Trim());
					n.file = file;
					while (stack.Count > depth) stack.RemoveAt(stack.Count - 1);
					stack[stack.Count - 1].children.Add(n);
					stack.Add(n);
				}
				return cache[file] = top;
			}

			static ViewNode ParseLine(string line)
			{
				var n = new ViewNode();
				int i = 0;
				string Word()
				{
					while (i < line.Length && line[i] == ' ') i++;
					int s = i;
					if (i < line.Length && line[i] == '"') { i = line.IndexOf('"', i + 1) + 1; return line.Substring(s + 1, i - s - 2); }
					while (i < line.Length && line[i] != ' ' && line[i] != '(') i++;
					return line.Substring(s, i - s);
				}
				n.name = Word();
				while (i < line.Length)
				{
					string w = Word();
					if (w.Length == 0) { i++; continue; }
					if (w.StartsWith("#")) { n.tag = w.Substring(1); continue; }
					if (w == "-") { n.active = false; continue; }
					var fields = new List<KeyValuePair<string, string>>();
					if (i < line.Length && line[i] == '(')
					{
						int end = Close(line, i);
						foreach (string part in SplitTop(line.Substring(i + 1, end - i - 1)))
						{
							int eq = part.IndexOf('=');
							fields.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
						}
						i = end + 1;
					}
					n.components.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(w, fields));
				}
				return n;
			}

			static int Close(string s, int open)
			{
				int depth = 0; bool str = false;
				for (int i = open; i < s.Length; i++)
				{
					char c = s[i];
					if (c == '"') str = !str;
					else if (str) continue;
					else if (c == '(' || c == '[' || c == '{') depth++;
					else if ((c == ')' || c == ']' || c == '}') && --depth == 0) return i;
				}
				throw new FormatException("unclosed bracket: " + s);
			}
			internal static List<string> SplitTop(string s)
			{
				var parts = new List<string>();
				int depth = 0, start = 0; bool str = false;
				for (int i = 0; i < s.Length; i++)
				{
					char c = s[i];
					if (c == '"') str = !str;
					else if (str) continue;
					else if (c == '(' || c == '[' || c == '{') depth++;
					else if (c == ')' || c == ']' || c == '}') depth--;
					else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
				}
				if (s.Trim().Length > 0) parts.Add(s.Substring(start));
				return parts;
			}

			/// <summary>Builds the view's top-level objects and their children; fields are set once all of them stand.</summary>
			public static List<GameObject> BuildAll(List<ViewNode> nodes, bool prefab)
			{
				var made = new List<KeyValuePair<ViewNode, GameObject>>();
				var built = nodes.Select(n => Make(n, null, prefab, made)).ToList();
				foreach (var m in made) SetFields(m.Key, m.Value, built);
				for (int i = 0; i < nodes.Count; i++) built[i].source = nodes[i];
				return built;
			}
			public static GameObject Build(ViewNode node, bool prefab) { return BuildAll(new List<ViewNode> { node }, prefab)[0]; }

			static GameObject Make(ViewNode node, Transform parent, bool prefab, List<KeyValuePair<ViewNode, GameObject>> made)
			{
				var go = new GameObject(node.name, true) { tag = node.tag ?? "Untagged", activeSelfField = node.active };
				go.isPrefab = prefab;
				if (parent != null) { go.transform.parentField = parent; parent.children.Add(go.transform); }
				else if (!prefab) roots.Add(go);
				foreach (var c in node.components)
				{
					if (c.Key == "Transform") continue;
					Type t = Serialization.FindType(c.Key) ?? throw new FormatException("unknown component " + c.Key + " in " + node.file);
					AddComponent(go, t, false);
				}
				made.Add(new KeyValuePair<ViewNode, GameObject>(node, go));
				foreach (ViewNode child in node.children) Make(child, go.transform, prefab, made);
				return go;
			}

			static void SetFields(ViewNode node, GameObject go, List<GameObject> built)
			{
				int idx = 1;
				foreach (var c in node.components)
				{
					Component comp = c.Key == "Transform" ? go.transform : go.components[idx++];
					foreach (var f in c.Value)
						try { Serialization.Set(comp, f.Key, f.Value, path => Resolve(path, built)); }
						catch (Exception e) { throw new FormatException(node.file + ": " + node.name + "." + c.Key + "." + f.Key + ": " + e.Message, e); }
				}
			}

			static GameObject Resolve(string path, List<GameObject> built)
			{
				string[] parts = path.Substring(2).Split('/');
				Transform t = built.FirstOrDefault(g => g.name == parts[0])?.transform ?? throw new FormatException("no object " + path);
				foreach (string p in parts.Skip(1))
					t = t.children.FirstOrDefault(ch => ch.gameObject.name == p) ?? throw new FormatException("no object " + path);
				return t.gameObject;
			}
		}
	}
}
