using UnityEngine;
using System.Collections;

public class CheckLVL : MonoBehaviour {
	

	public TextAsset ServiceBinder;
	
	void Start () {
		StartCoroutine(setup());
	}
	
	/// <summary>
	/// Loads the "GARRIREXLogo" scene as soon as this starts.
	/// </summary>
	private IEnumerator setup() {
		Application.LoadLevel("GARRIREXLogo");
		yield return 0;
	}
}
