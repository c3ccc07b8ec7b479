/// <summary>
/// Two map states; Default is zero, matching an unset field.
/// </summary>
public enum eMapState
{
	Default,
	Tutorial,
}
