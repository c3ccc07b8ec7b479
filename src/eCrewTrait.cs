/// <summary>
/// Crew traits. CrewTraitSettings.TraitWeightings is indexed by the value of each trait in
/// GoodTraits, so those seven come first, 0..6, in GoodTraits order.
/// </summary>
public enum eCrewTrait
{
	Buff_Invunerable,
	Buff_XP,
	Buff_OpenLock,
	Buff_Dig,
	Buff_Bridge,
	Buff_PlayerDamage,
	Buff_Revive,
	Buff_Natural_MaxHP,
	None,
}
