/*
 * Menu button: plays the common sound and resets Time.timeScale to 1, since pausing sets it to 0
 * and the value is global across scenes. It then spawns the NextPanel prefab named Menu and loads
 * MainScene.
 */
using UnityEngine;

public class Button_GotoMenuController : MonoBehaviour
{
    private void OnClick()
    {
        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));                    //SE音を鳴らす

        Time.timeScale = 1.0f;                                                                                      //時間の管理を動かす
        GameObject loading = (GameObject)Instantiate(Resources.Load("Prefabs/NextPanel"));                          //プレハブを作る
        loading.name = "Menu";                                                                                      //プレハブに名前を付ける
        Application.LoadLevel("MainScene");                                                                                    //メニュー画面にする
    }
}
