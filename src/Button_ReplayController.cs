using UnityEngine;

public class Button_ReplayController : MonoBehaviour
{
    private void OnClick()
    {
        // Resumes play: restores pauseFlag and time scale, then removes the pause window by name.
        GlobalGameData.pauseFlag=true;
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
        Time.timeScale = 1.0f;
        Destroy(GameObject.Find("PauseWindow"));
    }

}
