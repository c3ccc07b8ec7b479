using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job16DeathTests
{
	/// <summary>
	/// The hero hires a crew member with the revive trait, then the caveman's swipes kill him: she,
	/// in his line, gives him her life (the revive scene, then play at full health); killed again,
	/// with no life left to give, the run is over and its stats join the lifetime ones.
	/// </summary>
	[Fact]
	public void AKillingBlowEndsTheRunAndItsStatsJoinTheLifetimeOnes()
	{
		PlayerPrefsMock.Clear();
		// Seed 7 puts a crew member with the revive trait by the ship and a slashing caveman beyond her.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 7))
		{
			try
			{
				Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
				MainScript main = run.Main;
				PlayerScript player = main.PlayerScript;
				long deaths = main.StatTracking.GlobalStats.Deaths;
				CrewStats crew = main.Island.GetComponentsInChildren<CrewStats>().First(c => c.IsActive && c.HasTrait(eCrewTrait.Buff_Revive));
				Assert.True(run.WalkThroughRooms(crew.transform.position, 2f));
				run.Press(KeyCode.E, 30);
				run.Press(KeyCode.Return, 60);
				Assert.True(crew.GetComponent<AITracker>().Hired);

				// The hero walks up to the caveman and stays in reach until its swipes kill him; he
				// falls with the death clip of his stance (hands free).
				Brain critter = UnityEngine.Object.FindObjectsOfType<SpawnerZoneCritter>()
					.First(s => s.GetComponentsInChildren<CritterStats>(true).Any(c => c.CritterVariantType == eCritterType.CavemanSlash))
					.GetComponentInChildren<Brain>(true);
				Action killed = () =>
				{
					for (int i = 0; i < 6000 && player.Stats.Health > 0; i++)
					{
						if (run.Top != StatePlay.Id || run.WalkTo(critter.transform, 2.5f, 1))
							run.Frames(1);
					}
					Assert.Equal(0, player.Stats.Health);
				};
				killed();
				Assert.Equal(Animator.StringToHash("hands_free.death"), player.Animator.GetCurrentAnimatorStateInfo(0).nameHash);
				Assert.True(run.RunUntil(() => run.Top == "death"));
				Assert.Equal(1L, main.StatTracking.SessionStats.Deaths);

				// The crew member near him gives her life.
				Assert.True(run.RunUntil(() => run.Top == StateRunCutscene.Id));
				Assert.True(run.RunUntil(() => run.Top == StatePlay.Id));
				Assert.Equal(player.Stats.MaxHealth, player.Stats.Health);
				Assert.False(crew.GetComponent<Brain>().LifeSystem.LifeToGive);

				// Killed again, with no life left to give: the run is over.
				killed();
				Assert.True(run.RunUntil(() => run.Top == StateGameOver.Id));
				Assert.Equal(deaths + 2, main.StatTracking.GlobalStats.Deaths);
				Assert.Equal(0L, main.StatTracking.SessionStats.Deaths);

				// The one-time tip is accepted, then the game starts again (the start's scene load).
				EngineLoop.SceneLoader = level => GameScene.Create(eStartUp.Full, null);
				run.Frames(120);
				run.Press(KeyCode.Return, 120);
				Assert.True(main.UserSettings.SeenTransferTip);
				run.Press(KeyCode.Return);
				Assert.True(run.RunUntil(() => MainScript.Main != main && MainScript.Main.States.Top.IdForCompare == StateStart.Id));
				// The new scene reads the lifetime stats back from the saved preferences.
				Assert.Equal(deaths + 2, MainScript.Main.StatTracking.GlobalStats.Deaths);
			}
			finally
			{
				EngineLoop.SceneLoader = null;
				PlayerPrefsMock.Clear();
			}
		}
	}

	[Fact]
	public void ThePauseMenuListsTheRunsStatsAndGoesBack()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			run.Press(KeyCode.Escape, 5);
			run.Press(KeyCode.DownArrow, 3);
			run.Press(KeyCode.DownArrow, 3);
			run.Press(KeyCode.Return, 10);
			Assert.Equal(StateViewStats.Id, run.Top);
			string screen = run.Screen();
			Assert.Contains(Localisation.Get("STATS_HEADER_TOTAL"), screen);
			foreach (string key in ScreenStats.LabelKeys)
				Assert.Contains(": " + Localisation.Get(key) + Environment.NewLine, screen);

			run.Press(KeyCode.Backspace, 60);
			Assert.Equal(StatePause.Id, run.Top);
		}
	}
}
