using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job03ContinueTests
{
	/// <summary>Pause, "save and quit", yes: the game saves and loads its scene again (the start menu's).</summary>
	static void SaveAndQuit(GameRun run)
	{
		MainScript main = run.Main;
		EngineLoop.SceneLoader = level => GameScene.Create(eStartUp.Full, null);
		try
		{
			run.Press(KeyCode.Escape, 5);
			Assert.Equal(StatePause.Id, run.Top);
			for (int i = 0; i < 3; i++)
				run.Press(KeyCode.DownArrow, 3);
			run.Press(KeyCode.Return, 30);
			run.Press(KeyCode.LeftArrow, 5);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => MainScript.Main != main));
		}
		finally
		{
			EngineLoop.SceneLoader = null;
		}
	}

	[Fact]
	public void AJourneySavedOnAnIslandContinuesFromTheStartMenu()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id));
			MainScript main = run.Main;
			main.JourneyData.Position = 3;
			main.JourneyData.NumberOfIslandsPlayed = 4;
			main.PlayerScript.Coins = 250;
			main.PlayerScript.Stats.XP = 40;
			main.PlayerScript.Upgrades[2] = true;
			eZone zone = main.JourneyData.Zone;
			float turn = main.JourneyData.ListOfBoardSquares[4].IslandRotation;

			// Pause, "save and quit", yes: the journey is saved and the game loads its scene again.
			string saved = Path.Combine(Application.persistentDataPath, "continue.sav");
			Assert.False(File.Exists(saved));
			SaveAndQuit(run);
			Assert.True(File.Exists(saved));

			// The next start finds it and offers Continue first.
			MainScript next = MainScript.Main;
			EngineLoop.Step();
			Assert.NotNull(next.ContinueData);
			Assert.Equal(Localisation.Get("CONTINUE_PROMPT"), next.Menus.StartMenu.StartMenuLabels[0].Text);
			Assert.True(run.RunUntil(() => !next.Menus.Splash.gameObject.activeSelf, 1200));

			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateChooseIsland.Id, next.States.Top.IdForCompare);
			Assert.Equal(zone, next.JourneyData.Zone);
			Assert.Equal(3, next.JourneyData.Position);
			Assert.Equal(4, next.JourneyData.NumberOfIslandsPlayed);
			Assert.Equal(turn, next.JourneyData.ListOfBoardSquares[4].IslandRotation);
			Assert.Equal(250, next.PlayerScript.Coins);
			Assert.Equal(40, next.PlayerScript.Stats.XP);
			Assert.True(next.PlayerScript.Upgrades[2]);
			// Used once: the save is gone.
			Assert.Null(next.ContinueData);
			Assert.False(File.Exists(saved));

			// The island at the saved position is chosen and generated.
			run.Press(KeyCode.Return, 5);
			Assert.True(run.RunUntil(() => next.States.Top.IdForCompare == StateGenerate.Id));
			Assert.Equal(3, next.JourneyData.Position);
		}
	}

	/// <summary>
	/// On the first island the hero walks to a stranded crew member, talks to him and hires him,
	/// then saves and quits; the next start continues the journey with him on the ship.
	/// </summary>
	[Fact]
	public void AJourneySavedWithAHiredCrewMemberContinuesWithHimOnTheShip()
	{
		// Seed 27 puts a crew member about 32 units from the ship.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 27))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			MainScript main = run.Main;
			Transform hero = main.PlayerObject.transform;
			CrewStats crew = main.Island.GetComponentsInChildren<CrewStats>()
				.OrderBy(c => (c.transform.position - hero.position).magnitude).First();
			Assert.True(run.WalkTo(() => crew.transform.position, 1.5f));
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateCrewHire.Id, run.Top);
			run.Press(KeyCode.Return, 60);
			Assert.True(crew.GetComponent<AITracker>().Hired);
			eCrewType archetype = crew.Archetype;

			SaveAndQuit(run);

			// Continue, then the island at the saved position.
			MainScript next = MainScript.Main;
			Assert.True(run.RunUntil(() => !next.Menus.Splash.gameObject.activeSelf, 1200));
			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateChooseIsland.Id, next.States.Top.IdForCompare);
			run.Press(KeyCode.Return, 5);
			Assert.True(run.RunUntil(() => next.States.Top.IdForCompare == StatePlay.Id));
			run.Frames(30);

			CrewStats loaded = next.Island.GetComponentsInChildren<CrewStats>().Single(c => c.name == "crew_loaded_from_continue");
			Assert.Equal(archetype, loaded.Archetype);
			Assert.True(loaded.GetComponent<AITracker>().Hired);
			Assert.True(next.Island.Ship.IsPlayerInDockArea);
			Vector3 fromShip = loaded.transform.position - next.Island.Ship.transform.position;
			Assert.InRange(new Vector2(fromShip.x, fromShip.z).magnitude, 0f, next.Island.Ship.DockAreaRadius);
		}
	}
}
