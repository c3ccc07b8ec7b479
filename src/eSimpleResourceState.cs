/// <summary>
/// Six resource states; Off is zero and so the default.
/// </summary>
public enum eSimpleResourceState
{
	Off,
	Sleep,
	Falling,
	WaitCheck,
	ReadyToCollect,
	Attract,
}
