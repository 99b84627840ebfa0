// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour): the object tree the
// scripts run on. Written from the scripts' calls; no engine code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Instantiate(original);
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Position and rotation are set only after the clone's Awake and OnEnable have run, so
			// those see the source's pose; in Unity they already see the pose passed in.
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return o;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.AllObjects().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true, keep, isPrefab;
		internal Engine.ViewNode source;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObjectField = this });
			Engine.roots.Add(this);
		}
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			components.Add(new Transform { gameObjectField = this });
			if (!prefab) Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isPrefab) return false;
				for (Transform t = transform; t != null; t = t.parentField)
					if (!t.gameObject.activeSelfField) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.SelfAndDescendants().ToList()) t.gameObject.SetActive(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, true); }
		public Component AddComponent(string className) { return AddComponent(Serialization.FindType(className)); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().Where(c => !((Component)(object)c).destroyed).ToArray(); }
		public Component GetComponentInChildren(Type type)
		{
			return transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Transform t in transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).ToList())
				any |= Engine.SendMessage(t.gameObject, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public bool CompareTag(string t) { return tag == t; }

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;
		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }
		public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }
		public Renderer renderer { get { return gameObjectField.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return gameObjectField.GetComponent<Rigidbody>(); } }
		public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObjectField.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return gameObjectField.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObjectField.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectField.GetComponentsInChildren(type, includeInactive); }
		public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectField.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectField.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectField.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectField.BroadcastMessage(methodName, value, options); }
		public bool CompareTag(string t) { return gameObjectField.tag == t; }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.Invoke(this, m, value) as Coroutine;
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		/// <summary>
		/// The delayed call runs as a coroutine of this behaviour, so StopAllCoroutines,
		/// StopCoroutine with a null-named match, deactivating the object or destroying it all
		/// cancel it; Unity's Invoke is separate from coroutines and StopAllCoroutines does not
		/// cancel it.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(Engine.InvokeLater(this, methodName, time)); }
		public static void print(object message) { Debug.Log(message); }
	}
}
