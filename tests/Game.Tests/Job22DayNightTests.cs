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

	/// <summary>
	/// At night the hero holds the lantern; after a shot from the gun he stands in his idle with it.
	/// At daybreak he puts it away, and once the clip hands back to his idle he is in control again
	/// with no key pressed.
	/// </summary>
	[Fact]
	public void AtDaybreakTheHeroPutsTheLanternAwayAndIsBackInControlWithoutAKey()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			MainScript main = run.Main;
			StateMachine actions = main.PlayState.PlayerAction;
			main.Menus.HUD.DayNightUI.SlowNightSeconds = 2f;
			main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] { new CutSceneOps.ForceNight(true) });
			main.States.Push(main.Cutscene);
			Assert.True(run.RunUntil(() => main.DayNight.IsNight && run.Top == StatePlay.Id, 300));
			run.Frames(2);
			Assert.Equal(ePlayerEquipState.Lantern, main.PlayerScript.EquipState);

			main.PlayerScript.ItemSlotList[0].Fill(eItemType.Bullet);
			run.Press(KeyCode.LeftArrow, 0);
			Assert.Equal(StateShootGun.Id, actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 120));
			Assert.True(main.DayNight.IsNight);

			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StatePutAwayLantern.Id, 180));
			Assert.False(main.DayNight.IsNight);
			Assert.Equal(ePlayerEquipState.HandsFree, main.PlayerScript.EquipState);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 120));
		}
	}
}
