/*
 * Declares shared enumerations for sizes, outcomes, upgrade kinds and states, requirement modes
 * and zones.
 */
using UnityEngine;

public enum eXPSize
{
	Small,
	Medium,
	Large
}

public enum eWinCondition
{
	Won,
	Died,
}

public enum eUpgradeType
{
	Ship,
	Player
}

public enum eUpgradeState
{
	Unlocked,
	CanUnlock,
	CannotUnlock,
	
	MysteryLock,
}

public enum eUpgradeRequireType
{
	Any,
	All
}

public enum eZone
{
	Tutorial,
	
	Jungle,
	Desert,
	Swamp,
	Snow,
	Atlantis,
	
	/// <summary>
	/// Its implicit value, 6, counts the members above it.
	/// </summary>
	ZoneCount,
}
