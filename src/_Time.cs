/*
 * Measures real seconds between frames without regard to Time.timeScale, so it keeps working while
 * the game is paused. StartDeltaTime sets the baseline, and UpdateDeltaTime refreshes deltaTime.
 */
using UnityEngine;

public static class _Time
{
	/// <summary>
	/// 計測開始時の時刻を記憶しておく
	/// </summary>
	private static float	fLastTime;
	
	/// <summary>
	/// 経過時間を保持しておく
	/// </summary>
	private static float	fDeltaTime;
	
	private static int		iLastFrame = 0;
	
	public static void StartDeltaTime()
	{
		fLastTime = Time.realtimeSinceStartup;
		iLastFrame = Time.frameCount;
	}
	
	
	public static void UpdateDeltaTime()
	{
		int iFrame = Time.frameCount;
		// Only the first call in each frame updates the value, and later calls in that same frame
		// keep it.
		if(iFrame != iLastFrame)
		{
			float fCurrTime = Time.realtimeSinceStartup;
			fDeltaTime = fCurrTime - fLastTime;
			fLastTime = fCurrTime;
			iLastFrame = iFrame;
		}
	}
	
	
	public static float deltaTime{
		
		get { return fDeltaTime; }
	}
	
}
