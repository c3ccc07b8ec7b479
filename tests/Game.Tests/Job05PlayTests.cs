using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job05PlayTests
{
	[Fact]
	public void TypedKeysMoveTheHeroOnTheIslandAndTheAttackAndRollKeysEnterTheirStates()
	{
		// Seed 13: an island whose room by the ship has its critter away from the hero's walks.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 13))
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

			// From the middle of the room by the ship, a walk out through one of its walls stops at
			// the wall (its local right points out of the room).
			Transform room = run.Main.Island.AxialToRoom[run.Main.MapGenerator.EmbarkPoint.LandAxial].transform;
			Assert.True(run.WalkTo(room.position, 2f));
			Transform wall = room.GetComponentsInChildren<BoxCollider>().First(b => b.name.StartsWith("Wall")).transform;
			Assert.False(run.WalkTo(wall.position + wall.right * 3f, 0.5f, 1500));
			Assert.InRange(Vector3.Dot(hero.position - wall.position, wall.right), -1.7f, -1.4f);
		}
	}

	/// <summary>
	/// A bullet found for the first item slot is used with the d-pad's left: the hero, walked up to a
	/// wall of the room by the ship, draws the gun, the shot's clip fires a bullet of his partway in,
	/// and the wall stops the bullet far short of its range; then he is back in control and the slot
	/// is spent.
	/// </summary>
	[Fact]
	public void TheGunFromAnItemSlotFiresABullet()
	{
		// Seed 13: an island whose room by the ship has its critter away from the hero's walks.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 13))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 600));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			Transform room = run.Main.Island.AxialToRoom[run.Main.MapGenerator.EmbarkPoint.LandAxial].transform;
			Transform wall = room.GetComponentsInChildren<BoxCollider>().First(b => b.name.StartsWith("Wall")).transform;
			Assert.True(run.WalkTo(room.position, 2f));
			Assert.True(run.WalkTo(wall.position - wall.right * 4f, 0.5f));
			run.Main.PlayerScript.ItemSlotList[0].Fill(eItemType.Bullet);

			run.Press(KeyCode.LeftArrow, 0);
			Assert.Equal(StateShootGun.Id, actions.Current.IdForCompare);
			// The item's notice slides in.
			string notice = "Notice: " + Localisation.Get("ITEM_BULLET");
			Assert.Contains(notice, run.Screen());
			Assert.DoesNotContain(Object.FindObjectsOfType<BulletScript>(), b => b.Owner == run.Main.PlayerObject);
			Assert.True(run.RunUntil(() => System.Linq.Enumerable.Any(Object.FindObjectsOfType<BulletScript>(), b => b.Owner == run.Main.PlayerObject), 60));
			Assert.Equal(StateShootGun.Id, actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => !System.Linq.Enumerable.Any(Object.FindObjectsOfType<BulletScript>(), b => b.Owner == run.Main.PlayerObject), 60));
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 120));
			Assert.True(run.Main.PlayerScript.ItemSlotList[0].IsEmpty);
			// Its notice has slid out after its time.
			run.Frames(300);
			Assert.DoesNotContain(notice, run.Screen());
		}
	}

	/// <summary>
	/// On the first island the hero walks into the room's key (the CharacterController's move
	/// raising its trigger) and picks it up; the locked door stops him, until at the door the
	/// interact key plays the open-door scene (walk up, turn, the key in the lock), the door opens
	/// and he walks through.
	/// </summary>
	[Fact]
	public void AKeyPickedUpInARoomOpensTheDoorItGuards()
	{
		// Seed 144: an island whose walks to the key and on to the door cross no ledge and no critter's reach.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 144))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			KeyScript key = Object.FindObjectOfType<KeyScript>();
			StoneDoor door = Object.FindObjectOfType<StoneDoor>();
			Assert.Contains(key, run.Main.Island.MapCache.TempKeyList);

			Assert.False(run.WalkTo(key.transform, 0f, 3000, () => run.Main.PlayerScript.HasKey));
			Assert.True(run.Main.PlayerScript.HasKey);
			Assert.True(key == null);

			Assert.True(run.WalkTo(door.transform.position + door.transform.forward * 2f, 0.5f));
			Vector3 beyond = door.transform.position - door.transform.forward * 3f;
			Assert.False(run.WalkTo(beyond, 0.5f, 120));
			Assert.True(Vector3.Dot(run.Main.PlayerObject.transform.position - door.transform.position, door.transform.forward) > 1f);
			run.Press(KeyCode.E, 0);
			Assert.Equal(StateOpenDoor.Id, actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => door.IsOpen, 600));
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 300));
			Assert.True(run.WalkTo(beyond, 0.5f));
		}
	}

	/// <summary>
	/// At a healing tree in a room the interact key has the hero shake it (StateUseTree's scene):
	/// it drops its fruit, which heals the hurt hero standing by it, is spent, and control comes back.
	/// </summary>
	[Fact]
	public void AHealingTreeIsShakenWithTheInteractKeyAndDropsItsFruit()
	{
		// Seed 13: an island whose nearest healing tree is reached on a walk that no critter meets.
		using (var run = new GameRun(eStartUp.SkipToFirstIsland, 13))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();
			HealingTree tree = Object.FindObjectsOfType<HealingTree>()
				.OrderBy(t => (t.transform.position - hero.transform.position).magnitude).First();
			Assert.Contains(tree, run.Main.Island.MapCache.TempTreeList);

			CrewStats stats = run.Main.PlayerScript.Stats;
			stats.Health = stats.Health / 2;
			int hurt = stats.Health;
			Assert.True(run.WalkTo(tree.transform.position + new Vector3(2.5f, 0f, 0f), 0.5f));
			run.Press(KeyCode.E, 0);
			Assert.Equal(StateUseTree.Id, actions.Current.IdForCompare);
			Assert.True(run.RunUntil(() => actions.Current.IdForCompare == StateFreeControl.Id, 600));
			Assert.False(tree.IsActive);
			Assert.True(run.RunUntil(() => stats.Health > hurt, 300));
		}
	}

	/// <summary>
	/// A Bomb item in the hero's first slot (as a found item fills it) is used with the d-pad's
	/// left: a bomb from the pool lands at his feet with its fuse burning, and goes off where it
	/// lies once the item's delay has run.
	/// </summary>
	[Fact]
	public void TheBombItemDropsABombThatGoesOffAfterItsFuse()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform hero = run.Main.PlayerObject.transform;
			run.Main.PlayerScript.ItemSlotList[0].Fill(eItemType.Bomb);
			run.Press(KeyCode.LeftArrow, 0);
			Bomb bomb = run.Main.Pool.BombBuffer.Items.Single(b => b.activeInHierarchy).GetComponent<Bomb>();
			Vector3 dropped = bomb.transform.position;
			Assert.InRange((dropped - hero.position).magnitude, 0.1f, 1f);
			Assert.True(bomb.Audio.isPlaying);
			// Its mesh shakes where it lies.
			run.Frames(10);
			Assert.InRange((bomb.ThingToShake.transform.position - dropped).magnitude, 0f, 0.2f);

			Assert.True(run.RunUntil(() => bomb.transform.position == ActorController.ResetPosition, (int)(run.Main.ItemSettings.BombDelaySecs * 60) + 30));
			Assert.Contains(run.Main.Pool.ExplosionBuffer.Items, e => e.transform.position == dropped);
			Assert.False(bomb.Audio.isPlaying);
		}
	}

	/// <summary>
	/// Stepping onto a room's ledge puts the hero in the balance state; the stick pulled back against
	/// the ledge's way takes him off it.
	/// </summary>
	[Fact]
	public void SteppingOntoALedgeBalancesAndPullingBackStepsOff()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			StateMachine actions = run.Main.PlayState.PlayerAction;
			CharacterController hero = run.Main.PlayerObject.GetComponent<CharacterController>();
			TriggerBalance ledge = Object.FindObjectsOfType<TriggerBalance>()
				.OrderBy(t => (t.transform.position - hero.transform.position).magnitude).First();
			Assert.False(run.WalkTo(ledge.transform, 0f, 3000, () => actions.Current.IdForCompare == StateBalance.Id));
			Assert.Equal(StateBalance.Id, actions.Current.IdForCompare);

			// The move key whose way on screen is most against the ledge's.
			CameraControlScript camera = run.Main.CameraController;
			var keys = new[] { (KeyCode.W, 0f, 1f), (KeyCode.S, 0f, -1f), (KeyCode.A, -1f, 0f), (KeyCode.D, 1f, 0f) };
			KeyCode back = keys.OrderBy(k => Vector3.Dot(camera.AxisToWorldDir(k.Item2, k.Item3), ledge.transform.forward)).First().Item1;
			Input.SetKey(back, true);
			run.Frames(10);
			Input.SetKey(back, false);
			Assert.NotEqual(StateBalance.Id, actions.Current.IdForCompare);
		}
	}
}
