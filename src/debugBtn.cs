/*
 * Destroys its own GameObject in Awake, so the object never stays in the scene.
 */
using UnityEngine;

public class debugBtn : MonoBehaviour {
	
	public debugBtn ()
	{
	}
		
	void Awake()
	{
		Destroy(this.gameObject);
	}
}
