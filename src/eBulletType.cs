/// <summary>
/// Six bullet types; Normal is zero and so the default.
/// </summary>
public enum eBulletType
{
	Normal,
	Gun,
	Fish,
	Scatter,
	Drain,
	Boss,
}
