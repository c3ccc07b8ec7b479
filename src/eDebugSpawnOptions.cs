/// <summary>
/// Normal spawns as usual; SpawnNothing stops spawners and respawners.
/// </summary>
public enum eDebugSpawnOptions
{
	Normal,
	SpawnNothing,
}
