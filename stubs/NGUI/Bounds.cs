// Stand-in for the Unity engine's Bounds, kept with the NGUI stand-in because only NGUIMath returns one (the scripts
// read its extents). Namespace UnityEngine, as in the engine; move it to stubs/UnityEngine if the engine needs it.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	}
}
