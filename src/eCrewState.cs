/// <summary>
/// Three crew states; Following is zero and so the default.
/// </summary>
public enum eCrewState
{
	Following,
	Huddled,
	Lost,
}
