// Stand-in for the Unity engine's serializer: inspector values from the views, the never-null rule for
// serializable fields, and the field copy that Instantiate makes of a live object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			t = typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.FullName == name || x.FullName == "UnityEngine." + name || x.FullName.Replace('+', '.') == name);
			return types[name] = t;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}
		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(Inst | BindingFlags.DeclaredOnly)) if (IsSerialized(f)) yield return f;
		}
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>As Unity's serializer, leaves no serializable class, array or list field of a component null.</summary>
		public static void FillDefaults(object o)
		{
			if (o is Transform) return;
			foreach (var f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
					else if (t == typeof(string)) v = "";
					else if (IsSerializableClass(t)) { v = Activator.CreateInstance(t, true); FillDefaults(v); }
					f.SetValue(o, v);
				}
				else if (v is Array a && IsSerializableClass(t.GetElementType()))
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null) { var e = Activator.CreateInstance(t.GetElementType(), true); FillDefaults(e); a.SetValue(e, i); }
			}
		}

		public static void Set(object target, string name, string text, Func<string, GameObject> resolve)
		{
			Type type = target.GetType();
			var f = type.GetField(name, Inst) ?? FindField(type, name);
			if (f != null) { f.SetValue(target, Parse(f.FieldType, text, resolve)); return; }
			var p = type.GetProperty(name, Inst) ?? throw new MissingMemberException(type.Name, name);
			p.SetValue(target, Parse(p.PropertyType, text, resolve));
		}
		static FieldInfo FindField(Type t, string name)
		{
			for (; t != null; t = t.BaseType) { var f = t.GetField(name, Inst | BindingFlags.DeclaredOnly); if (f != null) return f; }
			return null;
		}

		static float F(string s) { return float.Parse(s.Trim().TrimEnd('f'), CultureInfo.InvariantCulture); }

		public static object Parse(Type t, string text, Func<string, GameObject> resolve)
		{
			text = text.Trim();
			if (text == "null") return null;
			if (t == typeof(string)) return text.StartsWith("\"") ? text.Substring(1, text.Length - 2).Replace("\\n", "\n") : text;
			if (t == typeof(bool)) return text == "true";
			if (t.IsEnum) return Enum.Parse(t, text.Contains('.') ? text.Substring(text.LastIndexOf('.') + 1) : text);
			if (t == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
			if (t == typeof(float)) return F(text);
			if (t == typeof(double)) return (double)F(text);
			if (t == typeof(long)) return long.Parse(text, CultureInfo.InvariantCulture);
			if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Rect))
			{
				float[] n = Views_SplitTop(text.Substring(1, text.Length - 2)).Select(F).ToArray();
				float g(int i) => i < n.Length ? n[i] : 0f;
				if (t == typeof(Vector3)) return new Vector3(g(0), g(1), g(2));
				if (t == typeof(Vector2)) return new Vector2(g(0), g(1));
				if (t == typeof(Vector4)) return new Vector4(g(0), g(1), g(2), g(3));
				if (t == typeof(Rect)) return new Rect(g(0), g(1), g(2), g(3));
				if (t == typeof(Quaternion)) return Quaternion.Euler(g(0), g(1), g(2));
				return new Color(g(0), g(1), g(2), n.Length > 3 ? n[3] : 1f);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = Views_SplitTop(text.Substring(1, text.Length - 2)).Select(x => Parse(et, x, resolve)).ToList();
				if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var l = (IList)Activator.CreateInstance(t); foreach (var x in items) l.Add(x); return l;
			}
			if (text.StartsWith("{"))
			{
				object o = Activator.CreateInstance(t, true);
				foreach (string part in Views_SplitTop(text.Substring(1, text.Length - 2)))
				{
					int eq = part.IndexOf('=');
					Set(o, part.Substring(0, eq).Trim(), part.Substring(eq + 1), resolve);
				}
				FillDefaults(o);
				return o;
			}
			if (text.StartsWith("./"))
			{
				GameObject go = resolve(text);
				if (t == typeof(GameObject) || t == typeof(Object)) return go;
				if (t == typeof(Transform)) return go.transform;
				return go.GetComponent(t) ?? throw new FormatException(text + " has no " + t.Name);
			}
			if (text.StartsWith("@"))
			{
				Object asset = Resources.Load(text.Substring(1), t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t);
				if (asset == null) throw new FormatException("no resource " + text);
				if (typeof(Component).IsAssignableFrom(t)) return ((GameObject)asset).GetComponent(t);
				return asset;
			}
			if (typeof(Object).IsAssignableFrom(t) && text.StartsWith("\""))
			{
				var o = (Object)Activator.CreateInstance(t, true);
				o.name = text.Substring(1, text.Length - 2);
				return o;
			}
			throw new FormatException("can't read '" + text + "' as " + t.Name);
		}
		static List<string> Views_SplitTop(string s) { return Engine.Views.SplitTop(s); }

		/// <summary>Copies a live object tree as Instantiate does: fresh components with their serialized fields
		/// copied, references inside the tree pointed at the copies.</summary>
		public static GameObject Clone(GameObject src)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform))
					foreach (var f in Fields(sc.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(sc), map));
			return copy;
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, true) { tag = src.tag, activeSelfField = src.activeSelfField, layer = src.layer, isPrefab = false };
			if (parent == null) Engine.roots.Add(go); else { go.transform.parentField = parent; parent.children.Add(go.transform); }
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go; map[src.transform] = go.transform;
			foreach (Component c in src.components.Skip(1))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectField = go;
				if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, go.transform, map);
			return go;
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) nl.Add(CopyValue(x, map));
				return nl;
			}
			if (IsSerializableClass(v.GetType()))
			{
				object o = Activator.CreateInstance(v.GetType(), true);
				foreach (var f in Fields(v.GetType())) f.SetValue(o, CopyValue(f.GetValue(v), map));
				return o;
			}
			// Any other value, such as a Dictionary or an object of a class without
			// [Serializable], is handed over as the same object, so the copy and the source share
			// it; Unity's Instantiate does not serialize such fields, and the copy keeps what its
			// own construction set.
			return v;
		}
	}
}
