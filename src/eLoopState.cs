/// <summary>
/// Three loop states; Ignore is zero and so the default.
/// </summary>
public enum eLoopState
{
	Ignore,
	In,
	Out,
}
