/*
 * When pressed, sends its state to CheckSP1Touch on Panel_QuizGame and, if that state is true,
 * hides the button so it cannot be pressed again.
 */
using UnityEngine;

public class Button_SP1Controller : MonoBehaviour
{

    private bool state;
    public void SetState(bool n)
    {
        state = n;
    }

    private void Press(){
    		GameObject page = GameObject.Find("Panel_QuizGame");            //GameObjectのpageにPanel_QuizGameを入れる

            page.SendMessage("CheckSP1Touch", state);                     //CheckSP1Touchメソッドを使う

            if (state) gameObject.SetActive(false);					    //クイズ画面からボタンを消す
    }
}
