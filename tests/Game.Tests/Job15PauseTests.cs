using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job15PauseTests
{
	[Fact]
	public void AMessageBoxShowsItsLocalisedPagesAndClosesOnTheLastAccept()
	{
		using (GameRun run = Job11VaultTests.StartMenu())
		{
			// As TriggerMessageBox does: set the message, then push the box.
			run.Main.MessageBox.Message = new[] { "BACK", "OK" };
			run.Main.States.Push(run.Main.MessageBox);
			run.Frames(2);
			Assert.Equal(StateMessageBox.Id, run.Top);
			UIMessageBox box = Object.FindObjectOfType<UIMessageBox>();
			Assert.NotNull(box);
			Assert.Equal(Localisation.Get("BACK"), box.Text.Text);
			Assert.Equal(Localisation.Get("NEXT"), box.NextLabel.Text);
			Assert.True(run.Main.PreventPause);

			run.Press(KeyCode.Return, 2);
			Assert.Equal(Localisation.Get("OK"), box.Text.Text);
			Assert.Equal(Localisation.Get("OK"), box.NextLabel.Text);

			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateStart.Id, run.Top);
			Assert.True(box == null);
			Assert.False(run.Main.PreventPause);
		}
	}

	/// <summary>
	/// In the tutorial, the hero heading out of the room he wakes in walks into the bush tip (he has
	/// no machete yet) and then the door tip (the door to the dock room is locked and he has no key),
	/// each a message box once, which the accept closes, handing back control. (The dock room's talk
	/// box, past the door, is met in Job02's tutorial once the key has opened it.)
	/// </summary>
	[Fact]
	public void TheTutorialsTipVolumesOpenTheirMessageBoxes()
	{
		using (GameRun run = new GameRun(eStartUp.Full))
		{
			Assert.True(run.RunUntil(() => !run.Main.Menus.Splash.gameObject.activeSelf, 1200));
			run.Press(KeyCode.Return, 30);
			run.Press(KeyCode.Return, 0);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 1800));
			for (int i = 0; i < 20 && run.Main.PlayState.PlayerAction.Current.IdForCompare != StateFreeControl.Id; i++)
				run.Press(KeyCode.Return, 30);
			Assert.NotNull(Object.FindObjectOfType<StoneDoor>());

			foreach (string tip in new[] { "BushTip", "DoorTip" })
			{
				TriggerMessageBox volume = System.Array.Find(Object.FindObjectsOfType<TriggerMessageBox>(), t => t.name == tip);
				run.WalkTo(volume.transform.position, 0.5f, 3000, () => run.Top == StateMessageBox.Id);
				run.Frames(2);
				Assert.Equal(StateMessageBox.Id, run.Top);
				Assert.Equal(Localisation.Get("TUTORIAL_TIP_1"), Object.FindObjectOfType<UIMessageBox>().Text.Text);
				run.Press(KeyCode.Return, 30);
				Assert.Equal(StatePlay.Id, run.Top);
				Assert.True(volume == null);
			}

			// The pause hides the HUD until it is left.
			Assert.Contains(" CoinLabel: ", run.Screen());
			run.Press(KeyCode.Escape, 5);
			Assert.Equal(StatePause.Id, run.Top);
			Assert.DoesNotContain(" CoinLabel: ", run.Screen());
			run.Press(KeyCode.Escape, 5);
			Assert.Contains(" CoinLabel: ", run.Screen());
		}
	}
}
