// Stand-in for DFGUI's dfLabel (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>A line of text.</summary>
public class dfLabel : dfControl
{
	public string Text { get; set; } = "";
}
