// Stand-in for NGUI 2's button parts (UIButton, UIButtonMessage, UIButtonScale, UIButtonOffset, UICheckbox). They
// react to the OnPress/OnClick messages that UICamera.Tap sends. The press feedback (scale, offset, colour) is not
// shown: those components only hold what the scripts give them.
using UnityEngine;

/// <summary>A switched-off button (isEnabled false, or the component disabled) ignores taps.</summary>
public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	[SerializeField] bool buttonEnabled = true;
	public bool isEnabled { get { return buttonEnabled; } set { buttonEnabled = value; } }
}

/// <summary>Sends functionName to target (or its own object) with the tapped object as argument, on its trigger.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }
	public GameObject target;
	public string functionName = "";
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Send();
	}
	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.one, pressed = Vector3.one;
	public float duration = 0.2f;
}

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover, pressed;
	public float duration = 0.2f;
}

/// <summary>Flips isChecked when a tap is released (OnPress(false), which UICamera sends just before OnClick), so
/// every OnClick receiver on the object, whatever its component order, reads the new state.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;
	void OnPress(bool isPressed) { if (!isPressed && enabled) isChecked = !isChecked; }
}
