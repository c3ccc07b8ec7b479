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
			for (int i = 0; i < StateMenuWB.LeaveIsland; i++)
				run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 1);
			Assert.Equal(StateSail.Id, run.Top);
			Assert.True(run.RunUntil(() => run.Top == StateChooseIsland.Id, 600));
		}
	}
}
