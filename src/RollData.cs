/*
 * Holds the roll tuning values and decides whether the player may roll right now.
 */
using UnityEngine;

public class RollData : MonoBehaviour
{
	
	// tweak these
	public float RollTimeSecs	= 0.5f;
	public float SpeedMultiplier  = 2;
	public float CoolOffSecs = 0.2f;
	public int StaminaCostPerRoll = 1; // roll cost!
	
	public float Cooloff
	{
		get;
		set;
	}
	
	public void Awake()
	{
		Cooloff = 0;
	}
	
	public bool CanPerform(PlayerScript player)
	{
		// Cooloff must be exactly 0, and stamina must be at least the cost: with a cost of 1,
		// stamina 1 passes and stamina 0 fails.
		return player.HasUpgrade(eUpgrade.Player_Roll) &&
			Cooloff == 0 &&
			player.Stats.Stamina >= StaminaCostPerRoll;
	}
}
