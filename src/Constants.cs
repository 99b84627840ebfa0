/*
 * Holds shared compile-time constants: a 960×480 base screen size, stage numbers, a character
 * limit and a flag.
 */
using UnityEngine;

public class Constants : MonoBehaviour { 
    public const float BASESCREEN_WIDTH = 960;
	public const float BASESCREEN_HIGHT = 480;
	public const int FREESTAGE = 1;
	public const int STAGEMAX = 9;
    public const int CHARANUM_MAX = 20;
	public const bool UNITY_PRO = true;
}
