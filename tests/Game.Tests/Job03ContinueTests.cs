using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job03ContinueTests
{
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
}
