// Stand-in for DFGUI's dfPivotPoint (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>The point of a control that its transform sits on.</summary>
public enum dfPivotPoint
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
