using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job12SailTests
{
	[Fact]
	public void AnIslandIsChosenAtSeaThenTheWorkbenchOnTheDockSailsBackToTheChoice()
	{
		using (var run = new GameRun(eStartUp.IslandChoose))
		{
			Assert.True(run.RunUntil(() => run.Top == StateChooseIsland.Id, 60));
			run.Frames(30);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			Assert.NotEmpty(run.Main.Island.AxialToRoom);

			// With a tablet found, the workbench by the ship offers to leave the island.
			run.Main.PlayerScript.TabletAmount = 1;
			run.Press(KeyCode.W, 1); // a step, so that the workbench's trigger notices the hero
			run.Press(KeyCode.E, 5);
			Assert.Equal(StateMenuWB.Id, run.Top);
			run.ChooseLeaveIsland();
			Assert.Equal(StateSail.Id, run.Top);
			Assert.True(run.RunUntil(() => run.Top == StateChooseIsland.Id, 600));
		}
	}

	[Fact]
	public void TheShipSailsAcrossTheChartAndTheIslandItReachesIsMade()
	{
		using (var run = new GameRun(eStartUp.IslandChoose))
		{
			Assert.True(run.RunUntil(() => run.Top == StateChooseIsland.Id, 60));
			run.Frames(30);
			// The hardness panel tells of the island under the cursor: the tutorial's, left of the first,
			run.Press(KeyCode.LeftArrow, 2);
			Assert.Contains("  Message: " + Localisation.Get("TUTORIAL_ISLAND"), run.Screen());
			// and the last (the boss's, open to the debug warp), reached from the first.
			for (int i = 0; i < 14; i++)
				run.Press(KeyCode.RightArrow, 2);
			string chart = run.Screen();
			Assert.Contains("  Message: " + Localisation.Get("BOSS_ISLAND"), chart);
			Assert.DoesNotContain("  Label: ", chart);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => run.Top == StateGenerate.Id, 3000));
			Assert.Equal(14, run.Main.JourneyData.Position);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			Assert.NotEmpty(run.Main.Island.AxialToRoom);
		}
	}

	[Fact]
	public void TheWarpMenuPicksAZoneAndItsFirstIslandIsMade()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			// R1 and Options held together.
			Input.SetKey(KeyCode.Alpha1, true);
			Input.SetKey(KeyCode.Escape, true);
			run.Frames(1);
			Input.SetKey(KeyCode.Alpha1, false);
			Input.SetKey(KeyCode.Escape, false);
			run.Frames(10);
			Assert.Equal(StateWarp.Id, run.Top);
			ScreenWarp screen = run.Main.Menus.ScreenWarp;
			run.Press(KeyCode.DownArrow, 2);
			Assert.Contains("> " + screen.WarpOptions[1].name + ": ", run.Screen());

			// The warp marks the tutorial done in the saved preferences, which outlive the run.
			try
			{
				run.Press(KeyCode.Return, 0);
				Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 1200));
				Assert.Equal(eZone.Desert, run.Main.JourneyData.Zone);
				Assert.NotEmpty(run.Main.Island.AxialToRoom);
			}
			finally
			{
				PlayerPrefsMock.Clear();
			}
		}
	}
}
