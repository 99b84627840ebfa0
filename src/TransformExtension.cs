using UnityEngine;
using System.Collections;

/// <summary>
/// Sets one axis of a transform's local position and keeps the other two.
/// </summary>
public static class TransformExtension {
	public static void SetLocalPositionX(this Transform t, float x) {
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform t, float y) {
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}

	public static void SetLocalPositionZ(this Transform t, float z) {
		Vector3 pos = t.localPosition;
		pos.z = z;
		t.localPosition = pos;
	}
}
