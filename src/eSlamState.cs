/// <summary>
/// Four slam states; Orientate is zero and so the default.
/// </summary>
public enum eSlamState
{
	Orientate,
	Approach,
	Slam,
	Recover,
}
