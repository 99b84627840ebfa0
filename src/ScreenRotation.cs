/*
 * Sets the screen orientation from a value read through an Android plugin, once at start and again
 * each time the app resumes. A returned 0 locks the screen to LandscapeLeft, and any other value
 * allows auto-rotation.
 */
using UnityEngine;

public class ScreenRotation : MonoBehaviour
{
	private string m_pkgName = "com.namcobandaigames.spmoja008";
	
	void Start () {
        int edm_rotation = GetApplicationRotationSetting();
		
        if (edm_rotation == 0) {
            Screen.orientation = ScreenOrientation.LandscapeLeft;

		} else {
            Screen.orientation = ScreenOrientation.AutoRotation;
		}
 	}

	/// <summary>
	/// Passes the current Unity activity to the plugin's static GetScreenRotation and disposes all
	/// three Java handles before returning the result.
	/// </summary>
	private int GetApplicationRotationSetting () {
		AndroidJavaClass player 			 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pkgPlugin = new AndroidJavaClass(m_pkgName + ".PkgCtrl");
        int ret					 	 = pkgPlugin.CallStatic<int>("GetScreenRotation", currentActivity);
		currentActivity.Dispose();
		pkgPlugin.Dispose();
		player.Dispose();
		
		return ret;
	}
	
	// アプリがフォアグラウンドに戻ってきた時?
    // http://unity3d.com/support/documentation/ScriptReference/MonoBehaviour.OnApplicationPause.html
	void OnApplicationPause (bool pause)
	{
		// Only a resume (pause false) reads the setting again, so changes made while the app was
		// in the background take effect.
		if (pause == false)
		{
	        int edm_rotation = GetApplicationRotationSetting();
			 
	        if (edm_rotation == 0) {
	            Screen.orientation = ScreenOrientation.LandscapeLeft;
	
			} else {
	            Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}	
	}
}
