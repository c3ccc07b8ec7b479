/// <summary>
/// Run stats. ScreenStats casts its row index to this, so the order follows ScreenStats.LabelKeys.
/// </summary>
public enum eTrackedStat
{
	Rooms,
	XP,
	Coins,
	Deaths,
	Rescues,
	Kills,
	Items,
	Time,
}
