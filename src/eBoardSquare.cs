/// <summary>
/// Two square kinds; Island is zero and so the default.
/// </summary>
public enum eBoardSquare
{
	Island,
	Trap,
}
