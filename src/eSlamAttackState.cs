/// <summary>
/// Three slam attack states; WaitForCallback is zero and so the default.
/// </summary>
public enum eSlamAttackState
{
	WaitForCallback,
	CallbackOccurred,
	PerformSlam,
}
