// Stand-in for NGUI 2's UISlider: a value from 0 to 1. Setting sliderValue (the scripts, or the host's `slide`
// command) clamps it and, when it changes, sends functionName to eventReceiver with the new value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "";
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == rawValue) return;
			rawValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}
