/// <summary>
/// Eight item states; Off is zero and so the default.
/// </summary>
public enum eSecondaryItemState
{
	Off,
	Sleep,
	Falling,
	WaitCheck,
	ReadyToCollect,
	Display_In,
	Display_Show,
	Display_Out,
}
