/*
 * Builds the help panel from the PanelHelp prefab, and its buttons reach onButtonTapped through
 * PanelBase.initPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelHelp : PanelBase {
	
	public override void loadPanel() 
	{
		initPanel("Prefabs/Panels/PanelHelp");
	}
	
	/// <summary>
	/// There is no yield, so the body runs at once and returns null. tutorialReset sets three
	/// tutorial flags to 0.
	/// </summary>
	private IEnumerator onButtonTapped(GameObject sender)
	{
		switch(sender.name)
		{
			case "btnBack":
				StartCoroutine(changePanel(BaseController.PanelType.Menu));
				break;

			case "tutorialResetCheck":
				break;

			case "tutorialReset":
				PlayerPrefs.SetInt("gameTutorial", 0);
				PlayerPrefs.SetInt("endressTutorial", 0);
				PlayerPrefs.SetInt("charaTutorial", 0);

				PlayerPrefs.Save();
				break;
		}

		return null;
	}
	
}
