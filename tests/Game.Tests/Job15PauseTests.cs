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
	/// On the first island the hero walks into a talk box's trigger (placed here as the tutorial's
	/// would stand; the scene holds none yet): its text shows, the accept closes it, and the hero
	/// walks on.
	/// </summary>
	[Fact]
	public void ATalkBoxOpensAsTheHeroWalksInAndClosesOnAcceptHandingBackControl()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform hero = run.Main.PlayerObject.transform;
			GameObject talk = new GameObject("TalkBoxTrigger");
			talk.transform.position = hero.position + new Vector3(1.5f, 0f, 2.6f);
			talk.AddComponent<BoxCollider>().isTrigger = true;
			talk.AddComponent<TriggerTalkBox>();

			Input.SetKey(KeyCode.W, true);
			Assert.True(run.RunUntil(() => run.Top == StateTalkBox.Id, 120));
			Input.SetKey(KeyCode.W, false);
			run.Frames(10);
			Assert.Equal("TUTORIAL_TIP_1", Object.FindObjectOfType<UIMessageBox>().Text.Text);

			run.Press(KeyCode.Return, 30);
			Assert.Equal(StatePlay.Id, run.Top);
			Vector3 at = hero.position;
			Input.SetKey(KeyCode.W, true);
			run.Frames(30);
			Input.SetKey(KeyCode.W, false);
			Assert.True((hero.position - at).magnitude > 0.5f);
		}
	}
}
