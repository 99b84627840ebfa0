using UnityEngine;

public class Button_ReplayController : MonoBehaviour
{
    private void OnClick()
    {
        // Resumes play: restores pauseFlag and time scale, then hides the pause window by name, which
        // Button_PauseController shows again on the next pause.
        GlobalGameData.pauseFlag=true;
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
        Time.timeScale = 1.0f;
        GameObject.Find("PauseWindow").SetActive(false);
    }

}
