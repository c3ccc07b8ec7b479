/// <summary>
/// Which kinds of actor may walk a nav node; combined with | into walkable masks.
/// </summary>
[System.Flags]
public enum eActorFlag
{
	Player = 1,
	Crew = 2,
	Critter = 4,
}
