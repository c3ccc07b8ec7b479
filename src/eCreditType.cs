/// <summary>
/// Four credit types; the member named Default is also zero.
/// </summary>
public enum eCreditType
{
	Default,
	Copyright,
	SpecialThanks,
	SonyLocalisation,
}
