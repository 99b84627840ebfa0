/*
 * Keeps the GameObject that carries this component alive across scene loads, starting from its
 * Start call.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    void Start () {
        DontDestroyOnLoad( gameObject );
	}
}
