/*
 * Switches the hit icon on or off about every tenth of a second, from the gap between the front
 * enemy and front player that CharaController reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DistanceIconController : MonoBehaviour {

    private CharaController charaControll;
    private GameObject distanceIcon;

	// Use this for initialization
	void Start () 
    {
        // CharaController must sit on this same GameObject.
        charaControll = this.gameObject.GetComponent<CharaController>();
        distanceIcon = GameObject.Find("Sprite_IconDistance");

        StartCoroutine(IconChange());
	}
	
    private IEnumerator IconChange()
    {
        UISprite sprite = distanceIcon.transform.GetComponent<UISprite>();

        while(true)
        {
            yield return new WaitForSeconds(0.1f);

            // For example, a front enemy at 500 and a front player at 200 give 300, which is
            // within 380, so the icon turns on.
            float distance = charaControll.GetPosX_FrontEnemy() - charaControll.GetPosX_FrontPlayer();

            if(distance <= 380)
            {
                sprite.spriteName = "main_hiticon_on";
            }
            else
            {
                sprite.spriteName = "main_hiticon_off";
            }

            yield return null;
        }
    }
}
