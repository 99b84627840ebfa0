using UnityEngine;
using System.Collections;

/// <summary>
/// Indexes AudioManager's two BGM sources: the intro plays once on source 0, the loop repeats on source 1.
/// </summary>
public enum LoopType {
	Intro = 0,
	Loop  = 1,
}
