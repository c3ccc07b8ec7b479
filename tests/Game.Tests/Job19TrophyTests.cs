using Steamworks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job19TrophyTests
{
	static bool Achieved(string id)
	{
		bool achieved;
		SteamUserStats.GetAchievement(id, out achieved);
		return achieved;
	}

	[Fact]
	public void ACounterThatReachesItsThresholdUnlocksTheAchievementOnSteam()
	{
		using (var run = new GameRun(eStartUp.Full))
		{
			run.Frames(5);
			int kills;
			SteamUserStats.GetStat("GunKillAmount", out kills);
			int threshold = run.Main.TrophySettings.GunKillAmount;

			MainScript.TrophyManager.IncrementCounter(eTrophyCount.GunKillAmount, threshold - 1 - kills);
			run.Frames(5);
			Assert.False(Achieved("GunKillCritterCountEver"));

			MainScript.TrophyManager.IncrementCounter(eTrophyCount.GunKillAmount);
			run.Frames(5);
			Assert.True(Achieved("GunKillCritterCountEver"));
			SteamUserStats.GetStat("GunKillAmount", out kills);
			Assert.Equal(threshold, kills);
		}
	}
}
