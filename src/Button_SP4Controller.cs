/*
 * Counts horizontal finger rubbing inside a strip near the bottom of the screen. For every 2700
 * reference units of accumulated travel, it sends AddSPBootATKCount to Panel_QuizGame. Update runs
 * ScrollPos only while exactly one finger touches.
 */
using UnityEngine;

public class Button_SP4Controller : MonoBehaviour
{
	private float movevalue;
	private float touchposx_old;
	
	private void Start(){
	}
	
	private void Update(){
		if(Input.touchCount == 1){
		  ScrollPos();
		}
	}
	
		void OnPress(bool pressed){
		}
  	private void ScrollPos()
		{
      // Positions are scaled to a 960x480 reference, so the strip (y up to 120, x from 250 to 700)
      // covers the same share of any screen.
      float touchpos_y = Input.GetTouch(0).position.y * (480f / Screen.height);           //タッチした位置をy軸の物差しに移す
      float touchpos_x = Input.GetTouch(0).position.x * (960f / Screen.width);            //タッチした位置をx軸の物差しに移す

      if (touchpos_y > 120 || touchpos_x < 250 || touchpos_x > 700)                       //指の位置がここ意外だったら
      {
          return;
      }

      if (Input.GetTouch(0).phase == TouchPhase.Began)                                    //タッチを始めた場合
      {

      }
      else if (Input.GetTouch(0).phase == TouchPhase.Ended)                               //タッチが終わった場合
      {

      }
      else if (Input.GetTouch(0).phase == TouchPhase.Moved)                               //タッチが移動した場合
      {
          // Direction is ignored, so back-and-forth strokes all add up. The previous x comes from
          // the last accepted frame, including the Began frame.
          movevalue += System.Math.Abs(touchposx_old - touchpos_x);                       //移動量 += |前回の位置 - 現在のタッチした位置|

          if (movevalue > 2700f)                                                          //移動量が2700を超えた場合
          {
              // Subtracting keeps the overflow: at 2750 one message is sent and 50 carries over.
              movevalue -= 2700f;

              GameObject page = GameObject.Find("Panel_QuizGame");

              page.SendMessage("AddSPBootATKCount");                                      //AddSPBootATKCount()を使用する
          }
      }

      touchposx_old = touchpos_x;
		}
		
		/// <summary>
		/// Same counting driven by the mouse, with the held left button standing in for a moving
		/// touch.
		/// </summary>
		private void ScrollPosMouse()
		{
			float touchpos_y = Input.mousePosition.y * (480f / Screen.height);
			float touchpos_x = Input.mousePosition.x * (960f / Screen.width);

			if(touchpos_y > 120  ||  touchpos_x < 250 ||touchpos_x > 700 ){        
				return;
			}	
			if(Input.GetMouseButtonDown(0) == true){
			}else if(Input.GetMouseButtonUp(0) == true){
			}else if(Input.GetMouseButton(0) == true){	
				movevalue += (System.Math.Abs(touchposx_old - touchpos_x));
				if(movevalue > 2700f){
					movevalue -= 2700f;	
					GameObject page = GameObject.Find("Panel_QuizGame");
					page.SendMessage("AddSPBootATKCount");                        //AddSPBootATKCount()を使用する
				}	
			}
			touchposx_old = touchpos_x;
		}
}
