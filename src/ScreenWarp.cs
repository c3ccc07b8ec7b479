using UnityEngine;

/// <summary>
/// Debug zone warp menu: one label per zone, the focused index, and a text dump for debugging.
/// </summary>
public class ScreenWarp : MonoBehaviour
{
	public dfControl Control;
	public dfLabel[] WarpOptions;
	public int Index;
	public string DebugOut;
}
