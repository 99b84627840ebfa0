/*
 * On click, passes the number set by SetState, plus this button, to
 * SPCommandController.CheckSP2Touch on Panel_QuizGame.
 */
using UnityEngine;

public class Button_SP2Controller : MonoBehaviour
{
	private int num;
    public void SetState(int n){
		num=n;
	}
    private void OnClick()
    {
            SPCommandController c = ((Component)GameObject.Find("Panel_QuizGame").transform).GetComponent<SPCommandController>();
            c.CheckSP2Touch(num, gameObject);      //このスクリプトで指定した値を，他のスクリプトに投げて処理する
    }
}
