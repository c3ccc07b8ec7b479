/// <summary>
/// A single lock type, KeyLock, which is zero and the default.
/// </summary>
public enum eLockType
{
	KeyLock,
}
