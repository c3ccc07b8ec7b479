/// <summary>
/// A single option, FollowPlayer, which is zero and the default.
/// </summary>
public enum eShootOptions
{
	FollowPlayer,
}
