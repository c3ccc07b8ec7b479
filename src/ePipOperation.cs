/// <summary>
/// Three pip operations; Nothing is zero and so the default.
/// </summary>
public enum ePipOperation
{
	Nothing,
	Adding,
	Removing,
}
