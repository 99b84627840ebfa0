// Stand-in for NGUI 2's UICamera, the part that turns a touch into messages. There is no raycast: the host (the
// example or a test) names the touched object with UICamera.Tap. The tap is handled at the start of the next frame
// (Engine.BeforeUpdate, before the scripts' Update), as the camera handles touches in its own update: when the
// scripts' Input.enabled is on and the object is active, and its UIButton (if any) is enabled and isEnabled, the
// object gets OnPress(true), OnPress(false) and OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<GameObject> taps = new List<GameObject>();

	static UICamera() { Engine.BeforeUpdate += Dispatch; }

	/// <summary>Host: a touch on go, handled at the next frame.</summary>
	public static void Tap(GameObject go) { taps.Add(go); }

	static void Dispatch()
	{
		if (taps.Count == 0) return;
		GameObject[] now = taps.ToArray();
		taps.Clear();
		foreach (GameObject go in now) Touch(go);
	}

	static void Touch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy || !global::Input.enabled) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && (!button.enabled || !button.isEnabled)) return;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
