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
}
