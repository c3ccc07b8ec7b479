/*
 * Holds one board square's type, hardness, boss and tutorial flags, saved island position and
 * treasure counts, and builds random squares.
 */
using UnityEngine;

public class BoardSquareData
{
	public eBoardSquare Type { get; set; }
	public eIslandHardness IslandHardness { get; set; }
	public bool Boss = false;
	public bool Tutorial= false;
	public Vector3 IslandPosition = ActorController.ResetPosition;
	public int TabletAmount
	{
		get
		{
			// Tutorial squares give one tablet; other squares use the map generator's difficulty
			// modifier for their hardness.
			if (Tutorial) { return 1; }
			return MainScript.Main.MapGenerator.GetDifficultyModifier(IslandHardness).TabletNumber;
		}
	}

	public int TreasureCollected { get; set; }

	public int TreasureAmount { get; set; }

	public static BoardSquareData CreateRandom()
	{
		BoardSquareData data = new BoardSquareData();
		data.TreasureAmount = 0;
		// Random.value lies in [0,1], so only an exact 0 yields a trap; the integer Range(0,3)
		// gives hardness 0, 1 or 2.
		if (Random.value <= 0)
		{
			data.Type = eBoardSquare.Trap;
		}
		else
		{
			data.Type = eBoardSquare.Island;
			data.IslandHardness = (eIslandHardness)Random.Range(0, 3);
		}
		return data;
	}

	public float IslandRotation { get; set; }
}
