using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job09MapTests
{
	[Fact]
	public void TheMapKeyOpensTheIslandMapFromPlayAndClosesIt()
	{
		// An island with crew on it.
		Random.InitState(3);
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			run.Press(KeyCode.Tab, 5);
			Assert.Equal(StateMap.Id, run.Top);
			ScreenMap screen = run.Main.Menus.ScreenMap;
			Assert.True(screen.gameObject.activeSelf);
			// The legend counts the island's rooms, and the map has a sprite for each room and one for the dock.
			int rooms = run.Main.Island.AxialToRoom.Count;
			Assert.EndsWith("/" + rooms, screen.KeyEntryList[6].Count.Text);
			Assert.Equal(rooms + 1, screen.MapParent.GetComponentsInChildren<dfSprite>().Length);
			// and the crew met on it, none hired yet.
			int crew = run.Main.Island.GetComponentsInChildren<CrewStats>().Length;
			Assert.True(crew > 0);
			Assert.Equal("0/" + crew, screen.KeyEntryList[4].Count.Text);

			run.Press(KeyCode.Tab, 0);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 120));
		}
	}
}
