/*
 * Builds a journey board and checks its islands, its single boss square, how treasure is
 * scattered, and the flags that follow Position.
 */
using System.Linq;
using Xunit;

public class JourneyDataTests
{
	[Fact]
	public void ABoardStartsOnAnEasyIslandEndsOnTheBossAndScattersTheZonesTreasureBetween()
	{
		// With chance 1 and a cap of 3, the asserts below expect exactly 3 treasures, each on a
		// different square.
		var journey = new JourneyData(new TreasureTracker { TreasureChancePerZone = 1f, MaxTreasurePerZone = 3 });
		BoardSquareData[] board = journey.ListOfBoardSquares;

		Assert.Equal(JourneyData.NumIslands, board.Length);
		Assert.Equal(eBoardSquare.Island, board[0].Type);
		Assert.Equal(eIslandHardness.Easy, board[0].IslandHardness);
		Assert.True(board[0].Tutorial);
		Assert.False(journey.IsBoss);
		Assert.Equal(eIslandHardness.Easy, board[1].IslandHardness);
		Assert.Equal(eBoardSquare.Island, board[14].Type);
		Assert.True(board[14].Boss);
		Assert.Equal(1, board.Count(b => b.Boss));

		Assert.Equal(0, board[0].TreasureAmount + board[14].TreasureAmount);
		Assert.Equal(3, board.Sum(b => b.TreasureAmount));
		Assert.True(board.All(b => b.TreasureAmount <= 1));

		// Moving Position to the last square, index 14, switches Current and the boss and tutorial
		// flags.
		journey.Position = 14;
		Assert.True(journey.IsBoss);
		Assert.False(journey.IsTutorial);
		Assert.Same(board[14], journey.Current);
	}
}
