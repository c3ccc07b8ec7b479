/// <summary>
/// Twelve control icons; Accept is zero and so the default.
/// </summary>
public enum eControlIcon
{
	Accept,
	Decline,
	Triangle,
	Square,
	LeftStick,
	RightStick,
	Map,
	L1,
	L2,
	R1,
	R2,
	Pause,
}
