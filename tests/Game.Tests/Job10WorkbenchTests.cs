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

	[Fact]
	public void AtTheWorkbenchXPBuysAPlayerUpgradeAndCoinsAShipUpgrade()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id));
			MainScript main = run.Main;
			PlayerScript player = main.PlayerScript;
			Assert.False(player.HasUpgrade(eUpgrade.Player_Roll) || player.HasUpgrade(eUpgrade.Ship_Regen));
			player.Stats.XP = 70;
			player.Coins = 300;
			main.Menus.ScreenUpgrade.PlayerUpgrades = new[] { Sale(eUpgrade.Player_Roll, 50) };
			main.Menus.ScreenUpgrade.ShipUpgrades = new[] { Sale(eUpgrade.Ship_Regen, 120) };

			// The hero lands by the island's workbench, its tip beside him, and uses it with the
			// interact key; its screens are hidden until then.
			Assert.Contains("LabelA: " + Localisation.Get("WORKBENCH_TRIGGER"), run.Screen());
			Assert.False(main.Menus.ScreenWorkbench.gameObject.activeSelf || main.Menus.ScreenUpgrade.gameObject.activeSelf);
			run.Press(KeyCode.E, 5);
			Assert.Equal(StateMenuWB.Id, run.Top);

			// The upgrade list shows without the workbench's options.
			string option = ": " + Localisation.Get("UPGRADE_SHIP") + System.Environment.NewLine;
			Assert.Contains(option, run.Screen());
			run.Press(KeyCode.Return, 60);
			Assert.Equal("menu_upgr", run.Top);
			Assert.DoesNotContain(option, run.Screen());
			run.Press(KeyCode.Return);
			Assert.True(player.HasUpgrade(eUpgrade.Player_Roll));
			Assert.Equal(20, player.Stats.XP);
			Assert.Equal(300, player.Coins);

			// Back (Escape would pause the game).
			run.Press(KeyCode.Backspace);
			Assert.True(run.RunUntil(() => run.Top == StateMenuWB.Id));
			run.Press(KeyCode.DownArrow, 2);
			run.Press(KeyCode.Return, 60);
			Assert.Equal("menu_upgr", run.Top);
			run.Press(KeyCode.Return);
			Assert.True(player.HasUpgrade(eUpgrade.Ship_Regen));
			Assert.Equal(180, player.Coins);
			Assert.Equal(20, player.Stats.XP);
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
