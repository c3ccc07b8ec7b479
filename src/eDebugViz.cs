/// <summary>
/// Ten debug views; None is zero and so the default.
/// </summary>
public enum eDebugViz
{
	None,
	MoveState,
	Attack,
	Steering,
	Push,
	ApproachRadius,
	Sight,
	WanderLine,
	BrainState,
	Slam,
}
