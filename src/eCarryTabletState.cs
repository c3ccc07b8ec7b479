/// <summary>
/// Five carrying states; SuckTablet is zero and so the default.
/// </summary>
public enum eCarryTabletState
{
	SuckTablet,
	WaitForPickupCallback,
	WaitForPickUpAnimToFinish,
	Carrying,
	WaitForDropCallback,
}
