using UnityEngine;

/// <summary>
/// Character select: the 3D scenery where the avatars walk on and off, a backing that is faded out
/// while it shows, and the colours of the focused and other list pips.
/// </summary>
public class ScreenCharSelect : MonoBehaviour
{
	public dfControl Control;
	public dfControl Backing;
	public SelectCharScene BackingScenery;
	public UINavbar Navbar;
	public Color Focus = Color.white;
	public Color NotFocus = Color.gray;
	public bool DebugNoUpdate;
	public bool DebugNoUpdatePartial;
}
