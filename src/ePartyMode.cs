/// <summary>
/// Three party modes; None is zero and so the default.
/// </summary>
public enum ePartyMode
{
	None,
	LineUp,
	Huddle,
}
