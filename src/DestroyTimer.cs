using UnityEngine;

public class DestroyTimer : MonoBehaviour {
	public float destroytimelimit = 0.5f;
	private float timer; 
	
	// Use this for initialization
	void Start () {
		timer = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys on the first frame after elapsed time passes the limit, about 0.5 s by default.
		if ( timer > destroytimelimit ) {
			Destroy( this.gameObject );
		}
		else {
			timer += Time.deltaTime;
		}
	}
}
