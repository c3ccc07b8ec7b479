public enum ePlayerEquipState
{
	None,
	HandsFree,
	Machete,
	Lantern,
	MacheteAndLantern,
	Carrying,
}
