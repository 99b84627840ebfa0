/*
 * Answer button that, on a single-finger tap, passes its true/false state from SetState to
 * QuizController, using the boss-quiz marking path when the mode flag is true.
 */
using UnityEngine;

public class Button_AnsController : MonoBehaviour
{
   
		private bool state;
		private bool quizmode;
    private QuizController quiz;

    private void Awake()
    {
        quiz = DataTable.Instance.GetQuizScript();
    }

    public void SetState(bool n,bool mode)
    {
        state = n;
        quizmode = mode;
    }

    private void OnClick(){
        if (Input.touchCount > 1)
        {
            return;                           //タッチの数でかけないパターン
        }
        if (!quizmode)
        {
            quiz.MarkAnswer(state);
        }
        else
        {
            quiz.BossQuizMarkAnswer(state);
        }
		}
}
