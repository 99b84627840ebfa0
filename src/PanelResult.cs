/*
 * Loads the PanelResult prefab from prefabs/Panels/ as a child of the scene's Anchor object when
 * the scene starts.
 */
using UnityEngine;

public class PanelResult : LoadResources {
	
	private string rootName = "prefabs/Panels/";
	
	// Use this for initialization
	void Start () {
		var anchor = GameObject.Find("Anchor");
		ObjectResourcesLoad(anchor, rootName, "PanelResult");
	}
}
