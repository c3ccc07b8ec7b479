using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job10WorkbenchTests
{
	static UpgradeData Sale(eUpgrade upgrade, int cost, eUpgradeRequireType type = eUpgradeRequireType.All, params eUpgrade[] needs)
	{
		return new UpgradeData { Upgrade = upgrade, Cost = cost, RequirementType = type, Requirements = needs };
	}

	static UIUpgradeItem[] Items(MainScript main)
	{
		return main.Menus.ScreenUpgrade.IconContainer.GetComponentsInChildren<UIUpgradeItem>();
	}

	static bool Locked(UIUpgradeItem item) { return item.LockIcon.IsVisible; }

	/// <summary>
	/// Walks as walk does, given when to stop; a live critter that comes near on the way is fought
	/// (the hero goes at it and slashes) until it dies, then the walk goes on. False if the hero dies
	/// or the walk ends short of its point.
	/// </summary>
	static bool WalkFighting(GameRun run, System.Func<System.Func<bool>, bool> walk)
	{
		PlayerScript player = run.Main.PlayerScript;
		Transform hero = run.Main.PlayerObject.transform;
		System.Func<Brain> near = () => Object.FindObjectsOfType<Brain>().FirstOrDefault(b => b.Stats is CritterStats && b.gameObject.activeInHierarchy
			&& b.Stats.Health > 0 && (b.transform.position - hero.position).magnitude < 6f);
		for (int n = 0; n < 10 && player.Stats.Health > 0; n++)
		{
			if (walk(() => player.Stats.Health <= 0 || near() != null))
				return true;
			Brain critter = near();
			if (critter == null)
				return false;
			for (int i = 0; i < 40 && critter.Stats.Health > 0 && player.Stats.Health > 0; i++)
			{
				run.WalkTo(critter.transform, 2f, 90);
				run.Hold(2, run.KeysToward(critter.transform.position).Append(KeyCode.RightControl).ToArray());
				run.Frames(30);
			}
		}
		return false;
	}

	/// <summary>
	/// On the first island the hero walks through the rooms to the nearest crate, kills the critter
	/// that comes at him on the way (its XP) and breaks the crate (its coins), walks back to the
	/// workbench and uses it (the interact key): the XP buys the roll, whose row then shows no cost
	/// when it is focused again, and the roll key rolls; the coins buy a ship upgrade.
	/// </summary>
	[Fact]
	public void CoinsAndXPEarnedOnTheIslandBuyUpgradesAtTheWorkbench()
	{
		// Seeded so that a ratman meets the hero on his way to the crate and dies before he does.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 32))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			MainScript main = run.Main;
			PlayerScript player = main.PlayerScript;
			Transform hero = main.PlayerObject.transform;
			Assert.Equal(1, player.Stats.XP);

			ContainerScript crate = Object.FindObjectsOfType<ContainerScript>().OrderBy(c => (c.transform.position - hero.position).magnitude).First();
			Assert.True(WalkFighting(run, stop => run.WalkThroughRooms(crate.transform.position, 2f, stop)));
			run.Press(KeyCode.RightControl, 120);
			int coins = player.Coins;
			Assert.InRange(coins, 3, 5);
			Assert.Equal(2, player.Stats.XP);

			// Back by the workbench, its tip beside him, he uses it with the interact key.
			Assert.True(WalkFighting(run, stop => run.WalkThroughRooms(main.Island.Workbench.transform.position, 2f, stop)));
			Assert.Contains("LabelA: " + Localisation.Get("WORKBENCH_TRIGGER"), run.Screen());
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateMenuWB.Id, run.Top);
			// The upgrade list shows without the workbench's options.
			string option = ": " + Localisation.Get("UPGRADE_SHIP") + System.Environment.NewLine;
			Assert.Contains(option, run.Screen());
			run.Press(KeyCode.Return, 60);
			Assert.Equal("menu_upgr", run.Top);
			Assert.DoesNotContain(option, run.Screen());
			// The roll is third in the player's list.
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.DownArrow, 2);
			Assert.Contains("CostAmountLabel: 002/002", run.Screen());
			run.Press(KeyCode.Return, 30);
			Assert.True(player.HasUpgrade(eUpgrade.Player_Roll));
			Assert.Equal(0, player.Stats.XP);
			// Back on its row, the bought roll shows no cost.
			run.Press(KeyCode.UpArrow, 2);
			run.Press(KeyCode.DownArrow, 2);
			Assert.DoesNotContain("CostAmountLabel", run.Screen());

			run.Press(KeyCode.Backspace);
			Assert.True(run.RunUntil(() => run.Top == StateMenuWB.Id));
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 60);
			run.Press(KeyCode.Return);
			Assert.True(player.HasUpgrade(eUpgrade.Ship_Tablet_Unique_Numbers));
			Assert.Equal(coins - 2, player.Coins);

			run.Press(KeyCode.Backspace);
			Assert.True(run.RunUntil(() => run.Top == StateMenuWB.Id));
			run.Press(KeyCode.Backspace);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id));
			Input.SetKey(KeyCode.S, true);
			run.Frames(10);
			run.Press(KeyCode.Space, 0);
			Input.SetKey(KeyCode.S, false);
			Assert.Equal("roll", main.PlayState.PlayerAction.Current.IdForCompare);
		}
	}

	[Fact]
	public void AnUpgradeOnSaleStaysAMysteryUntilItsRequirementsAreOwned()
	{
		using (var run = new GameRun(eStartUp.Full))
		{
			run.Frames(1);
			MainScript main = run.Main;
			PlayerScript player = main.PlayerScript;
			player.Upgrades[(int)eUpgrade.Player_HP_Up_I] = true;
			player.Stats.XP = 100;
			main.Menus.ScreenUpgrade.PlayerUpgrades = new[]
			{
				Sale(eUpgrade.Player_Roll, 10),
				Sale(eUpgrade.Player_HP_Up_III, 10, eUpgradeRequireType.All, eUpgrade.Player_HP_Up_I, eUpgrade.Player_HP_Up_II),
				Sale(eUpgrade.Player_Spin, 10, eUpgradeRequireType.Any, eUpgrade.Player_Dash, eUpgrade.Player_HP_Up_I),
				Sale(eUpgrade.Player_Sprint, 10, eUpgradeRequireType.Any, eUpgrade.Player_Dash, eUpgrade.Player_Roll),
				Sale(eUpgrade.Player_Stamina_Up_I, 101),
			};

			main.States.Push(new StateMenuUpgrades(eUpgradeType.Player, main, main.Menus.ScreenWorkbench, null));
			run.Frames(1);
			UIUpgradeItem[] items = Items(main);
			Assert.Equal(5, items.Length);
			Assert.True(items[0].CanUse);
			// All: one of the two owned is not enough.
			Assert.True(Locked(items[1]));
			// Any: one owned is enough; none owned is not.
			Assert.True(items[2].CanUse);
			Assert.True(Locked(items[3]));
			// Open but dearer than the XP held.
			Assert.False(items[4].CanUse);
			Assert.False(Locked(items[4]));

			player.Upgrades[(int)eUpgrade.Player_HP_Up_II] = true;
			player.Upgrades[(int)eUpgrade.Player_Roll] = true;
			main.Menus.ScreenUpgrade.RebuildPanel();
			run.Frames(1);
			items = Items(main);
			Assert.True(items[0].UnlockedIcon.IsVisible);
			Assert.True(items[1].CanUse);
			Assert.True(items[3].CanUse);
		}
	}
}
