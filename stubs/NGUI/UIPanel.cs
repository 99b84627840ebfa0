// Stand-in for NGUI 2's layout holders (UIPanel, UIRoot, UIAnchor, UIDraggablePanel, UIDragPanelContents): the
// values the scripts set and read; no layout, clipping or dragging is computed.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 640, minimumHeight = 320, maximumHeight = 1536;
}

public class UIAnchor : MonoBehaviour { }
public class UIDraggablePanel : MonoBehaviour { }
public class UIDragPanelContents : MonoBehaviour { }
