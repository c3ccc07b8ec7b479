/// <summary>
/// Ten hit types; Default is zero, matching an unset field.
/// </summary>
public enum eHitType
{
	Default,
	WalkInto,
	CrewAttacking,
	CrewCalledHit,
	Dash,
	Spin,
	PlayerBullet,
	PlayerBomb,
	Acid,
	Stealing,
}
