/// <summary>
/// A single value, RandomDir, which is zero and the default.
/// </summary>
public enum eInitialSpinDir
{
	RandomDir,
}
