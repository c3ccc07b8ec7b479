using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job05PlayTests
{
	[Fact]
	public void TypedKeysMoveTheHeroOnTheIslandAndTheAttackAndRollKeysEnterTheirStates()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			Transform hero = run.Main.PlayerObject.transform;
			Assert.Equal(StateFreeControl.Id, actions.Current.IdForCompare);

			// Held W walks the hero over the floor: it moves in x/z and stays at the height it started.
			Vector3 start = hero.position;
			Input.SetKey(KeyCode.W, true);
			run.Frames(30);
			Vector3 moved = hero.position - start;
			Assert.True(new Vector2(moved.x, moved.z).magnitude > 0.5f);
			Assert.Equal(start.y, hero.position.y, 3);

			// Space while moving rolls once the roll is bought (a new hero has only the machete).
			run.Press(KeyCode.Space, 1);
			Assert.Equal(StateFreeControl.Id, actions.Current.IdForCompare);
			run.Main.PlayerScript.EnableUpgrade(eUpgrade.Player_Roll);
			run.Press(KeyCode.Space, 0);
			Assert.Equal("roll", actions.Current.IdForCompare);
			Input.SetKey(KeyCode.W, false);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 300));

			// The attack key slashes with the machete.
			run.Press(KeyCode.RightControl, 0);
			Assert.Equal("slash", actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 300));
		}
	}

	/// <summary>
	/// A bullet found for the first item slot is used with the d-pad's left: the hero draws the gun,
	/// the shot's clip fires a bullet of his partway in, then he is back in control and the slot is
	/// spent.
	/// </summary>
	[Fact]
	public void TheGunFromAnItemSlotFiresABullet()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			run.Main.PlayerScript.ItemSlotList[0].Fill(eItemType.Bullet);

			run.Press(KeyCode.LeftArrow, 0);
			Assert.Equal(StateShootGun.Id, actions.Current.IdForCompare);
			Assert.Empty(System.Linq.Enumerable.Where(Object.FindObjectsOfType<BulletScript>(), b => b.Owner == run.Main.PlayerObject));
			Assert.True(run.RunUntil(() => System.Linq.Enumerable.Any(Object.FindObjectsOfType<BulletScript>(), b => b.Owner == run.Main.PlayerObject), 60));
			Assert.Equal(StateShootGun.Id, actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 120));
			Assert.True(run.Main.PlayerScript.ItemSlotList[0].IsEmpty);
		}
	}
}
