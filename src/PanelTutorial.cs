/*
 * Runs a tutorial menu: Start points every child UIButtonMessage at Button, which plays a sound
 * and, by button name, opens a tutorial prefab or sends moveL to PnaleMenu. While a tutorial
 * object exists, buttons and Escape are ignored. StartTutorial turns Input.enabled off and
 * registers EndTutorial on the TutorialController to turn it on again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelTutorial : MonoBehaviour
{
	private GameObject tObject;

	//  リソースフォルダルートディレクトリパス。
	private string rootName = "Prefabs/Panels/";

	// Use this for initialization
	private void Start()
	{
		foreach (UIButtonMessage buttonMessage in gameObject.GetComponentsInChildren<UIButtonMessage>())
		{
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "Button";
		}
	}

	// Update is called once per frame
	private void Update()
	{
		//  エスケープキー。
		if (Input.GetKeyUp(KeyCode.Escape) == true) {

			// A destroyed Unity object tests false, so this guard lifts once the tutorial object
			// is destroyed.
			if(tObject){
				return;
			}

			// SE再生。
			StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
			GameObject.Find("PnaleMenu").SendMessage("moveL");
		}
	}

	//  各ボタンタップ時の処理。
	public IEnumerator Button(GameObject obj)
	{
		if(tObject){
			yield break;
		}

		// SE再生。
		StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));

		switch (obj.name)
		{
			case "tMenu":
				StartTutorial ("MenuTutorial", "tutorial_menu0");
				break;

			case "tStage":
				StartTutorial ("EpisodeTutorial", "tutorial_episode0");
				break;

			case "tChara":
				StartTutorial ("CharaSelectTutorial", "tutorial_chara0");
				break;

			case "tQuiz":
				StartTutorial ("ButtleTutorial", "tutorial_buttle0");
				break;

			case "tEndress":
				StartTutorial ("EndressTutorial", "tutorial_endress0");
				break;

			case "Back":
				GameObject.Find("PnaleMenu").SendMessage("moveL");
				break;
		}

		yield return 0;
	}

	public void StartTutorial(string resourcesName,string imageName){
		Input.enabled = false;

		// Loads by name under Prefabs/Panels/, e.g. Prefabs/Panels/MenuTutorial.
		Object prefabs = Resources.Load(rootName + resourcesName);
		tObject = Object.Instantiate (prefabs) as GameObject;
		// Saved and reapplied around the parenting, since assigning transform.parent keeps world
		// values and would change the local ones.
		Vector3 Position = tObject.transform.localPosition;
		Vector3 Scale = tObject.transform.localScale;

		tObject.transform.parent = this.transform;
		tObject.transform.localPosition = Position;
		tObject.transform.localScale = Scale;

		//  コールバックサポートフィールドに値を登録。
		TutorialController tutorialController=tObject.GetComponent<TutorialController>() as TutorialController;
		// Registers this object and the EndTutorial name as the controller's callback target.
		tutorialController.afterCallObject = this.gameObject;
		tutorialController.afterCallMethod = "EndTutorial"; //  引数を取らず戻り値を返さないメソッドのみ呼び出し可能な仕様。

		tutorialController.imageName = imageName;

		// Hides the Label, Delite and Draw children, each of which the prefab must contain for
		// Find to succeed.
		tObject.transform.Find("Label").gameObject.SetActive(false);
		tObject.transform.Find("Delite").gameObject.SetActive(false);
		tObject.transform.Find("Draw").gameObject.SetActive(false);

		prefabs = null;
	}

	public void EndTutorial(){
		// Restores Input.enabled after StartTutorial turned it off.
		Input.enabled = true;
	}
}
