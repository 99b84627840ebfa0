// Stand-in for the Unity engine's Transform: parent, children and local/world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentField; }
			set
			{
				// Only the world position is kept across the reparent here; Unity's parent setter
				// also keeps the world rotation and scale.
				Vector3 p = position;
				SetParentKeepLocal(value);
				position = p;
			}
		}
		internal void SetParentKeepLocal(Transform value)
		{
			bool was = gameObject.activeInHierarchy;
			if (parentField != null) parentField.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parentField = value;
			if (value != null) value.children.Add(this);
			else if (!gameObject.isPrefab) Engine.roots.Add(gameObject);
			bool now = gameObject.activeInHierarchy;
			if (was != now) Engine.ActivationChanged(gameObject, now);
		}

		public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.SelfAndDescendants()) yield return d;
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

		public Vector3 lossyScale
		{
			get { Vector3 s = localScale; for (Transform t = parentField; t != null; t = t.parentField) s = Vector3.Scale(s, t.localScale); return s; }
		}
		public Quaternion rotation
		{
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		/// <summary>
		/// Adds the step rotated by localRotation to localPosition, so a scaled or rotated parent
		/// scales or turns the step; Unity's Translate moves along the object's world axes,
		/// unaffected by scale.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += localRotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
	}
}
