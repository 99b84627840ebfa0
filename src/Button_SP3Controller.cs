/*
 * On click, calls CheckSP3Touch on the SPCommandController of Panel_QuizGame.
 */
using UnityEngine;

public class Button_SP3Controller : MonoBehaviour
{
    private void OnClick()
    {
            SPCommandController c = ((Component)GameObject.Find("Panel_QuizGame").transform).GetComponent<SPCommandController>();
            c.CheckSP3Touch();
    }
}
