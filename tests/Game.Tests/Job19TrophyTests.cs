using System.Linq;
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

	static string Top()
	{
		return MainScript.Main.States.Top.IdForCompare;
	}

	/// <summary>
	/// From the island choice, the first Jungle island (skipping the tutorial); there the hero walks
	/// up to a stranded crew member, talks and hires it. Returns what the game printed on the way
	/// to the island.
	/// </summary>
	static string SkipTheTutorialAndHire(GameRun run)
	{
		// The hire trophy's threshold, set low in the scene for the test.
		MainScript.Main.TrophySettings.HireAmount = 2;
		Assert.True(run.RunUntil(() => Top() == StateChooseIsland.Id, 60));
		run.Frames(30);
		string log = GameRun.Output(() =>
		{
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => Top() == StatePlay.Id, 600));
		});

		CrewStats crew = MainScript.Main.Island.GetComponentsInChildren<CrewStats>().First(c => c.IsActive);
		Assert.True(run.WalkThroughRooms(crew.transform.position, 2f));
		Assert.True(run.RunUntil(() => MainScript.Main.TriggerSet.CalcNearest() != null && MainScript.Main.TriggerSet.CalcNearest().Owner == (IPlayerTrigger)crew, 120));
		run.Press(KeyCode.E, 30);
		Assert.Equal(StateCrewHire.Id, Top());
		run.Press(KeyCode.Return, 60);
		Assert.True(crew.GetComponent<AITracker>().Hired);
		return log;
	}

	[Fact]
	public void ATrophyWonInOneRunIsNotAwardedInTheNextAndACounterGoesOnToItsTrophy()
	{
		// Seeded so that no critter kills the hero on his walk through the rooms to the crew member.
		using (var run = new GameRun(eStartUp.IslandChoose, 12))
		{
			string log = SkipTheTutorialAndHire(run);
			Assert.Contains("UNLOCKING T: SkipTutorial", log);
			Assert.Contains("Achievement Stored", log);
			int hired;
			Assert.True(SteamUserStats.GetStat("HireAmount", out hired));
			Assert.Equal(1, hired);
			Assert.False(Achieved("HireCountEver"));

			// The next start (a new process: only what is on disk is kept), in the same folder.
			run.StartAgain(eStartUp.IslandChoose, 12);
			log = SkipTheTutorialAndHire(run);
			Assert.DoesNotContain("SkipTutorial", log);
			Assert.DoesNotContain("Achievement Stored", log);
			Assert.True(SteamUserStats.GetStat("HireAmount", out hired));
			Assert.Equal(2, hired);
			Assert.True(Achieved("HireCountEver"));
		}
	}
}
