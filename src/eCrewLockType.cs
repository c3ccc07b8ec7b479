/// <summary>
/// Three lock types; Standard is zero and so the default.
/// </summary>
public enum eCrewLockType
{
	Standard,
	Chest,
	Bridge,
}
