/// <summary>
/// None is the default of MainScript.DebugMemoryOption: no memory printing.
/// </summary>
public enum eDebugMemoryOption
{
	None,
	PrintMemoryAfterEachIsland,
	PrintFullMemoryAfterEachIsland,
}
