// Stand-in for 2D Toolkit's tk2dAnimatedSprite: plays named clips of a blank animation library. Every clip lasts
// ClipLength seconds of scaled game time (Time.deltaTime, so clips stand still at time scale 0) and plays once;
// when its time has passed, animationCompleteDelegate (if set) is called with the clip's id. The scripts clear the
// delegate on the motions that loop in the game (walk, wait, stop, win), so a loop's end is never seen by them.
// Play restarts the clip even when it is the one playing. Nothing is drawn.
using UnityEngine;

public class tk2dAnimatedSprite : MonoBehaviour
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public const float ClipLength = 0.5f;

	public tk2dSpriteAnimation Library;
	[System.NonSerialized] public AnimationCompleteDelegate animationCompleteDelegate;
	public Color color = Color.white;

	int clipId = -1;
	float clipTime;
	bool playing;

	public void Play(string name)
	{
		clipId = Library != null ? Library.ClipId(name) : -1;
		clipTime = 0f;
		playing = true;
	}

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		if (clipTime < ClipLength) return;
		playing = false;
		if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
	}
}
