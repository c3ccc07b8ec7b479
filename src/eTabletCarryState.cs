/// <summary>
/// Five carry states; Grounded is zero and so the default.
/// </summary>
public enum eTabletCarryState
{
	Grounded,
	Uncarried,
	Carried,
	Falling,
	Deposit,
}
