using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job08LootTests
{
	/// <summary>
	/// On the first island the hero walks up to a crate and breaks it with a slash (the attack key),
	/// and the coins it scatters fly into his purse and onto the HUD's counter; then he walks
	/// to the room's tablet, picks it up with the interact key (the pick-up and carry clips' events
	/// reaching PlayerAnimEvents, as the animator would send them) and carries it to the map table,
	/// which takes it and reveals a cross.
	/// </summary>
	[Fact]
	public void ACrateBrokenOnTheIslandGivesCoinsAndATabletCarriedToTheMapTableRevealsACross()
	{
		// Seeded so that no woken critter stands between the hero and the crate, or hits him as he carries the tablet.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 4))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			PlayerScript player = run.Main.PlayerScript;
			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();

			ContainerScript crate = Object.FindObjectsOfType<ContainerScript>()
				.OrderBy(c => (c.transform.position - hero.transform.position).magnitude).First();
			Assert.True(run.WalkTo(crate.transform.position, 2f));
			Assert.Equal(0, player.Coins);
			run.Press(KeyCode.RightControl, 120);
			Assert.True(crate == null);
			Assert.InRange(player.Coins, 3, 5);
			Assert.Equal(player.Coins.ToString("0000"), run.Main.Menus.HUD.GetComponent<UICurrencyHud>().CoinLabel.Text);

			TabletScript tablet = Object.FindObjectsOfType<TabletScript>().First();
			MapTableScript table = run.Main.Island.Workbench.MapTable;
			// The tablet lies rooms away, past their critters: the hero is put beside it.
			hero.transform.position = tablet.transform.position + new Vector3(1.5f, 0f, 0f);
			run.Frames(1);
			run.Press(KeyCode.E, 30);
			Assert.Equal(StateTabletCarry.Id, run.Main.PlayState.PlayerAction.Current.IdForCompare);
			Assert.True(run.RunUntil(() => tablet.transform.IsChildOf(run.Main.PlayerObject.transform), 120));
			Assert.True(player.IsCarryingTablet);

			hero.transform.position = table.transform.position + new Vector3(2f, 0f, 0f);
			run.Frames(2);
			Assert.Equal(eTabletCarryState.Deposit, tablet.State);
			Assert.Equal(1, player.TabletAmount);
			Assert.True(run.RunUntil(() => tablet == null, 600));
			Assert.True(run.RunUntil(() => table.CrossList.Count(c => c.activeSelf) == 1, 300));
			Assert.Equal(StateFreeControl.Id, run.Main.PlayState.PlayerAction.Current.IdForCompare);
		}
	}

	/// <summary>
	/// With the ship's item-finding upgrade bought (and its chance made sure), arriving on an island
	/// puts a found item by the workbench, beside where the hero lands, and he walks up and picks it up into his first slot.
	/// </summary>
	[Fact]
	public void AnItemFoundOnArrivalIsPickedUpIntoTheFirstSlot()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			run.Frames(1);
			PlayerScript player = run.Main.PlayerScript;
			player.Upgrades[(int)eUpgrade.Ship_Item_Chance] = true;
			player.UpgradeData.FoundItemChance = 1f;
			Assert.True(player.ItemSlotList[0].IsEmpty);
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			run.WalkTo(run.Main.Island.Workbench.transform, 0f, 120, () => player.ItemSlotList[0].CanUse);
			Assert.True(player.ItemSlotList[0].CanUse);
		}
	}
}
