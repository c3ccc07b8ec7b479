/// <summary>
/// Three shoot styles; Single is zero and so the default.
/// </summary>
public enum eShootStyle
{
	Single,
	ThreeShot,
	Scatter,
}
