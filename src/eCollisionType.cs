/// <summary>
/// Two collision results; NothingToWorryAbout is zero and so the default.
/// </summary>
public enum eCollisionType
{
	NothingToWorryAbout,
	HitWall,
}
