/// <summary>
/// Two resource types; Collectable is zero and so the default.
/// </summary>
public enum eSimpleResourceType
{
	Collectable,
	Thrown,
}
