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
			run.Press(KeyCode.Return, 30);
			Assert.Equal(StateCharacterSelect.Id, run.Top);
		}
	}
}
