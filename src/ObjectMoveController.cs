/*
 * Moves an object along local X at a set speed while its status is move, and runs two coroutines
 * every frame that keep X at -1200 or more and pin Y at -55 whenever gravity is off on its
 * rigidbody.
 */
using UnityEngine;
using System.Collections;

public class ObjectMoveController : MonoBehaviour {

	enum STATUS{
		stop,
		move,
	}
	private float moveValue;
    [SerializeField]
    STATUS status;

    private float bootMoveSpeed = 1.0f;

	// Use this for initialization
	void Start () {
		SetUp ();
	}

	public void SetUp(){
		moveValue = 150.0f * bootMoveSpeed;
		StartCoroutine(compensationPosX());
		StartCoroutine(compensationPosY());
	}

	// ÀW‚ð•â³‚·‚é
	IEnumerator compensationPosX(){
		while(true){
			// Clamps only the left edge; movement to the right has no limit here.
			if (transform.localPosition.x < -1200.0f) {
				transform.SetLocalPositionX(-1200.0f);
			}
			yield return null;
		}
	}

	IEnumerator compensationPosY(){
		while(true){
			if (rigidbody.useGravity == false){
				if(gameObject.transform.localPosition.y != -55.0f){
					transform.SetLocalPositionY(-55.0f);
				}
			}
			yield return null;
		}
	}

	// Update is called once per frame
	void Update () {
        if (status == STATUS.move) {
            transform.SetLocalPositionX(transform.localPosition.x + (moveValue * Time.deltaTime));
        }
	}

    /// <summary>
    /// The base speed is 150 units per second times s. Example: s = 2 moves 300 units per second.
    /// </summary>
    public void SetBootSpeed(float s) {
        bootMoveSpeed = s;
        moveValue = 150.0f * bootMoveSpeed;
    }
    
    public void SetMove(bool bMove)
    {
        if (bMove)
        {
            status = STATUS.move;
        }
        else
        {
            status = STATUS.stop;
        }
    }
}
