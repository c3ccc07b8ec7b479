/// <summary>
/// Four axis types; Dpad is zero and so the default.
/// </summary>
public enum eAxisType
{
	Dpad,
	Move,
	Rotate,
	Trigger,
}
