/*
 * Returns to stage select after setting pauseFlag back to true and timeScale to 1.
 */
using UnityEngine;

public class Button_GotoStageSelectController : MonoBehaviour
{

    private void OnClick()
    {
        GlobalGameData.pauseFlag=true;
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
        Time.timeScale = 1.0f;
        Application.LoadLevel("StageSelect");
    }
}
