using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job04GenerateTests
{
	[Fact]
	public void TheFirstIslandIsGeneratedWithLinkedRoomsAndADockThenPlayBegins()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			run.Frames(1);
			Assert.Equal(StateGenerate.Id, run.Top);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));

			Island island = run.Main.Island;
			MapGenerator generator = run.Main.MapGenerator;
			Dictionary<Vector2, GameObject> rooms = island.AxialToRoom;
			Assert.True(rooms.Count > 1);
			Assert.All(rooms, pair => Assert.Equal(pair.Key, pair.Value.GetComponent<HexMetadata>().Axial));

			// Every link joins two rooms, and the links reach every room from the one by the dock.
			Assert.NotEmpty(generator.Links);
			Assert.All(generator.Links, link => Assert.True(rooms.ContainsKey(link.Item1) && rooms.ContainsKey(link.Item2)));
			var reached = new HashSet<Vector2> { generator.EmbarkPoint.LandAxial };
			var frontier = new Queue<Vector2>(reached);
			while (frontier.Count > 0)
			{
				Vector2 at = frontier.Dequeue();
				foreach (var link in generator.Links.Where(l => l.Item1 == at || l.Item2 == at))
				{
					Vector2 next = link.Item1 == at ? link.Item2 : link.Item1;
					if (reached.Add(next))
						frontier.Enqueue(next);
				}
			}
			Assert.Equal(rooms.Count, reached.Count);

			// The ship is docked beside the embark room, and the hero starts on it.
			Assert.NotNull(island.Ship);
			Assert.NotNull(generator.EmbarkCap);
			Vector3 embarkRoom = rooms[generator.EmbarkPoint.LandAxial].transform.position;
			Vector3 toShip = island.Ship.transform.position - embarkRoom;
			toShip.y = 0f;
			Assert.InRange(toShip.magnitude, generator.HexRadius, generator.HexRadius * 2f);
			Assert.Equal(island.PlayerSpawnPosition, island.Ship.PosPlayerSpawn.transform.position);

			// The rooms' prop spawners have put their props in.
			Assert.Empty(Object.FindObjectsOfType<SpawnerZoneProp>());
			Assert.Empty(Object.FindObjectsOfType<SpawnerZonePropMulti>());
			Assert.Contains(Object.FindObjectsOfType<MeshRenderer>(), r => r.name.StartsWith("Prop") && r.transform.IsChildOf(rooms[generator.EmbarkPoint.LandAxial].transform));

			// Each room's floor covers its hex out to its corners: the hero stepping down there lands on it.
			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();
			foreach (GameObject room in rooms.Values)
			{
				for (int corner = 0; corner < 6; corner++)
				{
					Vector3 nearCorner = room.transform.position + Quaternion.AngleAxis(30 + 60 * corner, Vector3.up) * Vector3.right * (generator.GenerationSettings.HexSize - 1f);
					hero.Move(nearCorner + Vector3.up * (generator.ActualHexThickness + 0.5f) - hero.transform.position);
					hero.Move(Vector3.down);
					Assert.Equal(room.transform.position.y + generator.ActualHexThickness, hero.transform.position.y, 3);
				}
			}
		}
	}

	// A small land mass of seven hexes (a centre and its ring) on a bare engine.
	static GeneratorEngine Land()
	{
		EngineLoop.Reset();
		var settings = new GenerationSettings();
		var engine = new GeneratorEngine(settings, new GameObject("Island").AddComponent<Island>(), new HexMetadata[0], null);
		engine.CreateNewLand(Vector2.zero);
		foreach (Vector2 offset in MapGenerator.NeighourOffsets)
			engine.CreateNewLand(offset);
		return engine;
	}

	[Fact]
	public void RegionsGrowSideBySideOverUnclaimedLandUntilItIsShared()
	{
		GeneratorEngine engine = Land();
		var a = new BasicRegion(engine, Color.white);
		var b = new BasicRegion(engine, Color.black);
		engine._regions.Add(a);
		engine._regions.Add(b);
		a.Add(Vector2.zero);
		b.Add(MapGenerator.NeighourOffsets[0]);
		Assert.DoesNotContain(Vector2.zero, a.Perimeter);

		bool grew = true;
		while (grew)
		{
			grew = false;
			foreach (BasicRegion r in new[] { a, b })
			{
				if (r.CanPlace())
				{
					r.Place();
					grew = true;
				}
			}
		}

		// The two regions share the seven hexes between them, none twice.
		Assert.Equal(7, a.Hexes.Count + b.Hexes.Count);
		Assert.Empty(a.Hexes.Intersect(b.Hexes));
		Assert.Empty(engine.GetUnclaimedLand());
		Assert.Same(b, engine.GetRegion(MapGenerator.NeighourOffsets[0]));

		// A full region's perimeter holds each bordering map hex once, none of its own.
		Assert.Equal(a.Perimeter.Count, a.Perimeter.Distinct().Count());
		Assert.Empty(a.Perimeter.Intersect(a.Hexes));
		Assert.All(a.Perimeter, h => Assert.Contains(h, b.Hexes));
	}
}
