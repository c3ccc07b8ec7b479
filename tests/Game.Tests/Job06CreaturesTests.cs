using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job06CreaturesTests
{
	static float FlatDistance(Vector3 a, Vector3 b)
	{
		a.y = 0f;
		b.y = 0f;
		return (a - b).magnitude;
	}

	/// <summary>
	/// The first island's rooms spawn their critters hidden; the hero walking into a room (the
	/// CharacterController's move raising the room's spawn trigger) wakes its critter. A plain
	/// caveman (not the one that slashes) that sees the hero goes from its chase to its slam: it
	/// turns to him (half a second), then comes at him.
	/// </summary>
	[Fact]
	public void CrittersSpawnedOnTheIslandWakeWhenTheHeroEntersAndAttackHim()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 7))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SpawnerZoneCritter spawner = Object.FindObjectsOfType<SpawnerZoneCritter>()
				.First(s => s.Trigger != null && s.Trigger.gameObject.activeSelf && s.GetComponentsInChildren<CritterStats>(true)
					.Any(c => c.CritterVariantType == eCritterType.Caveman));
			Brain critter = spawner.GetComponentInChildren<Brain>(true);
			Assert.False(critter.gameObject.activeSelf);
			Assert.IsType<BSChase>(critter.State);

			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();
			run.WalkTo(spawner.transform.position, 0f, 3000, () => critter.gameObject.activeSelf);
			Assert.True(critter.gameObject.activeSelf);
			float before = FlatDistance(critter.transform.position, hero.transform.position);
			run.Frames(60);
			Assert.IsType<BSSlamAttack>(critter.State);
			Assert.True(FlatDistance(critter.transform.position, hero.transform.position) < before - 1f);
			// It stands on the room's floor, as the hero does.
			Assert.Equal(hero.transform.position.y, critter.transform.position.y, 3);
			// Near the hero it stays awake past the off-screen shutdown time.
			run.Frames((int)(run.Main.CritterOffscreenShutdownTime * 60f) + 60);
			Assert.False(critter.Optimise.InSleepMode);
		}
	}

	/// <summary>
	/// The hero walks up to a woken critter and slashes it (the attack key): the slash takes its
	/// health down and knocks it back.
	/// </summary>
	[Fact]
	public void AHitOnACritterTakesItsHealthAndMarksItKnockedBack()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 11))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SpawnerZoneCritter spawner = Object.FindObjectsOfType<SpawnerZoneCritter>()
				.First(s => s.Trigger != null && s.Trigger.gameObject.activeSelf && s.GetComponentsInChildren<CritterStats>(true)
					.Any(c => c.CritterType == eCritterType.Caveman || c.CritterType == eCritterType.Pigman));
			Brain critter = spawner.GetComponentInChildren<Brain>(true);
			run.WalkTo(spawner.transform.position, 0f, 3000, () => critter.gameObject.activeSelf);
			run.Frames(2);

			int health = critter.Stats.Health;
			Assert.True(health > 0);
			Assert.True(run.WalkTo(critter.transform, 2f));
			run.Press(KeyCode.RightControl, 0);
			Assert.True(run.RunUntil(() => critter.Stats.Health < health, 30));
			Assert.Equal(eActorStatus.Knockback, critter.Tracker.Status);
		}
	}

	/// <summary>
	/// A caveman that slashes, woken by the hero walking up to it in its room, sees him, comes at
	/// him and swipes: the swipe finds him (the overlap around it) and hurts him, and he shows the
	/// take-damage state.
	/// </summary>
	[Fact]
	public void ASlashingCavemansSwipeHurtsTheHero()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 10))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SpawnerZoneCritter spawner = Object.FindObjectsOfType<SpawnerZoneCritter>()
				.First(s => s.GetComponentsInChildren<CritterStats>(true).Any(c => c.CritterVariantType == eCritterType.CavemanSlash));
			Brain critter = spawner.GetComponentInChildren<Brain>(true);
			int health = run.Main.PlayerScript.Stats.Health;
			Assert.True(run.WalkTo(critter.transform, 6f));
			Assert.True(run.RunUntil(() => critter.State is BSSlash, 60));
			Assert.True(run.RunUntil(() => run.Top == "tk_dmg", 120));
			Assert.True(run.Main.PlayerScript.Stats.Health < health);
		}
	}

	/// <summary>
	/// A room's spawner that no trigger wakes puts its critter out, awake, once the island is made,
	/// and counts toward the island's critter cap.
	/// </summary>
	[Fact]
	public void ASpawnerWithNoTriggerPutsItsCritterOutOnTheIsland()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 6))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SpawnerZoneCritter[] free = Object.FindObjectsOfType<SpawnerZoneCritter>().Where(s => s.Trigger == null).ToArray();
			Assert.NotEmpty(free);
			Assert.Equal(free.Length, run.Main.Island.DebugCritterDidSpawn + run.Main.Island.DebugCritterSpawnFailed);
			Assert.True(run.RunUntil(() => free.Any(s => s.GetComponentInChildren<Brain>() != null), 300));
		}
	}

	/// <summary>A path between the island's two farthest rooms runs through the edges its nav nodes share.</summary>
	[Fact]
	public void APathIsFoundAcrossTheIslandsNavNodes()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			NavManager nav = run.Main.NavManager;
			HexMetadata[] rooms = run.Main.Island.AxialToRoom.Values.Select(r => r.GetComponent<HexMetadata>()).ToArray();
			HexMetadata from = rooms[0];
			HexMetadata to = rooms.OrderByDescending(r => (r.transform.position - from.transform.position).magnitude).First();

			var path = new List<Vector3>();
			Assert.True(nav.FindPath(from.transform.position, to.transform.position, path, eActorFlag.Critter));
			Assert.Equal(from.transform.position, path[0]);
			Assert.Equal(to.transform.position, path[path.Count - 1]);
			Assert.True(path.Count > 2);
		}
	}
}
