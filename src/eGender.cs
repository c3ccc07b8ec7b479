/// <summary>
/// Two values; Male is zero and so the default.
/// </summary>
public enum eGender
{
	Male,
	Female,
}
