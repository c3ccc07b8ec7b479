using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job09MapTests
{
	[Fact]
	public void TheMapKeyOpensTheIslandMapFromPlayAndClosesIt()
	{
		// An island with crew on it, small enough that its map fits the frame.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 1))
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
			// Every piece of it is laid out within the map's frame.
			Vector3 topLeft = screen.TopLeft.transform.position, bottomRight = screen.BottomRight.transform.position;
			foreach (dfSprite piece in screen.MapParent.GetComponentsInChildren<dfSprite>())
			{
				Vector3 at = piece.transform.position;
				Assert.True(at.x > topLeft.x && at.x < bottomRight.x && at.y < topLeft.y && at.y > bottomRight.y, piece.name + " at " + at);
			}
			// and the crew met on it, none hired yet.
			int crew = run.Main.Island.GetComponentsInChildren<CrewStats>().Length;
			Assert.True(crew > 0);
			Assert.Equal("0/" + crew, screen.KeyEntryList[4].Count.Text);

			// The navbar's tips slide off the screen once the map is closed.
			string exit = ": " + Localisation.Get("EXIT") + System.Environment.NewLine;
			Assert.Contains(exit, run.Screen());
			run.Press(KeyCode.Tab, 0);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 120));
			Assert.True(run.RunUntil(() => !run.Screen().Contains(exit), 120));
		}
	}

	/// <summary>
	/// The room the hero lands in is discovered (the ground ray under him finds it); walking into the
	/// nearest room not yet discovered marks it discovered too, and the map's legend counts it.
	/// </summary>
	[Fact]
	public void WalkingIntoARoomMarksItDiscoveredOnTheMap()
	{
		// An island with a room not yet discovered next to the dock (the hero walks about two and a
		// half units a second, and a critter met on a long walk knocks him about).
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 3))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			Assert.True(run.RunUntil(() => run.Main.PlayerScript.CurrentHex != null, 30));
			Assert.True(run.Main.PlayerScript.CurrentHex.PlayerDiscovered);
			HexMetadata[] rooms = run.Main.Island.AxialToRoom.Values.Select(r => r.GetComponent<HexMetadata>()).ToArray();
			Vector3 hero = run.Main.PlayerObject.transform.position;
			HexMetadata next = rooms.Where(h => !h.PlayerDiscovered).OrderBy(h => (h.transform.position - hero).magnitude).First();
			int before = rooms.Count(h => h.PlayerDiscovered);

			// Walks toward its middle until the ground ray under him finds it.
			run.WalkTo(next.transform.position, 5f, 1200, () => next.PlayerDiscovered);
			Assert.True(run.RunUntil(() => next.PlayerDiscovered, 30));
			Assert.Same(next, run.Main.PlayerScript.CurrentHex);
			int after = rooms.Count(h => h.PlayerDiscovered);
			Assert.True(after > before);
			run.Press(KeyCode.Tab, 5);
			Assert.Equal(StateMap.Id, run.Top);
			Assert.Equal(after + "/" + rooms.Length, run.Main.Menus.ScreenMap.KeyEntryList[6].Count.Text);
		}
	}
}
