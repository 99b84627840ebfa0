using UnityEngine;

public class LoadGameScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Loads the Game scene as soon as this object starts.
		Application.LoadLevel ("Game");
	
	}
	
}
