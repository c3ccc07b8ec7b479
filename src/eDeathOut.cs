/// <summary>
/// Four death-out values; FromDefaultHit is zero and so the default.
/// </summary>
public enum eDeathOut
{
	FromDefaultHit,
	FromSitDizzyLoop,
	FromSpinDizzyLoop,
	FromFloorDazeLoop,
}
