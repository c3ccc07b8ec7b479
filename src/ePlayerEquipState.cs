/// <summary>
/// What the hero holds. The first four are the stances that index the animation tables of
/// AnimatorStateIds (hands free, machete, lantern, lantern and machete).
/// </summary>
public enum ePlayerEquipState
{
	HandsFree,
	Machete,
	Lantern,
	MacheteAndLantern,
	Carrying,
	None,
}
