/// <summary>
/// Hex terrain. The value indexes HexMetadata.TerrainToColor, so every value stays below 5.
/// </summary>
public enum eTerrain
{
	Null,
	Land,
	Shore,
	LockedSea,
}
