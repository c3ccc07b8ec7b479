/// <summary>
/// Three slot states; Empty is zero and so the default.
/// </summary>
public enum eSlotState
{
	Empty,
	Full,
	Timer,
}
