// Stand-in for NGUI 2's tweens (UITweener, TweenPosition, TweenAlpha, TweenScale). A tween runs while enabled,
// moving its factor from 0 to 1 (or back) in a straight line over `duration` seconds and setting its property each
// frame. On the game clock's unscaled time by default (ignoreTimeScale), so it runs while Time.timeScale is 0, which
// AttackController's finishing effect waits on. Each tween plays once: at its end it switches itself off and then
// sends callWhenFinished to eventReceiver with itself as argument. Reset() goes back to the start of the current
// direction (`from` when playing forward); Play(forward) switches it on in that direction.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished = "";

	float factor, direction = 1f, lastRealtime;

	protected abstract void Apply(float f);

	void OnEnable() { lastRealtime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - lastRealtime : Time.deltaTime;
		lastRealtime = now;
		factor = duration > 0f ? Mathf.Clamp01(factor + direction * delta / duration) : (direction > 0f ? 1f : 0f);
		Apply(factor);
		if (direction > 0f ? factor < 1f : factor > 0f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public void Reset()
	{
		factor = direction > 0f ? 0f : 1f;
		Apply(factor);
	}

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float f) { transform.localScale = from + (to - from) * f; }
}

/// <summary>Fades the UIPanel or UIWidget on its object, or failing those the first widget below it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Apply(float f)
	{
		float a = from + (to - from) * f;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) { panel.alpha = a; return; }
		UIWidget widget = GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>();
		if (widget != null) widget.alpha = a;
	}
}
