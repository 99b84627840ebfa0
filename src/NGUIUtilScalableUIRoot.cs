/*
 * Scales an NGUI UIRoot so a manualWidth × manualHeight design fits the screen's width, raising
 * the root's height when the screen is narrower than the design aspect. Awake looks up the UIRoot
 * once and applies the setting, and Update repeats the same computation every frame, in the editor
 * too, so changes in resolution or orientation are followed.
 */
using UnityEngine;

/// <summary>
/// NGUIのルートの画面サイズに応じてUIをスケーリングする為のスクリプト
/// </summary>
[ExecuteInEditMode]
public class NGUIUtilScalableUIRoot : MonoBehaviour {

	// UIRoot
	private UIRoot uiRoot_;
	
	// デザイン時のUI画面解像度
	public int manualWidth = 960;
	public int manualHeight = 640;

	void Awake() {
		// UIRoot
		uiRoot_ = GetComponent<UIRoot>();
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) {
			return;
		}
		
		int scaledHeight = manualHeight;
		// Compares the two aspects: for a 1024×768 screen and a 960×640 design,
		// (768×960)/(1024×640) = 1.125, so the height becomes 640 × 1.125 = 720; wider screens
		// give a ratio of 1 or less and keep 640.
		float currentRatio = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		
		// UIの横幅が足りない場合に拡大してマージンをつく
		if (1 < currentRatio) {
			scaledHeight = (int)(scaledHeight * currentRatio);
		}
		
		// 自動化設定をOFFに
		if (uiRoot_.automatic) {
			uiRoot_.automatic = false;
		}
		
		// 解像度をUIRootに設定
		if (uiRoot_.manualHeight != scaledHeight) {
			uiRoot_.manualHeight = scaledHeight;
		}
		
		// サイズを固定指定
		if (uiRoot_.minimumHeight > 1) {
			// Opening up the minimum and maximum heights keeps UIRoot from clamping the chosen
			// manualHeight.
			uiRoot_.minimumHeight = 1;
		}
		if (uiRoot_.maximumHeight < int.MaxValue) {
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
	
	void Update () {
		if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) {
			return;
		}

		int scaledHeight = manualHeight;
		float currentRatio = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		
		// UIの横幅が足りない場合に拡大してマージンをつく
		if (1 < currentRatio) {
			scaledHeight = (int)(scaledHeight * currentRatio);
		}
		
		// 自動化設定をOFFに
		if (uiRoot_.automatic) {
			uiRoot_.automatic = false;
		}
		
		// 解像度をUIRootに設定
		if (uiRoot_.manualHeight != scaledHeight) {
			uiRoot_.manualHeight = scaledHeight;
		}
		
		// サイズを固定指定
		if (uiRoot_.minimumHeight > 1) {
			uiRoot_.minimumHeight = 1;
		}
		if (uiRoot_.maximumHeight < int.MaxValue) {
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
