using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job14CutsceneTests
{
	[Fact]
	public void TheSplashSequenceRunsThroughTheCutsceneStateAndPopsWhenDone()
	{
		using (var run = new GameRun(eStartUp.Full))
		{
			// The start plays the splash once a process; here it has been played.
			MainScript.HasPlayedSplash = true;
			run.Frames(1);
			UISplashScreens splash = run.Main.Menus.Splash;
			Assert.Equal(StateStart.Id, run.Top);

			// The splash's own cutscene, handed to MainScript's cutscene state.
			StateSplash splashState = new StateSplash(splash);
			run.Main.Cutscene.Cutscene = (CutSceneOps.CutScene)typeof(StateSplash)
				.GetField("m_cutscene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(splashState);
			run.Main.States.Push(run.Main.Cutscene);
			Assert.Equal(StateRunCutscene.Id, run.Top);

			// Halfway through the first blocking fade the logo shows through the white.
			run.Frames(60);
			Assert.Equal(StateRunCutscene.Id, run.Top);
			Assert.True(splash.Fade.color.a > 0.05f && splash.Fade.color.a < 0.95f);
			Assert.True(splash.Welvitix.activeSelf);

			// At the end: logos hidden, the white gone, the wheel in, and the state popped.
			Assert.True(run.RunUntil(() => run.Top != StateRunCutscene.Id, 400));
			Assert.Equal(StateStart.Id, run.Top);
			Assert.False(splash.Welvitix.activeSelf);
			Assert.Equal(0f, splash.Fade.color.a, 3);
			Assert.Equal(1f, splash.Wheel.color.a, 3);
		}
	}
}
