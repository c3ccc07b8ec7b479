/// <summary>
/// Five map icons; Player is zero and so the default.
/// </summary>
public enum eMapIcon
{
	Player,
	Tablet,
	Crew,
	Door,
	Lock,
}
