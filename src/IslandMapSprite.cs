/*
 * Holds a hex GameObject together with the dfSprite drawn for it on the map.
 */
using UnityEngine;

public class IslandMapSprite
{
	public GameObject Hex;
	public dfSprite MapSprite;
	public IslandMapSprite(GameObject origin, dfSprite mapSprite)
	{
		Hex = origin;
		MapSprite = mapSprite;
	}
}
