using UnityEngine;

public class LoadStageScene : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Loads StageSelect as soon as this object starts.
		Application.LoadLevel ("StageSelect");
	}
}
