/// <summary>
/// Thirteen start-up modes; Full is zero, so an unset choice means Full.
/// </summary>
public enum eStartUp
{
	Full,
	IslandChoose,
	SkipToFirstIsland,
	SkipToFirstIslandSnow,
	SkipToFirstIslandDesert,
	SkipToFirstIslandSwamp,
	SkipToFirstIslandAtlantis,
	SkipToJungleBoss,
	SkipToSwampBoss,
	SkipToDesertBoss,
	SkipToSnowBoss,
	SkipToAtlantisBoss,
	CombatTest,
}
