/*
 * Drives the settings menus from the start menu with key presses and checks the effects: the audio
 * and vibration values and their saving, the anti-aliasing and resolution lists on the graphics
 * screen, and the keyboard and gamepad pictures on the controls screen. Each test starts from
 * Settings(), which leaves the run on the settings state. Each test ends back in the settings or
 * start menu by Backspace.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job17SettingsTests
{
	static GameRun Settings()
	{
		GameRun run = Job11VaultTests.StartMenu();
		// Three downs from the first start-menu entry reach the fourth entry, which the assert
		// below requires to open the settings state.
		for (int i = 0; i < 3; i++)
			run.Press(KeyCode.DownArrow, 2);
		run.Press(KeyCode.Return, 10);
		Assert.Equal(StateSettings.Id, run.Top);
		return run;
	}

	[Fact]
	public void TheSettingsChangeTheVolumesAndVibrationAndKeepThemOnLeaving()
	{
		using (GameRun run = Settings())
		{
			UISetting[] rows = run.Main.Menus.ScreenSettings.SettingList;
			// Each row is titled with text the table holds, not its raw key.
			foreach (UISetting row in rows)
				Assert.NotEqual(row.NameKey, row.Title.Text);
			// Music is the first row: right raises it a step.
			float music = run.Main.UserSettings.MusicVolume;
			Assert.Equal(music, rows[0].Slider.Value);
			run.Press(KeyCode.RightArrow, 2);
			// Compared to four places, since the stored volume is a float sum of the old value and
			// the step.
			Assert.Equal(music + rows[0].Slider.StepSize, run.Main.UserSettings.MusicVolume, 4);
			// Vibration is the third: accept switches it off.
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.DownArrow, 2);
			// Two downs from row 0 land on row 2, the vibration row that the next accept toggles.
			Assert.True(rows[2].Focus.gameObject.activeSelf);
			Assert.False(rows[0].Focus.gameObject.activeSelf);
			run.Press(KeyCode.Return, 2);
			Assert.False(run.Main.UserSettings.VibrateEnable);

			run.Press(KeyCode.Backspace, 60);
			Assert.Equal(StateStart.Id, run.Top);

			// A fresh instance loaded from storage shows that leaving the menu wrote the values
			// out and did not only hold them in memory.
			UserSettings saved = new UserSettings();
			saved.Load();
			Assert.Equal(run.Main.UserSettings.MusicVolume, saved.MusicVolume, 4);
			Assert.False(saved.VibrateEnable);
		}
	}

	[Fact]
	public void TheGraphicsSettingsPickAntiAliasingFromTheirListAndGoBack()
	{
		using (GameRun run = Settings())
		{
			// Graphics is the fifth row; anti-aliasing is its fourth.
			for (int i = 0; i < 4; i++)
				run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 5);
			Assert.Equal(StateSettingsGraphics.Id, run.Top);
			foreach (UISetting row in run.Main.Menus.ScreenSettingsGraphics.SettingList)
				Assert.NotEqual(row.NameKey, row.Title.Text);
			for (int i = 0; i < 3; i++)
				run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 5);
			ScreenSettingsGraphics screen = run.Main.Menus.ScreenSettingsGraphics;
			UISettingText[] entries = screen.OptionsScroller.GetComponentsInChildren<UISettingText>();
			// Five options, one for each label key in the check at the end, indexed by the
			// anti-aliasing value.
			Assert.Equal(5, entries.Length);
			Assert.Equal(Localisation.Get("QUALITY_HIGH"), entries[3].Text.Text);
			int aa = ResolutionResolver.AAValue;
			// Picks an option next to the current one. AAValue 2 gives pick 3 and a down press;
			// AAValue 4, the last, gives pick 3 and an up press.
			int pick = aa == 4 ? 3 : aa + 1;
			run.Press(pick > aa ? KeyCode.DownArrow : KeyCode.UpArrow, 2);
			run.Press(KeyCode.Return, 5);
			Assert.Equal(pick, ResolutionResolver.AAValue);
			Assert.Equal(Localisation.Get(new[] { "OFF_LOWER", "QUALITY_LOW", "QUALITY_MEDIUM", "QUALITY_HIGH", "QUALITY_VERY_HIGH" }[pick]), screen.SettingList[3].DropDownValue.Text);

			run.Press(KeyCode.Backspace, 5);
			Assert.Equal(StateSettings.Id, run.Top);
			Assert.False(screen.gameObject.activeSelf);
			Assert.True(run.Main.Menus.ScreenSettings.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AResolutionPickedInTheGraphicsSettingsIsInForceWhenTheGameStartsAgain()
	{
		using (GameRun run = Settings())
		{
			try
			{
				// Graphics is the fifth row; resolution is its second. Up picks the next smaller one.
				for (int i = 0; i < 4; i++)
					run.Press(KeyCode.DownArrow, 2);
				run.Press(KeyCode.Return, 5);
				run.Press(KeyCode.DownArrow, 2);
				run.Press(KeyCode.Return, 5);
				ESResolution before = ResolutionResolver.CurrentResolution;
				run.Press(KeyCode.UpArrow, 2);
				run.Press(KeyCode.Return, 5);
				ESResolution picked = ResolutionResolver.CurrentResolution;
				// The up press must have changed the applied resolution, or the restart check
				// below would prove nothing.
				Assert.True(picked != before);
				run.Press(KeyCode.Backspace, 5);
				Assert.Equal(StateSettings.Id, run.Top);

				// The next run starts at the desktop's resolution and applies the saved one.
				Screen.SetResolution(1920, 1080, true);
				// The screen was reset just before, so the sizes checked next match picked because
				// the new start applied the saved choice.
				run.StartAgain(eStartUp.Full);
				Assert.Equal(picked.Width, Screen.width);
				Assert.Equal(picked.Height, Screen.height);
			}
			finally
			{
				// Restores the screen size so later tests in the Engine collection do not start at
				// the picked resolution.
				Screen.SetResolution(1920, 1080, true);
			}
		}
	}

	[Fact]
	public void TheControlsShowTheKeyboardThenTheGamepadOnTheKeyMapsOrderKey()
	{
		using (GameRun run = Settings())
		{
			// Three downs in the settings reach the fourth row, the controls screen.
			for (int i = 0; i < 3; i++)
				run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 5);
			Assert.Equal(StateSettingsControls.Id, run.Top);
			ScreenControls screen = run.Main.Menus.ScreenControls;
			Assert.True(screen.ControlsKeyboard.gameObject.activeSelf);
			Assert.False(screen.ControlsXboxOne.gameObject.activeSelf);
			// The keyboard's picture names the controls by their keys.
			string interact = "  E: " + Localisation.Get("CONTROL_INTERACT");
			Assert.Contains(interact, run.Screen());

			// The shipped key map binds "order_crew" (the triangle button) to Q.
			run.Press(KeyCode.Q, 2);
			// The key bound to the order action swaps the keyboard picture for the gamepad one,
			// whose text lacks the key names.
			Assert.False(screen.ControlsKeyboard.gameObject.activeSelf);
			Assert.True(screen.ControlsXboxOne.gameObject.activeSelf);
			Assert.DoesNotContain(interact, run.Screen());

			run.Press(KeyCode.Backspace, 60);
			Assert.Equal(StateSettings.Id, run.Top);
			Assert.False(screen.gameObject.activeSelf);
		}
	}
}
