// Stand-in for the Unity engine's player loop: the object registry, lifecycle messages, coroutines, SendMessage,
// Instantiate/Destroy and level loading, driven frame by frame by the host (the example or a test).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const float FrameTime = 1f / 30f;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static string pendingLevel;
		public static bool QuitRequested { get; internal set; }
		/// <summary>Called by the host once a frame before the scripts' Update (NGUI's camera uses it).</summary>
		public static event Action BeforeUpdate;

		public static IEnumerable<GameObject> AllObjects()
		{
			return roots.ToList().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).Where(g => !g.destroyed);
		}
		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
		}

		/// <summary>Destroys every object, stops every coroutine and resets the clock and input (tests start from here).</summary>
		public static void Reset()
		{
			foreach (GameObject g in roots.ToList()) { g.destroyed = true; foreach (Transform t in g.transform.SelfAndDescendants()) { t.gameObject.destroyed = true; foreach (var c in t.gameObject.components) c.destroyed = true; } }
			roots.Clear(); coroutines.Clear(); toDestroy.Clear(); pendingLevel = null; QuitRequested = false;
			Time.Reset(); Input.Reset(); Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>Loads the first level at once, as the player does at start.</summary>
		public static void Boot(string firstLevel = "Boot") { LoadLevelNow(firstLevel); }

		public static void RunFor(float seconds)
		{
			int n = Mathf.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (!b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			BeforeUpdate?.Invoke();
			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				if (!b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
				if (!b.started) { b.started = true; Call(b, "Start"); }
				Call(b, "Update");
			}
			// Physics advances once per frame, after every Update, by that frame's delta, and no
			// FixedUpdate message is ever sent; Unity instead steps physics on a fixed timestep
			// and calls FixedUpdate before Update.
			Rigidbody.Simulate(Time.deltaTime);
			foreach (Coroutine c in coroutines.ToList()) if (!c.done && c.Ready()) c.Step();
			foreach (MonoBehaviour b in ActiveBehaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "LateUpdate");
			foreach (Coroutine c in coroutines.ToList()) if (!c.done && c.wait is WaitForEndOfFrame) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (var d in toDestroy.ToList()) if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadLevelNow(l); }
		}

		// ---- messages -------------------------------------------------------------------------------------------
		static readonly BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static MethodInfo FindMethod(Type type, string name, object arg, bool hasArg)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(All | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToList();
				var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && hasArg && Fits(m.GetParameters()[0].ParameterType, arg));
				var none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				var m1 = hasArg ? (one ?? none) : (none ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object)));
				if (m1 != null) return m1;
			}
			return null;
		}
		/// <summary>An argument reaches a parameter of its type, or a number a parameter of another number type.</summary>
		static bool Fits(Type p, object arg)
		{
			if (arg == null) return !p.IsValueType;
			return p.IsInstanceOfType(arg) || (p.IsPrimitive && arg.GetType().IsPrimitive && p != typeof(bool) && arg.GetType() != typeof(bool));
		}
		internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
		{
			try
			{
				Type p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
				if (p != null && p.IsPrimitive && arg != null && !p.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, p);
				object r = m.Invoke(b, p != null ? new[] { arg } : null);
				if (r is IEnumerator it) return StartCoroutine(b, it, m.Name);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> lifecycle = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static void Call(MonoBehaviour b, string name)
		{
			var key = new KeyValuePair<Type, string>(b.GetType(), name);
			if (!lifecycle.TryGetValue(key, out var m)) lifecycle[key] = m = FindMethod(b.GetType(), name, null, false);
			if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
		}
		internal static bool SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				var m = FindMethod(b.GetType(), name, arg, hasArg);
				if (m == null || b.destroyed) continue;
				any = true;
				Invoke(b, m, arg);
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
			return any;
		}

		// ---- coroutines -----------------------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			c.Step();
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && (name == null || c.methodName == name)).ToList()) c.done = true;
		}
		internal static IEnumerator InvokeLater(MonoBehaviour b, string name, float time)
		{
			yield return new WaitForSeconds(time);
			var m = FindMethod(b.GetType(), name, null, false);
			if (m != null) Invoke(b, m, null);
		}

		// ---- components and activation -----------------------------------------------------------------------
		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectField = go;
			Serialization.FillDefaults(c);
			go.components.Add(c);
			if (wake && c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
			return c;
		}
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}
		internal static void ActivationChanged(GameObject go, bool now)
		{
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				if (t.gameObject != go && !t.gameObject.activeSelfField) continue;
				if (t.gameObject != go && !IsActiveUpTo(t, go)) continue;
				foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (now) Wake(mb);
					else
					{
						StopCoroutines(mb, null);
						if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
					}
				}
			}
		}
		static bool IsActiveUpTo(Transform t, GameObject top)
		{
			for (; t != null && t.gameObject != top; t = t.parentField) if (!t.gameObject.activeSelfField) return false;
			return true;
		}

		// ---- destroy and instantiate ----------------------------------------------------------------------------
		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		/// <summary>
		/// A Transform given here falls through to the last branch and is only flagged destroyed,
		/// so it then compares equal to null while its GameObject and components live on; Unity
		/// refuses to destroy a Transform and logs an error instead.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
				{
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					{
						StopCoroutines(mb, null);
						if (mb.awoken && mb.enabled && t.gameObject.activeInHierarchy) Call(mb, "OnDisable");
						if (mb.awoken) Call(mb, "OnDestroy");
						mb.destroyed = true;
					}
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
				}
				if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
				else roots.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb) { StopCoroutines(mb, null); if (mb.awoken) Call(mb, "OnDestroy"); }
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		internal static Object Instantiate(Object original)
		{
			if (original is TextAsset ta) return new TextAsset { name = ta.name, text = ta.text };
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Any object that is not a TextAsset, GameObject or Component comes back as the same
			// instance here, unlike Unity, which returns a new copy of it.
			if (src == null) return original;
			GameObject copy = src.isPrefab && src.source != null ? Views.Build(src.source, false) : Serialization.Clone(src);
			copy.name = src.name + "(Clone)";
			Activate(copy);
			if (original is Component oc) return copy.components[src.components.IndexOf(oc)];
			return copy;
		}
		/// <summary>Runs Awake/OnEnable on every component of a freshly built, active tree.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				if (t.gameObject.activeInHierarchy)
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!mb.awoken) Wake(mb);
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in roots.ToList())
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						Transform t = r.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// ---- levels ---------------------------------------------------------------------------------------------
		internal static void RequestLevel(string name) { pendingLevel = name; }
		public static void LoadLevelNow(string name)
		{
			var node = Views.LoadLevel(name);
			if (node == null) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject g in roots.ToList()) if (!g.keep) DestroyNow(g);
			toDestroy.RemoveAll(d => d.Key == null);
			Console.WriteLine("LoadLevel " + name);
			Application.loadedLevelName = name;
			var built = Views.BuildAll(node.children, false);
			foreach (GameObject g in built) Activate(g);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		int resumeFrame;
		float resumeTime;
		readonly List<Coroutine> parents = new List<Coroutine>();

		internal bool Ready()
		{
			switch (wait)
			{
				case Coroutine c: return false;
				case WaitForSeconds _: return Time.time >= resumeTime;
				case WaitForEndOfFrame _: return false;
				case WWW w: return w.isDone;
				default: return Time.frameCount >= resumeFrame;
			}
		}

		internal void Step()
		{
			if (done) return;
			if (owner == null || owner.destroyed) { Finish(); return; }
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Finish(); return; }
			wait = routine.Current;
			switch (wait)
			{
				case WaitForSeconds w: resumeTime = Time.time + w.seconds; break;
				case IEnumerator it: wait = Engine.StartCoroutine(owner, it, null); goto case null;
				case null: break;
			}
			if (wait is Coroutine child)
			{
				if (child.done) { Step(); return; }
				child.parents.Add(this);
			}
			resumeFrame = Time.frameCount + 1;
		}
		void Finish()
		{
			done = true;
			foreach (Coroutine p in parents.ToList()) if (!p.done && p.wait == (object)this) p.Step();
		}
	}
}
