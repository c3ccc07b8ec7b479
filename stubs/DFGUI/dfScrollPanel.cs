// Stand-in for DFGUI's dfScrollPanel (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>A panel whose contents are viewed from ScrollPosition.</summary>
public class dfScrollPanel : dfControl
{
	public Vector2 ScrollPosition { get; set; }

	/// <summary>Scrolls back to the top-left.</summary>
	public void Reset()
	{
		ScrollPosition = Vector2.zero;
	}

	/// <summary>Children are not arranged automatically, so there is nothing to lay out again.</summary>
	public void ResetLayout()
	{
	}

	/// <summary>The size of the area the children cover from the panel's top-left corner, at least the panel's size.</summary>
	public Vector2 CalculateViewSize()
	{
		Vector2 size = Size;
		foreach (Transform childTransform in transform)
		{
			dfControl child = childTransform.GetComponent<dfControl>();
			if (child == null)
				continue;
			Vector3 position = child.RelativePosition;
			size.x = Mathf.Max(size.x, position.x + child.Width);
			size.y = Mathf.Max(size.y, position.y + child.Height);
		}
		return size;
	}
}
