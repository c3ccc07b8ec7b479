/// <summary>
/// Crew archetypes; LENGTH is the count that Island draws random types below.
/// </summary>
public enum eCrewType
{
	Bruce_v1,
	LENGTH,
}
