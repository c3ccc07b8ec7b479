using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job13BossTests
{
	/// <summary>
	/// The jungle boss island: the hero walks through the boss door into the arena (standing in the
	/// arena room, as the ground ray under him would report), the boss room starts, the pirate is
	/// spawned at his cannon, and after the intro the bomb cycle fires cannonballs and the slam
	/// cycle spawns shooters on the drop zones.
	/// </summary>
	[Fact]
	public void WalkingThroughTheBossDoorStartsTheBossRoomAndItsCyclesRun()
	{
		Random.InitState(3);
		using (var run = new GameRun(eStartUp.SkipToJungleBoss))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Assert.True(run.Main.JourneyData.Current.Boss);
			BossDoorTrigger door = Object.FindObjectOfType<BossDoorTrigger>();
			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();
			Assert.False(run.Main.Island.IsBossRoomActive);

			run.Main.PlayerScript.CurrentHex = run.Main.Island.GetComponentsInChildren<HexMetadata>().First(h => h.name.StartsWith("BossArena"));
			hero.Move(door.transform.position + new Vector3(3f, 0f, 0f) - hero.transform.position);
			Assert.True(run.Main.Island.IsBossRoomActive);
			StateBossRoom boss = run.Main.Island.BossSettings;
			Assert.NotNull(boss.BossBrain);
			Assert.Equal(boss.Settings.BossHealth, boss.BossHealth);

			Assert.True(run.RunUntil(() => boss.CanonballList.Any(b => b.transform.position != ActorController.ResetPosition), 900));
			Assert.True(run.RunUntil(() => boss.CannonPositions.Any(c => c != null), 900));
			Assert.Equal(StatePlay.Id, run.Top);
		}
	}
}
