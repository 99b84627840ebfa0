// Stand-in for 2D Toolkit's tk2dSpriteAnimation, the clip library asset. Blank (Resources.Load makes one for a
// placeholder file): a clip's id is the order in which its name was first played on this library.
using System.Collections.Generic;

public class tk2dSpriteAnimation : UnityEngine.Object
{
	readonly List<string> clips = new List<string>();

	public tk2dSpriteAnimation() { }

	internal int ClipId(string name)
	{
		int id = clips.IndexOf(name);
		if (id < 0) { id = clips.Count; clips.Add(name); }
		return id;
	}
}
