// Stand-in for NGUI 2's NGUIMath: only the widget bounds PanelMenu measures its tabs with. A widget is a unit
// square centred on its object and sized by its transform's scale (as NGUI 2 widgets are); the bounds enclose every
// active widget under `child`, in `root`'s local space.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			Transform t = w.transform;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = root.InverseTransformPoint(t.TransformPoint(new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, 0f)));
				if (!any) { min = max = p; any = true; continue; }
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
