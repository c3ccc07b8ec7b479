/*
 * A rule for placing rooms, whose treasure-room check always returns false.
 */
using UnityEngine;

public class RoomRules  {

	public static bool CanPlaceTreasureRoom()
	{
		return false;
	}
}
