/// <summary>
/// Three targets; Player is zero and so the default value.
/// </summary>
public enum eDamageNumberFor
{
	Player,
	Crew,
	Enemy,
}
