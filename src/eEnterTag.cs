/// <summary>
/// Two enter tags; FromIntro is zero and so the default.
/// </summary>
public enum eEnterTag
{
	FromIntro,
	FromCycle,
}
