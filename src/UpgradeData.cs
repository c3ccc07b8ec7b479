/*
 * Holds one upgrade's price and prerequisites; GetCost returns 1 under a debug flag, and otherwise
 * player upgrades cost less once Ship_Training_Room is owned.
 */
using UnityEngine;

[System.Serializable()]
public class UpgradeData
{
	internal int GetCost(eUpgradeType type)
	{
		if (MainScript.Main.DebugEverythingCostsOne) return 1;

		if (type == eUpgradeType.Player && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Training_Room))
		{
			// Floored after the discount: a cost of 5 with a discount of 0.3 gives floor(3.5) = 3.
			return Mathf.FloorToInt((float)Cost * (1f-MainScript.Main.PlayerScript.UpgradeData.TrainingRoomDiscount));
		}
		return Cost;
	}

	public eUpgrade Upgrade;
	public int Cost;
	public eUpgrade[] Requirements = new eUpgrade[0];
	public eUpgradeRequireType RequirementType = eUpgradeRequireType.All;
}


[System.Serializable()]
public struct UpgradeText
{
	public string NameKey;
	public string DescriptionKey;

	public UpgradeText(string name, string desc)
	{
		NameKey = name;
		DescriptionKey = desc;
	}
}
