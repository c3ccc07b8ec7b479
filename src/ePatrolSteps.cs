/// <summary>
/// Three patrol steps; FindJoinPoint is zero and so the default.
/// </summary>
public enum ePatrolSteps
{
	FindJoinPoint,
	MoveToJoinPoint,
	FollowPath,
}
