/// <summary>
/// How MapGenerator lays out an island.
/// </summary>
public enum GenerateMode
{
	Normal,
}
