using UnityEngine;
using System.Collections;

public class EnemyPositionController : MonoBehaviour {
	
	//座標いじるよ～
	private Transform myTransform;
	
	/// <summary>
	/// 移動量
	/// </summary>
	private float moveValue;
	private float bootMoveSpeed = 1f;

	[SerializeField]
	private STATUS status = STATUS.stop;

	//ステータス用。～～～～～～～～～～～～～～～～～～～～～～～～～～～～
	enum STATUS
	{
		stop, move, 
	}
	
	// Use this for initialization
	void Start () {
		SetUp ();
	}
	
	public void SetUp()
	{
		myTransform = gameObject.transform;
		StartCoroutine(compensationPosX());
		StartCoroutine(compensationPosY());
	}

	/// <summary>
	/// Xの補正
	/// </summary>
	/// <returns>The pos x.</returns>
	private IEnumerator compensationPosX(){
		while (true) {
			// Enemies are never allowed further right than the spawn x.
			if(myTransform.localPosition.x > GameConstants.CHARAMAKE_POSX){
				myTransform.SetLocalPositionX(GameConstants.CHARAMAKE_POSX);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Yの補正
	/// </summary>
	/// <returns>The pos y.</returns>
	private IEnumerator compensationPosY(){
		while (true) {
			// While gravity is off the enemy is pinned to the ground line; with gravity on it may
			// fly during knockback.
			if(!rigidbody.useGravity){
				if(myTransform.localPosition.y != GameConstants.CHARAPOS_Y){
					myTransform.SetLocalPositionY(GameConstants.CHARAPOS_Y);
				}
			}
			yield return null;
		}
	}

	void Update () {
		//移動状態になったら移動量により移動する。
		if (status == STATUS.move) {
			// Movement is to the left, at moveValue scaled by the boot speed factor per second.
			myTransform.SetLocalPositionX(myTransform.localPosition.x - moveValue * bootMoveSpeed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// 進撃速度設定処理 1, 2, 3
	/// </summary>
	/// <param name="s">The s.</param>
	public void SetBootSpeed(float s)
	{
		//移動量設定
		if (s == 3.0f) {
			moveValue = GameConstants.CHARAMOVE_SPEED * 2;
		} else if(s == 2.0f){
			moveValue = GameConstants.CHARAMOVE_SPEED * 1.2f;
		}else{
			moveValue = GameConstants.CHARAMOVE_SPEED * s;
		}
	}

	public void ChangeBootSpeed(float s){
		bootMoveSpeed = s;
	}

	public float GetBootSpeed(){
		return bootMoveSpeed;
	}

	/// <summary>
	/// bMove true 敵を移動可能にする false 敵の移動を止める
	/// </summary>
	/// <param name="bMove">If set to <c>true</c> b move.</param>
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
