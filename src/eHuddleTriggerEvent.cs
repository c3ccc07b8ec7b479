/// <summary>
/// Three huddle trigger events; EnemyLocksOnPlayer is zero, the default.
/// </summary>
public enum eHuddleTriggerEvent
{
	EnemyLocksOnPlayer,
	EnemyNearCrew,
	EnemyNearPlayer,
}
