/*
 * Drives the game from a full start-up past the splash to the start menu, then checks the vault
 * and treasure-found screens. StartMenu hands back a live run that each test owns and disposes
 * with using. The vault test seeds found treasures before walking the menu to the vault; the
 * reveal test pushes its state straight onto the state stack.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job11VaultTests
{
	/// <summary>The start menu after the splash, with the highlight on the first option.</summary>
	internal static GameRun StartMenu()
	{
		GameRun run = new GameRun(eStartUp.Full);
		run.Frames(1);
		Assert.True(run.RunUntil(() => !run.Main.Menus.Splash.gameObject.activeSelf, 1200));
		run.Frames(5);
		Assert.Equal(StateStart.Id, run.Top);
		// The caller owns the returned run and must dispose it.
		return run;
	}

	[Fact]
	public void TheVaultOpensFromTheStartMenuShowingTheTreasuresFoundAndGoesBack()
	{
		using (GameRun run = StartMenu())
		{
			// Treasure 4 (the cart) is the second of the second set (skull, cart, shovel).
			bool[] found = new bool[18];
			found[4] = true;
			run.Main.TreasureTracker.ApplyFoundTreasureData(found);
			Assert.False(run.Main.Menus.ScreenVault.gameObject.activeSelf);
			// Two presses move the highlight from the first option to the third, which opens the
			// vault.
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 10);

			Assert.Equal(StateMenuVault.Id, run.Top);
			ScreenVault vault = run.Main.Menus.ScreenVault;
			Assert.True(vault.gameObject.activeSelf);
			Assert.Equal("01", vault.DiscoveredValue.Text);
			Assert.Equal(Localisation.Get("TREASURE_SET_01"), vault.CollectionList[1].Label.Text);
			// With sets of three, treasure 4 falls in set 4 / 3 = 1 at slot 4 % 3 = 1, so only
			// that foreground shows.
			Assert.True(vault.CollectionList[1].Foregrounds[1].gameObject.activeSelf);
			Assert.False(vault.CollectionList[1].Foregrounds[0].gameObject.activeSelf);
			Assert.False(vault.CollectionList[0].Foregrounds[1].gameObject.activeSelf);
			Assert.Equal("cart", vault.CollectionList[1].Foregrounds[1].SpriteName);

			run.Press(KeyCode.Backspace, 10);
			Assert.Equal(StateStart.Id, run.Top);
			Assert.False(vault.gameObject.activeSelf);
			Assert.True(run.Main.Menus.StartMenu.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AFoundTreasureIsRevealedInItsSetThenTheScreenCloses()
	{
		using (GameRun run = StartMenu())
		{
			Assert.False(run.Main.Menus.ScreenTreasureFound.gameObject.activeSelf);
			StateTreasureFound state = new StateTreasureFound(run.Main, run.Main.Menus.ScreenTreasureFound);
			state.TreasureToReveal = 16;
			run.Main.States.Push(state);
			ScreenTreasureFound screen = run.Main.Menus.ScreenTreasureFound;
			// Treasure 16 maps to set 16 / 3 = 5, slot 16 % 3 = 1, which is why Foregrounds[1] is
			// awaited below.
			Assert.True(screen.TreasureMesh.Treasures[16].activeSelf);
			Assert.False(screen.TreasureMesh.Treasures[15].activeSelf);
			// Its banner, titled, fades in with the set.
			string title = "TitleText: " + Localisation.Get("TITLE_TREASURE_FOUND");
			Assert.DoesNotContain(title, run.Screen());
			// The boat is the second of the last set (anchor, boat, shark).
			Assert.True(run.RunUntil(() => screen.Collection.Foregrounds[1].Opacity == 1f, 600));
			Assert.Equal("boat", screen.Collection.Foregrounds[1].SpriteName);
			Assert.Contains(title, run.Screen());

			run.Press(KeyCode.Return, 5);
			Assert.True(run.RunUntil(() => run.Top == StateStart.Id, 300));
			// After the 18 flags in the vault test, 17 left means the reveal counted as a find.
			Assert.Equal(17, run.Main.TreasureTracker.TotalTreasureLeft());
			Assert.False(screen.gameObject.activeSelf);
		}
	}
}
