/*
 * Holds a handler that, when called, starts NetworkController's clearServiceUnavailable coroutine;
 * Start does nothing.
 */
using UnityEngine;
using System.Collections;


public class ServiceUnavailable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	private IEnumerator onButtonTapped(){
		StartCoroutine(NetworkController.Instance.clearServiceUnavailable());
		yield return 0;
	}
}
