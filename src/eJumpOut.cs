/// <summary>
/// Three jump-out values; FromDefaultHit is zero and so the default.
/// </summary>
public enum eJumpOut
{
	FromDefaultHit,
	FromStand,
	FromFloor,
}
