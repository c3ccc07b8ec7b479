/*
 * Opens the credits from the settings' last row and checks that the roll rises and fades in its
 * names. It then checks that going back removes the credit entries and returns their locator to
 * where it began.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job18CreditsTests
{
	[Fact]
	public void TheCreditsRollFromTheSettingsOfTheStartMenuAndBackLeavesThem()
	{
		using (GameRun run = Job11VaultTests.StartMenu())
		{
			for (int i = 0; i < 3; i++)
				run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 10);
			Assert.Equal(StateSettings.Id, run.Top);
			// The credits are the settings' last row.
			for (int i = 0; i < run.Main.Menus.ScreenSettings.SettingList.Length; i++)
				run.Press(KeyCode.DownArrow, 2);
			// SettingList.Length downs from row 0 land one row past the listed settings, on the
			// credits.
			ScreenCredits screen = run.Main.Menus.ScreenCredits;
			Vector3 start = screen.CreditLocator.transform.position;
			// No frames run after the accept, so the state and the first credit are checked before
			// the roll has moved.
			run.Press(KeyCode.Return, 0);

			Assert.Equal(StateCredits.Id, run.Top);
			Assert.IsType<StateCredits>(run.Main.States.Top);
			CreditScript[] credits = screen.GetComponentsInChildren<CreditScript>();
			Assert.NotEmpty(credits);
			Assert.Equal(Localisation.Get("TITLE_CREDITS"), credits[0].Title.Text);
			// They start at the screen's bottom edge and fade in as they rise.
			Assert.DoesNotContain("  Name: ", run.Screen());
			run.Frames(60);
			Assert.True(screen.CreditLocator.transform.position.y > start.y);
			Assert.Contains("  Name: " + Localisation.Get("TITLE_CREDITS"), run.Screen());

			run.Press(KeyCode.Backspace, 5);
			Assert.True(run.RunUntil(() => run.Top == StateSettings.Id, 300));
			Assert.Empty(screen.GetComponentsInChildren<CreditScript>());
			// This check is what the start position captured before the accept is kept for.
			Assert.Equal(start, screen.CreditLocator.transform.position);
		}
	}
}
