using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job02NewGameTests
{
	static string Action(GameRun run)
	{
		return run.Main.PlayState.PlayerAction.Current.IdForCompare;
	}

	/// <summary>Presses Return (dismissing message boxes) until the condition holds.</summary>
	static bool AcceptUntil(GameRun run, System.Func<bool> condition)
	{
		for (int i = 0; i < 20 && !condition(); i++)
		{
			run.Press(KeyCode.Return, 30);
		}
		return condition();
	}

	[Fact]
	public void ANewGamePlaysTheTutorialFromTheWakeUpToTheTutorialIslandChoice()
	{
		using (GameRun run = new GameRun(eStartUp.Full))
		{
			Assert.True(run.RunUntil(() => !run.Main.Menus.Splash.gameObject.activeSelf, 1200));
			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateCharacterSelect.Id, run.Top);
			// A pip for each character, in a row across the screen.
			dfControl select = run.Main.Menus.ScreenCharacterSelect.Control;
			float[] pips = select.GetComponentsInChildren<dfSprite>().Where(s => s.SpriteName == "pip_bright").Select(s => s.Position.x).ToArray();
			Assert.NotEmpty(pips);
			Assert.True(pips.Min() > 0f && pips.Max() < select.Width);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => run.Top == StateGenerate.Id, 600));
			Assert.Equal(eZone.Tutorial, run.Main.JourneyData.Zone);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 1200));

			// The wake-up, without the machete, ends in the hero's control.
			Assert.Equal(StateTutorialWakeUp.Id, Action(run));
			Assert.False(run.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Machete));
			Assert.True(AcceptUntil(run, () => Action(run) == StateFreeControl.Id));

			Assert.False(run.WalkTo(Object.FindObjectOfType<TriggerMachetePickUp>().transform, 0f, 600, () => Action(run) == StatePickUpMachete.Id));
			Assert.Equal(StatePickUpMachete.Id, Action(run));
			Assert.True(AcceptUntil(run, () => Action(run) == StateFreeControl.Id));
			Assert.True(run.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Machete));
			Assert.Null(Object.FindObjectOfType<TriggerMachetePickUp>());

			// Heading out wakes the critter beside the guide; slashed to death, its death scene sets
			// the guide walking.
			Assert.False(run.WalkTo(Object.FindObjectOfType<TriggerTutorialCreatureSpawn>().transform, 0f, 600, () => run.Top == StateMessageBox.Id));
			Assert.Equal(StateMessageBox.Id, run.Top);
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			Brain critter = Object.FindObjectOfType<TutorialCritterNearFoolSpawner>().GameObject.GetComponent<Brain>();
			Assert.True(critter.gameObject.activeInHierarchy);
			for (int i = 0; i < 1200 && run.Top != StateRunCutscene.Id; i++)
			{
				if (run.WalkTo(critter.transform, 3f, 1))
					run.Hold(1, run.KeysToward(critter.transform.position).Append(KeyCode.RightControl).ToArray());
			}
			Assert.True(critter.Stats.IsDead());
			Assert.Equal(StateRunCutscene.Id, run.Top);
			// The death scene holds the hero and the critters still, and lets them go at its end.
			Assert.True(run.RunUntil(() => run.Main.PlayerScript.Paused && run.Main.PauseCritter, 30));
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			Assert.False(run.Main.PlayerScript.Paused);

			// At the dock the guide can be talked to; the talk brings out the assistant.
			IPlayerTrigger guide = Object.FindObjectOfType<TriggerFool>();
			Assert.True(run.RunUntil(() => guide.IsActive, 600));
			Assert.False(run.Main.Island.Assistant.gameObject.activeSelf);
			Assert.True(run.WalkTo(guide.TriggerPosition, 1f));
			Assert.True(run.RunUntil(() => run.Main.TriggerSet.CalcNearest() != null, 120));
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateRunCutscene.Id, run.Top);
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			Assert.True(run.Main.Island.Assistant.gameObject.activeSelf);

			// The assistant is hired with the talk key; the hire's tips end on the map's key, the map
			// opens with its own tips, and once it is closed she follows the hero in line.
			CrewStats assistant = run.Main.Island.Assistant;
			Assert.True(run.WalkTo(assistant.transform, 1.5f));
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateCrewHire.Id, run.Top);
			run.Press(KeyCode.Return, 60);
			run.Press(KeyCode.Return, 30);
			run.Press(KeyCode.Tab, 30);
			Assert.Contains(run.Main.States.Stack, state => state is StateMap);
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			run.Hold(240, KeyCode.D);
			Assert.IsType<BSFollow>(assistant.GetComponent<Brain>().State);
			Assert.True((assistant.transform.position - run.Main.PlayerObject.transform.position).magnitude < 6f);

			// The key the guide turned up opens the door; the tablet behind it, carried to the map table
			// on the ship (past the dock room's talk box), lets the workbench sail on, and sailing from
			// the tutorial island shows its tip over the choice of the first Jungle island.
			Assert.False(run.WalkTo(Object.FindObjectOfType<KeyScript>().transform, 0f, 3000, () => run.Main.PlayerScript.HasKey));
			Assert.True(run.Main.PlayerScript.HasKey);
			StoneDoor door = Object.FindObjectOfType<StoneDoor>();
			Assert.True(run.WalkTo(door.transform.position + door.transform.forward * 2f, 0.5f));
			run.Press(KeyCode.E, 0);
			Assert.True(run.RunUntil(() => door.IsOpen && Action(run) == StateFreeControl.Id, 900));
			TabletScript tablet = Object.FindObjectOfType<TabletScript>();
			Assert.True(run.WalkTo(tablet.transform, 1.5f));
			run.Press(KeyCode.E, 0);
			Assert.True(run.RunUntil(() => tablet.transform.IsChildOf(run.Main.PlayerObject.transform), 120));
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			Transform table = run.Main.Island.Workbench.MapTable.transform;
			run.WalkTo(table, 2f, 3000, () => run.Top != StatePlay.Id);
			Assert.Equal(StateTalkBox.Id, run.Top);
			Assert.True(AcceptUntil(run, () => run.Top == StatePlay.Id));
			Assert.False(run.WalkTo(table, 2f, 3000, () => tablet.State == eTabletCarryState.Deposit));
			Assert.True(run.RunUntil(() => Action(run) == StateFreeControl.Id, 600));
			Assert.Equal(1, run.Main.PlayerScript.TabletAmount);
			Assert.True(run.WalkTo(run.Main.Island.Workbench.transform, 2f));
			run.Press(KeyCode.E, 5);
			Assert.Equal(StateMenuWB.Id, run.Top);
			run.ChooseLeaveIsland();
			Assert.True(run.RunUntil(() => run.Top == "s_tut_cis", 3000));
			Assert.Equal(eZone.Jungle, run.Main.JourneyData.Zone);
			Assert.True(AcceptUntil(run, () => run.Top == StateChooseIsland.Id));
		}
	}
}
