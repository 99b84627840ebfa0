/*
 * Runs the endless mode: after SetUp confirms the mode from DataTable, it collects the player
 * characters, counts player deaths and enemy kills, and on nextRound fades the screen, heals and
 * repositions the players, clears the enemies and loads the next round's enemy data. PlayerDown
 * ends the game once deaths reach the number of collected players, saving kills and round through
 * EndressModeEnd. Every other method relies on the references SetUp fills, so SetUp must run first
 * and must pass its mode check.
 */
using UnityEngine;
using System.Collections;

public class EndressMode : MonoBehaviour {

	private DataTable table;

	/// <summary>
	/// エンドレスモード用の敵撃破数
	/// </summary>
	public int enemyDownNum;

	/// <summary>
	/// エンドレスモード用のラウンド数
	/// </summary>
	public int roundNum = 1;

	/// <summary>
	/// エンドレスモード用の味方の死亡数
	/// </summary>
	private int playerDown = 0;

	/// <summary>
	/// エンドレスモード用のキャラクタースクリプト
	/// </summary>
	private CharaController charaControll;

	/// <summary>
	/// エンドレスモード用のカメラ移動スクリプト
	/// </summary>
	private CameraController camControl;

	/// <summary>
	/// エンドレスモード用のデータセットアップスクリプト
	/// </summary>
	private StatusLoader statusLoader;

	/// <summary>
	/// エンドレスモード用の味方オブジェクト
	/// </summary>
	private System.Collections.Generic.List<GameObject> playerobjs = new System.Collections.Generic.List<GameObject>();


	/// <summary>
	/// エンドレスモード用の初期設定
	/// </summary>
	/// <returns>The set up.</returns>
	public IEnumerator SetUp () {

		table = DataTable.Instance;
		// Outside endless mode the coroutine stops here and leaves charaControll, camControl and
		// statusLoader unset.
		if (!(table.GetEndressMode ())) {//エンドレスモードでない場合は終了
			yield break;
		}

		charaControll = table.GetCharaScript ();
		camControl = transform.GetComponent<CameraController> ();
		statusLoader = GameObject.Find ("GamePart").GetComponent<StatusLoader>();
		roundNum = 1;

		GameObject.Find("PlayerBase").SetActive(false);

		//味方HPゲージを半透明にする
		UISprite pGage = transform.Find ("Player_HPGage").transform.Find ("Foreground").GetComponent<UISprite> ();
		Color c = pGage.color;
		c.a = 0.5f;
		pGage.color = c;
		
		StartCoroutine(GetEndressData());
		yield return 0;
	}


	/// <summary>
	/// エンドレスモード用の味方オブジェクト取得＆機能設定
	/// </summary>
	/// <returns>The endress data.</returns>
	private IEnumerator GetEndressData(){

		GameObject[] objs = new GameObject[5];
		// A five-slot array is handed to SetPlayerObject, and only the entries that are non-null
		// after the call become the player list.
		charaControll.SetPlayerObject (objs);
		
		foreach (GameObject o in objs) {
			if (o != null){
				playerobjs.Add(o);				
			}
		} 
		yield return 0;
	}

	/// <summary>
	/// エンドレスモード用の味方の死亡数を増やす関数
	/// </summary>
	/// <returns>The down.</returns>
	public IEnumerator PlayerDown(){
		playerDown++;
		
		// With three collected players the third death ends the game; if no players were
		// collected, the first call already ends it.
		if (playerDown >= playerobjs.Count) {
			EndressModeEnd();
			gameObject.GetComponent<QuizController> ().GameEnd (false);
		}
		yield return 0;
	}

	/// <summary>
	/// 味方の生存数を復活したときに増やす関数
	/// </summary>
	public void PlayerUp(){
		// Undoes one PlayerDown count, so a revived character again counts toward the defeat
		// threshold.
		playerDown--;
	}

	/// <summary>
	/// エンドレスモード用の次のラウンドへ遷移する中継関数
	/// </summary>
	/// <returns>The round.</returns>
	public IEnumerator nextRound(){
		yield return StartCoroutine(Fade.Instance.startIn());
		// roundNum is raised before EnemyReset, so the enemy data loaded there is for the new
		// round.
		roundNum ++;
		playerDown = 0;
		charaControll.ChangeEndressStageImage ();
		CharaReset();
		camControl.SetCamPosX(0f);
		EnemyReset();
		yield return StartCoroutine(Fade.Instance.startOut());

	}

	/// <summary>
	/// キャラクタースクリプトをリセットする関数
	/// </summary>
	private void CharaReset(){
		
		foreach (GameObject child in playerobjs) {
			if (child != null) {
				if(!child.activeSelf){
					child.SetActive (true);
					child.GetComponent<PlayerMotionController> ().ChangeHPGage ();
					child.GetComponent<ObjectMoveController> ().SetUp ();
				}
				
				PlayerMotionController anim = child.transform.GetComponent<PlayerMotionController> ();
				float hpmax = anim.GetHPMax ();
				// Each round restores a tenth of max HP to every player, e.g. 50 for a max of 500,
				// after reactivating any that were down.
				anim.AddHP (hpmax * 0.1f);
				anim.StartMotionIdle ();
				anim.RecoveryStopMotion ();
				// Every player is put back at x -1200, y -55, the same height
				// GameConstants.CHARAPOS_Y gives enemies.
				child.transform.localPosition = new Vector3 (-1200, -55, 1);
			
			}
		}
	}

	/// <summary>
	/// 敵をリセットする関数
	/// </summary>
	private void EnemyReset(){
			
			Destroy(GameObject.Find ("EnemyBase"));
			
			System.Collections.Generic.List<GameObject> childs = new System.Collections.Generic.List<GameObject>();
			childs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy"));
			childs.AddRange(GameObject.FindGameObjectsWithTag("GameEnemy2"));
		
			foreach (GameObject child in childs) {
			// Enemies still active when the round changes are counted as kills before being
			// hidden.
			if(child.activeSelf){
				enemyDownNum ++;
				child.SetActive (false);
			}
		}

		table.EnemyStatusReset ();
		statusLoader.EndressLoadEnemyData (table, roundNum);
		StartCoroutine (charaControll.EnemySetUp ());
		transform.Find ("Enemy_HPGage").GetComponent<HPBarController> ().ChangeHPBarWidth (100.0f);
	}

	/// <summary>
	/// エンドレスモードの記録を書く関数
	/// </summary>
	public void EndressModeEnd(){
		GlobalGameData.SaveEnemyDestruct (enemyDownNum);
		GlobalGameData.SaveRound (roundNum);
	}	
	
}
