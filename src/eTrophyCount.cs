/// <summary>
/// Achievement counters: twenty, 0..19, as TrophyManager's counter slots and StateWarp's listing
/// expect.
/// </summary>
public enum eTrophyCount
{
	HaloReviveAmount,
	DieAmount,
	HireAmount,
	GoldAmount,
	XPAmount,
	MapAmount,
	UseItemAmount,
	ShakeTreeAmount,
	KillAmount,
	SpinKillAmount,
	DashKillAmount,
	GunKillAmount,
	BombKillAmount,
	BossKillAmount,
	CrateSmashAmount,
	BushSmashAmount,
	TabletAmount,
	SeaRescueCrewAmount,
	TrapAmount,
	TreasureAmount,
}
