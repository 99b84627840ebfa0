/*
 * Binds the option panel's BGM and SE sliders to handlers that write the volumes straight to
 * PlayerPrefs, and handles the back button and the vibration checkbox.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelOption : PanelBase {
	
	public override void loadPanel () {
		initPanel ("Prefabs/Panels/PanelOption");

		UISlider[] sliders = m_curPanelGameObject.GetComponentsInChildren<UISlider>();
		foreach(UISlider slider in sliders){
			if("optionSliderBGM".Equals(slider.name)){
				slider.eventReceiver = this.gameObject;
				slider.functionName = "OnBgmChanged";
			}else if("optionSliderSE".Equals(slider.name)){
				slider.eventReceiver = this.gameObject;
				slider.functionName = "OnSeChanged";
			}
		}
	}


	public IEnumerator onButtonTapped(GameObject sender){
		switch(sender.name){
		case "btnBack":
      // Returns to the menu through the panel controller.
      StartCoroutine( changePanel(BaseController.PanelType.Menu) );
			break;
		
		case "chkOnOff":
			UICheckbox chkOnOff = sender.GetComponent<UICheckbox>();
			// The checkbox state is saved as 1 or 0 and written to disk right away.
			if( chkOnOff.isChecked ){//on
				PlayerPrefs.SetInt(Consts.PREF_VIBRATION, 1);
        PlayerPrefs.Save();
      }else{//off
				PlayerPrefs.SetInt(Consts.PREF_VIBRATION, 0);
        PlayerPrefs.Save();
      }
			break;

		}
		yield return 0;
	}

	/*------------------------------
	 *  BGM音量の変更処理
	 -----------------------------*/
	void OnBgmChanged(float val){
		// Saves on every slider change, with no audio reload, unlike PanelMenu's handlers.
		PlayerPrefs.SetFloat(GlobalGameData.PREFS_BGM_VOLUME, val);
		PlayerPrefs.Save();
	}

	
	
	/*------------------------------
	 *  SE音量の変更処理
	 -----------------------------*/
	void OnSeChanged(float val){
		PlayerPrefs.SetFloat(GlobalGameData.PREFS_SE_VOLUME, val);
		PlayerPrefs.Save();
	}	
}
