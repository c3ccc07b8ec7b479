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
}
