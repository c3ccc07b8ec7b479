// Stand-in for DFGUI's dfAnchorStyle (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>The edges or centre lines a control keeps to within its parent.</summary>
[System.Flags]
public enum dfAnchorStyle
{
	None = 0,
	Top = 1,
	Bottom = 2,
	Left = 4,
	Right = 8,
	CenterHorizontal = 64,
	CenterVertical = 128
}
