using UnityEngine;

public class PlayerUpgradeData : MonoBehaviour
{
	// TWEAK THESE VALUES!!!
	public int			DamageUpPerCrew				= 10;
	/// <summary>
	/// Multiplier, so 1.1 gives a 10% speed increase per application.
	/// </summary>
	public float		SpeedUpMutlipler			= 1.1f;
	public float		SecondsToRegenSomeHP		= 1;
	public float		SecondsToBreadCrumbs		= 3;
	/// <summary>
	/// Stamina regained per second; 0.5 means one point every two seconds.
	/// </summary>
	public float		StaminaRegenPointPerSec		= 0.5f;
	public float		StaminaRegenUpPointPerSec	= 0.2f;
	
	
	// upgrade values
    // carnivore
    [Range(0,1)]
	public float		CarnivoreDropChance			= 0.1f; // 10% chance to get 1 hp to refill stamina
	/// <summary>
	/// Fixed HP added by the carnivore upgrade, separate from the drop chance.
	/// </summary>
	public int			CarnivoreHPUp				= 5;
	
    //training
    [Range(0,1)]
	public float		TrainingRoomDiscount		= 0.1f; // 10% discount in coin store
	public Color		DiscountColor				= Color.green;
	
    //keen eye
    [Range(0,1)]
	public float		FoundItemChance				= 0.1f; // % age based but also capped with stat to give an upper limit - where % under cap will be use,ore cap if over
	
    [Range(0,1)]
	public float		FoundCrewChance				= 0.1f; // % age based but also capped with stat to give an upper limit - where % under cap will be use,ore cap if over
	
	// refresh
    [Range(0,1)]
	public float		NewIslandHPRecoverPercentII	= 1;    // 100% HP recovery - v.12
    /// <summary>
    /// Fraction of HP restored on a new island; 0.5 restores half.
    /// </summary>
    [Range(0,1)]
	public float		NewIslandHPRecoverPercentI	= 0.5f; // 50% recovery
	
	// halo
    [Range(0,1)]
	public float		HaloRestoreChance			= 1;    // 100%
	
	// swampgas
    [Range(0,1)]
	public float		NewCrewSkillChance			= 1;		// chance they have a skill
	
	
	// Player can buy upgrades for their ship here
	public int CoinStoreIII = 2000;
	/// <summary>
	/// Coin store prices step up per tier, from base 100 to tier III at 2000.
	/// </summary>
	public int CoinStoreII = 1000;	
	public int CoinStoreI = 500;
	public int CoinStoreBase = 100;

    public int DockHPRegenAmount = 1;

	/// <summary>
	/// Set high enough that the XP store is effectively out of reach.
	/// </summary>
	public int	XPStoreBase						= 9999;
	
	
    [Range(0,1)]
	public float		BonusDestinationChance		= 0.2f;
	
}
