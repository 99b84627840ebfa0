/*
 * Pause button that builds a hidden pause window at startup and shows it, freezing time, on a tap,
 * on release of Escape, or when OnApplicationPause reports a resume. Every route goes through
 * SetPauseDialog, which refuses while enableflag is off or Panel_Loading is active. The tap route
 * also refuses on multi-touch or once the game has ended.
 */
using UnityEngine;
using System.Collections;

public class Button_PauseController : MonoBehaviour
{
    public GameObject pausewindow;
    GameObject window;
    private bool enableflag = true;

    void Start()
    {

        // The window is named PauseWindow so Button_ReplayController can find it by name. It sits
        // under this button's parent at z -200 and starts inactive.
        window = (GameObject)Instantiate(pausewindow);                              //ポーズのプレハブを出す
        window.name = "PauseWindow";
        window.transform.parent = this.transform.parent;
        window.transform.localPosition = new Vector3(0, 0, -200);
        window.transform.localScale = new Vector3(1, 1, 1);
        window.SetActive(false);
    }

    void Update()
    {
        // The timeScale check stops Escape from reopening the dialog while time is already frozen,
        // for example by this pause or by a skill cut-in.
        if (Input.GetKeyUp(KeyCode.Escape) && Time.timeScale != 0)
        {
            StartCoroutine(SetPauseDialog());                                       //ポーズの実行
        }
    }

    private void OnClick()
    {
        if (!enableflag) return;

        if (Input.touchCount > 1)
        {
            return;
        }
        if (DataTable.Instance.GetGameEnd())
        {
            return;
        }
        StartCoroutine(SetPauseDialog());                                           //ポーズ画面の実行
    }

    private IEnumerator SetPauseDialog()
    {
        if (!enableflag)
        {
            yield break;                                                       //yield breakで終了して、データを返さずに閉じる
        }
        GameObject loading = GameObject.Find("Panel_Loading");                 //Panel_Loadingを受け取り
        if (loading != null && loading.activeSelf)                             //Panel_Loadingとその子供がアクティブだったら
        {
            yield break;
        }

        // pauseFlag false turns off CameraController's touch handling until resume or a scene
        // change sets it back to true.
        GlobalGameData.pauseFlag=false;
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
        Time.timeScale = 0.0f;
        window.SetActive(true);                                                //ポーズ画面のプレハブをアクティブにする(受け取った半透明画面を表示)
        window.GetComponent<Pause>().SetUp();                                  //ポーズ画面のメーソッドを実行させる
        yield return 0;
    }

    private void EnabelPauseButton()
    {
        enableflag = true;
    }

    private void DisablePauseButton()
    {
        enableflag = false;
    }
    private void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
        }
        else 
        {
            StartCoroutine(SetPauseDialog());
        }
    }
}
