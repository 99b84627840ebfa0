/*
 * loadPanel(controller) stores the controller, then calls the subclass loadPanel, which in
 * PanelHelp calls initPanel with a prefab path. initPanel builds the panel and routes every
 * button's taps to onButtonTapped on this object. unloadPanel hides and destroys the panel.
 */
using UnityEngine;
using System.Collections;

public abstract class PanelBase : MonoBehaviour {

	protected BaseController 	m_baseController 		= null;
	protected GameObject	 	m_curPanelGameObject 	= null;
	
	protected static float DURATION = 0.3f;
	
	public void loadPanel(BaseController controller)
	{
		m_baseController = controller;
		loadPanel();
	}
	
	public abstract void loadPanel()    ;
	
	protected void initPanel(string prefab)
	{
		var panel = Resources.Load(prefab, typeof(GameObject));
		m_curPanelGameObject = Instantiate(panel) as GameObject;
		m_curPanelGameObject.transform.parent = transform;

		UIAnchor anchor = GameObject.Find("Anchor").GetComponent<UIAnchor>();
		UIPanel uiPanel = m_curPanelGameObject.GetComponent<UIPanel>();
		
		if(uiPanel)
		{
			Vector3 pos = uiPanel.transform.localPosition;
			Quaternion rot = uiPanel.transform.localRotation;
			Vector3 scale = uiPanel.transform.localScale;
			
			// Reparenting alters the local values to keep the world pose, so the prefab's local
			// position, rotation and scale are put back under the Anchor.
			uiPanel.transform.parent = anchor.transform;
			
			uiPanel.transform.localPosition = pos;
			uiPanel.transform.localRotation = rot;
			uiPanel.transform.localScale = scale;
		}

		UIButton[] buttons = m_curPanelGameObject.GetComponentsInChildren<UIButton>();
		
		foreach (UIButton btn in buttons)
		{
			// A button without a UIButtonMessage gets one added, so every button reaches
			// onButtonTapped.
			UIButtonMessage btMsg = btn.gameObject.GetComponent<UIButtonMessage>();
			if (btMsg == null)
			{
				btMsg = btn.gameObject.AddComponent<UIButtonMessage>();
			}
			
			btMsg.target = gameObject;
			btMsg.functionName = "onButtonTapped";
		}
	}
	
	protected IEnumerator changePanel(BaseController.PanelType panelType)
	{
		yield return StartCoroutine(m_baseController.changePanel(panelType));
	}
	
	public void unloadPanel()
	{
		m_curPanelGameObject.SetActive(false);

		Destroy(m_curPanelGameObject);
		m_curPanelGameObject = null;
	}
}
