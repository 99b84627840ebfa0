/*
 * Holds shared layout and speed constants for characters and stages; CHARAMAKE_POSX is the
 * right-hand limit EnemyPositionController clamps enemies to, and CHARAMOVE_SPEED is its base
 * movement speed.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour {		

	//アニメーション～～～～～～～～～～～～～～～～～～～～～～～～～～
	public const float CHARASIZE_WIDTH = 80.0f;
	public const float CHARASIZE_HIGHT = 180.0f;

	public const float CHARAANIME_SCALE = 1.0f;
	public const float BASEANIME_SCALE = 1.0f;

	//アニメーション座標はマジックぽかったのでキャラクターサイズから割り出して計算間違えっているかもしれない
	public const float CHARAPOS_Y = -55.0f;

	//キャラクター～～～～～～～～～～～～座標データ～～～～～～～～～～～
	//キャラ生成座標
	public const float CHARAMAKE_POSX = 1200f;

	//キャラ間隔
	public const float CHARASPACE = 220f;

	//攻撃判定差
	public const float ATTACK_LANGE1 = 230f;
	/// <summary>
	/// The attack ranges grow by 80 per step, from 230 to 550.
	/// </summary>
	public const float ATTACK_LANGE2 = 310f;
	public const float ATTACK_LANGE3 = 390f;
	public const float ATTACK_LANGE4 = 470f;
	public const float ATTACK_LANGE5 = 550f;
	
	//ボスクイズのスタート位置
	public const int BOSSQUIZ_START = 25;
	
	//ステージ～～～～～～～～～～～～～～～～～～～～～～～～座標データ～～～～～～～～～～～～
	//キャラ生成時の位置
	public const float BASEPOS_Y = -60.0f;
	
	//ステージ移動の座標
	public const float STAGESIZE_HALF = 700.0f;
	
	//移動量の暫定的な定数
	public const float CHARAMOVE_SPEED = 150f;
}
