/// <summary>
/// Four display states; Hidden is zero and so the default.
/// </summary>
public enum eDpadDisplay
{
	Hidden,
	NotDisplayed,
	Showing,
	Shown,
}
