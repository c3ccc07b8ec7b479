// Stand-in for DFGUI's dfRichTextLabel (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>Text with markup.</summary>
public class dfRichTextLabel : dfControl
{
	public string Text { get; set; } = "";
}
