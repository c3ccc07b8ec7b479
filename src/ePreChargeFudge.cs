/// <summary>
/// Three fudge levels; ALittle is zero and so the default.
/// </summary>
public enum ePreChargeFudge
{
	ALittle,
	ALot,
	AlwaysAlign,
}
