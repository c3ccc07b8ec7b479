/*
 * Checks that trophy awards and counter increments from TrophyManager reach Steam only after the
 * engine loop has stepped. It also checks that moving JourneyData through zones awards a zone
 * trophy and builds a new board. Before each test, the constructor builds the Steam objects in
 * scene order and initialises a fresh TrophyManager on MainScript; Dispose drops it. Results are
 * read back through SteamUserStats.
 */
using System;
using Steamworks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TrophyTests : IDisposable
{
	readonly WorkingFolder _folder = new WorkingFolder();

	public TrophyTests()
	{
		// As the game scene has them: Steam's manager, then the controller that speaks to it.
		GameObject steam = new GameObject("Steam");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<EASSteamController>();
		MainScript.TrophyManager = new TrophyManager();
		MainScript.TrophyManager.Init();
	}

	public void Dispose()
	{
		MainScript.TrophyManager = null;
		_folder.Dispose();
	}

	static bool Achieved(string id)
	{
		bool achieved;
		SteamUserStats.GetAchievement(id, out achieved);
		return achieved;
	}

	[Fact]
	public void TrophiesWaitForSteamsStatsAndCountersAddToThem()
	{
		Assert.True(MainScript.TrophyManager.AwardTrophy(eTrophy.DigHole));
		// One step is not enough, because the award waits for Steam's stats; the further three
		// steps let it land.
		EngineLoop.Step();
		Assert.False(Achieved("DigHole"));
		for (int i = 0; i < 3; i++) EngineLoop.Step();
		Assert.True(Achieved("DigHole"));

		int before, after;
		// The stat is read first because its stored value need not start at zero.
		SteamUserStats.GetStat("BombKillAmount", out before);
		MainScript.TrophyManager.IncrementCounter(eTrophyCount.BombKillAmount, 2);
		// Without an amount, an increment adds one, so the two calls add 3 in total.
		MainScript.TrophyManager.IncrementCounter(eTrophyCount.BombKillAmount);
		EngineLoop.Step();
		Assert.True(SteamUserStats.GetStat("BombKillAmount", out after));
		Assert.Equal(before + 3, after);
	}

	[Fact]
	public void LeavingAZoneAwardsItsTrophyAndStartsTheNextBoard()
	{
		var journey = new JourneyData(new TreasureTracker { TreasureChancePerZone = 1f, MaxTreasurePerZone = 3 });
		Assert.Equal(eZone.Tutorial, journey.Zone);
		Assert.True(journey.IsTutorial);
		BoardSquareData[] tutorialBoard = journey.ListOfBoardSquares;
		journey.Position = 4;

		// Leaving the tutorial neither rebuilds the board nor resets the position, unlike the next
		// move.
		journey.MoveToNextZone();
		Assert.Equal(eZone.Jungle, journey.Zone);
		Assert.Same(tutorialBoard, journey.ListOfBoardSquares);
		Assert.Equal(4, journey.Position);

		journey.MoveToNextZone();
		// The trophy only shows up in Steam after the engine steps, and after both moves
		// CompleteZone1 is set while CompleteZone2 is not.
		for (int i = 0; i < 3; i++) EngineLoop.Step();

		Assert.Equal(eZone.Desert, journey.Zone);
		Assert.Equal(0, journey.Position);
		Assert.NotSame(tutorialBoard, journey.ListOfBoardSquares);
		Assert.True(Achieved("CompleteZone1"));
		Assert.False(Achieved("CompleteZone2"));
	}
}
