using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job13BossTests
{
	/// <summary>
	/// The jungle boss island: the hero walks off the boat onto the entrance and through the boss
	/// door into the arena (the ground ray under him finding the room he stands in), the boss room
	/// starts, the pirate is
	/// spawned at his cannon, and after the intro the bomb cycle fires cannonballs, the first at
	/// where the hero stands, and its blast hurts him.
	/// </summary>
	[Fact]
	public void WalkingThroughTheBossDoorStartsTheBossRoomAndItsCyclesRun()
	{
		using (var run = new GameRun(eStartUp.SkipToJungleBoss, 3))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Assert.True(run.Main.JourneyData.Current.Boss);
			BossDoorTrigger door = Object.FindObjectOfType<BossDoorTrigger>();
			Assert.False(run.Main.Island.IsBossRoomActive);

			HexMetadata entrance = run.Main.Island.GetComponentsInChildren<HexMetadata>().First(h => h.name.StartsWith("BossEntrance"));
			Assert.True(run.WalkTo(entrance.transform.position, 2f));
			Assert.True(run.RunUntil(() => run.Main.PlayerScript.CurrentHex == entrance, 30));
			run.WalkTo(door.transform.position + new Vector3(3f, 0f, 0f), 1f, 3000, () => run.Main.Island.IsBossRoomActive);
			Assert.True(run.Main.Island.IsBossRoomActive);
			StateBossRoom boss = run.Main.Island.BossSettings;
			Assert.NotNull(boss.BossBrain);
			Assert.Equal(boss.Settings.BossHealth, boss.BossHealth);

			Assert.True(run.RunUntil(() => boss.CanonballList.Any(b => b.transform.position != ActorController.ResetPosition), 900));
			Assert.Equal(StatePlay.Id, run.Top);
			Assert.True(run.RunUntil(() => run.Top == "tk_dmg", 300));
		}
	}

	/// <summary>
	/// The jungle boss fought to the end by play (Fight): the hero slashes the pirate each time he
	/// lies dazed after a slam, until the boss dies. The zone is then complete: the workbench lets
	/// him leave, and the sail brings up the new zone's screen.
	/// </summary>
	[Fact]
	public void TheHeroDodgesAndSlashesTheBossUntilItDiesThenSailsToTheNextZone()
	{
		// Seed 17: no shooter's bullet (more than his health) meets the hero on his ways to the dazed boss.
		using (var run = new GameRun(eStartUp.SkipToJungleBoss, 17))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			string output = Fight(run, () => false);
			Assert.Contains("Boss die cutscene.", output);
			Assert.DoesNotContain("Exception", output);
			Assert.True(run.Main.Island.Workbench.ZoneComplete);

			Assert.True(run.WalkTo(run.Main.Island.Workbench.transform, 3f, 4000));
			run.Press(KeyCode.W, 1);
			run.Press(KeyCode.E, 5);
			Assert.Equal(StateMenuWB.Id, run.Top);
			run.ChooseLeaveIsland();
			Assert.True(run.RunUntil(() => run.Top == StateNewZone.Id, 600));
			Assert.Equal(eZone.Desert, run.Main.JourneyData.Zone);
		}
	}

	/// <summary>
	/// The swamp boss's spin (Fight, until the spin cycle is over): the spinning boss bounces off the
	/// arena's walls and the shut gate, staying in the arena, until his bounces are spent and he lies
	/// dizzy; then he leaps back to his cannon and the next cycle starts.
	/// </summary>
	[Fact]
	public void TheSwampBossSpinsOffTheArenasWallsUntilDizzy()
	{
		using (var run = new GameRun(eStartUp.SkipToSwampBoss))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			SpinCycle spin = null;
			float farthest = 0f;
			string output = Fight(run, () =>
			{
				StateBossRoom boss = run.Main.Island.BossSettings;
				spin = boss.Settings.GetComponent<SpinCycle>();
				if (spin.State == SpinCycle.eSpinState.SpinBounce || spin.State == SpinCycle.eSpinState.FinalBounce)
					farthest = Mathf.Max(farthest, (boss.Boss.transform.position - boss.Settings.transform.position).magnitude);
				return spin.State == SpinCycle.eSpinState.Finished && farthest > 0f;
			});
			Assert.Equal(SpinCycle.eSpinState.Finished, spin.State);
			// Within the arena's corners.
			Assert.InRange(farthest, 1f, run.Main.MapGenerator.GenerationSettings.HexSize);
			Assert.DoesNotContain("Exception", output);
		}
	}

	/// <summary>
	/// A boss fight by play, from the entrance until done holds (or the boss or the hero dies): the
	/// hero walks through the boss door and waits by it, out of the reach of shooters on the drop
	/// zones, runs from the shadow of the cannonball aimed at him (into the arena: the gate is shut
	/// behind him), and slashes the boss each time it lies dazed. What the game printed.
	/// </summary>
	static string Fight(GameRun run, System.Func<bool> done)
	{
		BossDoorTrigger door = Object.FindObjectOfType<BossDoorTrigger>();
		run.WalkTo(door.transform.position + new Vector3(3f, 0f, 0f), 1f, 3000, () => run.Main.Island.IsBossRoomActive);
		StateBossRoom boss = run.Main.Island.BossSettings;
		BombCycle bombs = boss.Settings.GetComponent<BombCycle>();
		float shooterReach = boss.Settings.CritterSpawnSettings.PrefabShooter.GetComponent<Shooter>().FireRange;
		Transform hero = run.Main.PlayerObject.transform;
		Vector3 spot = boss.Settings.transform.position + Vector3.left * ((bombs.DropZoneDepth - 1) * bombs.DropZoneRadius + shooterReach + 1f);
		System.Func<bool> bombsFalling = () => bombs.State == BombCycle.eBombCycleState.GrowBombShadows || bombs.State == BombCycle.eBombCycleState.DropBombs;

		return GameRun.Output(() =>
		{
			for (int i = 0; i < 8000 && run.Main.Island.IsBossRoomActive && run.Main.PlayerScript.Stats.Health > 0 && !done(); i++)
			{
				if (bombsFalling())
				{
					// Away from the shadow at his feet, the way he was going (or into the arena).
					Vector3 away = hero.position - boss.CanonballList[0].transform.position;
					away.y = 0f;
					away.x = Mathf.Max(away.x, 0f);
					run.WalkTo(hero.position + (away.magnitude < 0.3f ? Vector3.right : away.normalized) * 10f, 0f, 120, () => !bombsFalling());
				}
				else if (boss.BossIsVunerable && !boss.HasBossBeenHitThisTurn)
				{
					if (run.WalkTo(boss.Boss.transform, 2f, 1))
						run.Hold(1, KeyCode.RightControl);
				}
				else if (run.WalkTo(spot, 1f, 1))
					run.Frames(1);
			}
		});
	}
}
