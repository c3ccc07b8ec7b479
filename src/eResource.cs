/// <summary>
/// Three resources; Coin is zero and so the default.
/// </summary>
public enum eResource
{
	Coin,
	XP,
	HP,
}
