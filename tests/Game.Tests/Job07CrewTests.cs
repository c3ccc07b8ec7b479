using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job07CrewTests
{
	/// <summary>
	/// The hero walks to a stranded crew member on the first island and talks to him (the talk
	/// key), the hire screen opens, and accepting hires him into the hero's line; he follows the
	/// hero, in view, there and, once the ship has sailed on, on the next island.
	/// </summary>
	[Fact]
	public void AStrandedCrewMemberIsHiredIntoTheHerosLine()
	{
		// Seed 185 puts a crew member about 29 units from the ship.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 185))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform hero = run.Main.PlayerObject.transform;
			CrewStats crew = run.Main.Island.GetComponentsInChildren<CrewStats>()
				.OrderBy(c => (c.transform.position - hero.position).magnitude).First();
			Assert.True(crew.IsActive);

			Assert.True(run.WalkTo(() => crew.transform.position, 1.5f));
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateCrewHire.Id, run.Top);
			run.Press(KeyCode.Return, 60);

			Assert.Equal(StatePlay.Id, run.Top);
			Assert.True(crew.GetComponent<AITracker>().Hired);
			Assert.True(run.Main.PlayerScript.Line.Contains(crew));
			Assert.Equal(eCrewState.Following, crew.State);
			Assert.False(crew.IsActive);

			// The hero walks back to the workbench by the ship, for longer than a creature's
			// off-screen shutdown time, and the new crew member follows him in line.
			Assert.True(run.WalkTo(Object.FindObjectOfType<WorkbenchScript>().transform, 2f));
			Assert.IsType<BSFollow>(crew.GetComponent<Brain>().State);
			Assert.True((crew.transform.position - hero.position).magnitude < 6f);
			Assert.True(crew.GetComponent<Brain>().Mesh.isVisible);

			// With a tablet found, the workbench sails on; on the island the tablet's roll reaches
			// he comes off the ship with the hero and follows him again.
			run.Main.PlayerScript.TabletAmount = 1;
			run.Press(KeyCode.E, 5);
			run.ChooseLeaveIsland();
			Assert.True(run.RunUntil(() => run.Top == StateChooseIsland.Id, 3000));
			run.Frames(30);
			for (int i = ((StateChooseIsland)run.Main.States.Top)._rollData[0]; i > 0; i--)
				run.Press(KeyCode.RightArrow, 5);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 3000));
			run.Hold(240, KeyCode.W);
			Assert.IsType<BSFollow>(crew.GetComponent<Brain>().State);
			Assert.True((crew.transform.position - hero.position).magnitude < 6f);
		}
	}

	/// <summary>
	/// A hired crew member whom a caveman's slam catches is hurt, and his hit flash throws nothing:
	/// the hero goes to the caveman in the next room and, as it comes at him, keeps between it and
	/// the crew member, 4 from him, where the slam lands (ahead of the caveman).
	/// </summary>
	[Fact]
	public void ACavemansSlamHurtsAHiredCrewMember()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 185))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform hero = run.Main.PlayerObject.transform;
			CrewStats crew = run.Main.Island.GetComponentsInChildren<CrewStats>()
				.OrderBy(c => (c.transform.position - hero.position).magnitude).First();
			Assert.True(run.WalkTo(() => crew.transform.position, 1.5f));
			run.Press(KeyCode.E, 30);
			run.Press(KeyCode.Return, 60);
			Assert.True(crew.GetComponent<AITracker>().Hired);

			Brain caveman = Object.FindObjectsOfType<SpawnerZoneCritter>()
				.Where(s => s.GetComponentsInChildren<CritterStats>(true).Any(c => c.CritterVariantType == eCritterType.Caveman))
				.OrderBy(s => (s.transform.position - hero.position).magnitude).First().GetComponentInChildren<Brain>(true);
			int health = crew.Health;
			string log = GameRun.Output(() =>
			{
				run.WalkThroughRooms(caveman.transform.parent.position, 3f, () => caveman.State is BSSlamAttack);
				for (int i = 0; i < 600 && crew.Health == health; i++)
				{
					if (run.WalkTo(crew.transform.position + (caveman.transform.position - crew.transform.position).normalized * 4f, 0.5f, 1))
						run.Frames(1);
				}
				run.Frames(60);
			});
			Assert.True(crew.Health < health);
			Assert.DoesNotContain("Exception", log);
		}
	}

	[Fact]
	public void TheCrewMenuOpensWithItsKeyAndClosesWithBack()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			ScreenManageCrew screen = run.Main.Menus.ScreenManageCrew;
			Assert.False(screen.gameObject.activeSelf);
			run.Press(KeyCode.Alpha1, 60);
			Assert.Equal(StateManageCrew.Id, run.Top);
			Assert.True(screen.gameObject.activeSelf);
			// No crew yet: the first slot is open and empty.
			Assert.True(screen.Cards[0].EmptyIcon.IsVisible);
			Assert.False(screen.Cards[0].HasCrew);

			run.Press(KeyCode.Backspace, 60);
			Assert.Equal(StatePlay.Id, run.Top);
			Assert.False(screen.gameObject.activeSelf);
		}
	}
}
