using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job22DayNightTests
{
	[Fact]
	public void OnTheIslandTheHudClockBringsNightThenDayAndTheLightsFollow()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			MainScript main = run.Main;
			DayNightUIScript clock = main.Menus.HUD.DayNightUI;
			Assert.Same(clock, main.DayNightUIElement);
			Assert.True(clock.gameObject.activeInHierarchy);
			Assert.True(main.DayNightEnabled);
			Assert.False(main.DayNight.IsNight);
			float day = main.Sun.intensity;
			Assert.True(day > 0f);
			// The rooms' lights are out by day.
			Light roomLight = main.DayNight.RoomLightList[0].GetComponent<Light>();
			Assert.False(roomLight.enabled);

			// The tutorial's keeper brings night forward this way; the night after it is a slow one.
			clock.SlowNightSeconds = 1f;
			main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] { new CutSceneOps.ForceNight(true) });
			main.States.Push(main.Cutscene);
			Assert.True(run.RunUntil(() => main.DayNight.IsNight, (int)(clock.ForceNightSeconds * 60) + 10));
			run.Frames(5);
			Assert.Equal(StatePlay.Id, run.Top);
			Assert.True(main.Sun.intensity < day);
			Assert.True(main.Moon.intensity > 0f);
			Assert.True(roomLight.enabled && roomLight.intensity > 0f);

			// The slow night lasts SlowNightSeconds, then day breaks and the sun comes back.
			Assert.True(run.RunUntil(() => !main.DayNight.IsNight, 70));
			run.Frames(120);
			Assert.True(main.Sun.intensity > day * 0.8f);
			Assert.True(main.Moon.intensity < 0.05f);
			Assert.True(roomLight.intensity < 0.5f);
		}
	}
}
