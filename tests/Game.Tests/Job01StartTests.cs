using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job01StartTests
{
	[Fact]
	public void TheSplashPlaysThenTheStartMenuTakesInput()
	{
		using (var run = new GameRun(eStartUp.Full))
		{
			run.Frames(1);
			Assert.Equal(StateStart.Id, run.Top);
			Assert.True(run.Main.Menus.Splash.gameObject.activeSelf);
			Assert.True(run.RunUntil(() => !run.Main.Menus.Splash.gameObject.activeSelf, 1200));
			// The focused option is in the focus colour, which the screen print marks with >.
			run.Frames(5);
			dfLabel[] options = run.Main.Menus.StartMenu.StartMenuLabels;
			string screen = run.Screen();
			Assert.Contains("> " + options[0].name + ": " + Localisation.Get("NEW_GAME"), screen);
			Assert.Contains("  " + options[1].name + ": ", screen);
			// Each menu's labels show with it only: the warp menu's not on the start menu, and back.
			string warp = run.Main.Menus.StartMenu.WarpMenuLabels[0].name + ": ";
			Assert.DoesNotContain(warp, screen);
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 60);
			Assert.Contains(warp, run.Screen());
			Assert.DoesNotContain(options[0].name + ": ", run.Screen());
			run.Press(KeyCode.Backspace, 90);
			Assert.DoesNotContain(warp, run.Screen());
			run.Press(KeyCode.UpArrow, 2);
			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateCharacterSelect.Id, run.Top);
		}
	}
}
