/*
 * Builds the stage-select scene. Start adds a loading panel under Anchor, then SetStage moves its
 * slider, runs the fade, loads the PanelStage prefab and waits for its EpisodeSelect.SetUp. The
 * loading panel is destroyed only after that setup finishes, and unused assets are unloaded last.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// ステージ選択画面
/// ステージ選択の制御
/// </summary>
public class StagePart : LoadResources {
	
	private GameObject anchor;

	private GameObject loadObject ;
	
	private GameObject stageObject ;
	
	
	// Use this for initialization
	void Start () {
		anchor = GameObject.Find("Anchor");

		loadObject=ObjectResourcesLoad(anchor,"prefabs/Game/","Panel_Loading");
		StartCoroutine(SetStage());
	}
	/// <summary>
	/// 初期設定
	/// 画面情報の読み込み
	/// </summary>
	private IEnumerator SetStage()
	{
		var loadSlider = loadObject.GetComponentInChildren<UISlider>();
		// The slider goes to 0.4 before the fade and to 1 after it, each followed by a 0.1 second
		// wait in scaled time.
		loadSlider.sliderValue = 0.4f;
		yield return new WaitForSeconds(0.1f);
		/* フェードインへ */
		yield return StartCoroutine (Fade.Instance.changeAlpha(false));
		loadSlider.sliderValue = 1;
		yield return new WaitForSeconds(0.1f);
		//アンカーへステージ選択ステージ構成を追加
		stageObject = ObjectResourcesLoad(anchor,"Prefabs/Panels/PanelStage");
		// Waits for the episode setup so the loading panel stays up until the stage panel is
		// ready.
		yield return StartCoroutine(stageObject.GetComponent<EpisodeSelect>().SetUp());

		// ローディング用プレハブ
		Object.Destroy(loadObject);
		loadObject = null;
		// 不要なリソースを破棄
		Resources.UnloadUnusedAssets();
		yield return 0;
		
	}
}
