using UnityEngine;
using System.Collections;

/// <summary>
/// The scripts' own Input: it hides UnityEngine.Input and passes its keys, mouse and touches through only
/// while input is on. Input.enabled is a counted lock: each "enabled = false" adds one, each
/// "enabled = true" takes one off (down to 0), and input is on at 0.
/// </summary>
public static class Input {
	public static int m_animCount = 0;

	public static bool enabled {
		get { return m_animCount == 0; }
		set {
			if(value) {
				if(m_animCount > 0)
					m_animCount--;
			} else {
				m_animCount++;
			}
		}
	}

	public static bool GetKeyUp(KeyCode key) {
		return enabled && UnityEngine.Input.GetKeyUp(key);
	}

	public static bool GetKeyDown(KeyCode key) {
		return enabled && UnityEngine.Input.GetKeyDown(key);
	}

	public static bool GetMouseButtonDown(int button) {
		return enabled && UnityEngine.Input.GetMouseButtonDown(button);
	}

	public static bool GetMouseButtonUp(int button) {
		return enabled && UnityEngine.Input.GetMouseButtonUp(button);
	}

	public static bool GetMouseButton(int button) {
		return enabled && UnityEngine.Input.GetMouseButton(button);
	}

	public static Vector3 mousePosition {
		get { return UnityEngine.Input.mousePosition; }
	}

	public static int touchCount {
		get { return enabled ? UnityEngine.Input.touchCount : 0; }
	}

	public static Touch GetTouch(int index) {
		return UnityEngine.Input.GetTouch(index);
	}
}
