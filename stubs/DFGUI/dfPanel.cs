// Stand-in for DFGUI's dfPanel (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>A box that holds other controls.</summary>
public class dfPanel : dfControl
{
	public Color32 BackgroundColor { get; set; } = new Color32(255, 255, 255, 255);

	/// <summary>Children are not arranged automatically, so there is nothing to lay out again.</summary>
	public void ResetLayout()
	{
	}
}
