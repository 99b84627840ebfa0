/*
 * Switches the screen between UI panels. changePanel fades in over the current panel and unloads
 * it. It then creates a GameObject named from PANEL_NAME and adds the component of that same name.
 * After fading out, it destroys the old panel and frees unused assets. Start opens Title, or Menu
 * when an object tagged NextPanel exists.
 */
using UnityEngine;
using System.Collections;


public class BaseController : MonoBehaviour {

    /// <summary>
    /// Values are used as indexes into PANEL_NAME, so the two must stay in the same order.
    /// </summary>
    public enum PanelType
    {
		None,
        Title,
        Menu,
        Stage,
        StageDetail,
		StageShowDialog,
		StageHideDialog,
        Chara,
        Option,
        PHelp,
        Record,
        Brisanex,
        PHelpPrev,
        PHelpNext,
		StaffRoll,
		Tutorial
    }
    public PanelType m_curPanelType = PanelType.Title;   // 現在のパネル

    private PanelBase m_curPanelScript;	//現在表示しているパネル
	private GameObject m_curPanelScriptGameObj;	//現在のパネルのゲームオブジェクト

	//パネル名称
    private static string[] PANEL_NAME =
    {
		string.Empty,
        "PanelTitle",
        "PanelMenu",
        "PanelStage",
        "PanelStageDetail",
		string.Empty, string.Empty,	// StageShowDialog, StageHideDialog
        "PanelChara",
        "PanelOption",
        "PanelHelp",
        "PanelRecord",
		string.Empty, string.Empty, string.Empty,	// Brisanex, PHelpPrev, PHelpNext
		"StaffRoll",
		"Tutorial",
    };

    /// <summary>
	/// パネル変更
    /// </summary>
	public IEnumerator changePanel(PanelType panelType) {
        //input 一時無効
        Input.enabled = false;
		PanelBase curPanelScript = null;
		GameObject curPanelScriptGameObj = null;

        // 今のパネルを削除
        if(m_curPanelScript != null)
        {
			//フェード開始
			yield return StartCoroutine(Fade.Instance.startIn());

			//今のパネル処理
			m_curPanelScript.unloadPanel();
			// The old panel is kept in locals and destroyed only after the new one has loaded and
			// the fade-out has finished.
			curPanelScript = m_curPanelScript;
			curPanelScriptGameObj = m_curPanelScriptGameObj.gameObject;
			m_curPanelScript = null;
			m_curPanelScriptGameObj = null;
			m_curPanelType = PanelType.None;
        }

		//新しいパネルの識別
		m_curPanelType = panelType;

		//ゲームオブジェクトを作成する
		var idx = (int)panelType;
		// For example, Stage is 3, which selects PanelStage as both the object name and the
		// component type name.
		m_curPanelScriptGameObj = new GameObject( PANEL_NAME[idx]);
		m_curPanelScript = (PanelBase)m_curPanelScriptGameObj.AddComponent(PANEL_NAME[idx]);

		m_curPanelScript.loadPanel(this);
		//フェードアウト開始
		yield return StartCoroutine(Fade.Instance.startOut());
		if(curPanelScript != null) {
			Destroy(curPanelScript);
			curPanelScript = null;
			Destroy(curPanelScriptGameObj);
			curPanelScriptGameObj = null;

		}
		// Runs after the old panel is destroyed, so its assets are no longer referenced.
		Resources.UnloadUnusedAssets();

        //input 有効
        Input.enabled = true;
    }
	// Use this for initialization
	void Start () {
	    //最初に表示するパネルを決定する
		var titleObj = GameObject.FindGameObjectWithTag("NextPanel");
		if(titleObj == null) {
	        StartCoroutine(changePanel(PanelType.Title));
		}else {
	        StartCoroutine(changePanel(PanelType.Menu));
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
