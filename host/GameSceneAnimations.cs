using UnityEngine;

/// <summary>
/// The animator controllers' part of the scene: for the states the game's code plays, the animation
/// events their clips send (to PlayerAnimEvents, CrewAnimEvents and Brain, which pass them on to the
/// player's and the BS* states) and the exits back to idle of the states the code waits to leave.
/// The clips are not here: an event's time is a point of its state (normalized time) before the
/// code's own time-outs, the order the receivers expect.
/// </summary>
public static partial class GameScene
{
	/// <summary>The hero's clips (the animator on his mesh, beside PlayerAnimEvents).</summary>
	static void AddHeroAnimations(Animator hero)
	{
		AddTabletEvents(hero);
		// The gun fires partway into the shot, and is put away before the state's 0.89 s are up.
		Events(hero, AnimatorStateIds.ShootId, "Shoot", 0.3f, "HideGun", 0.85f);
		Events(hero, AnimatorStateIds.SlashId, "OnTestSwipe1", 0.3f);
		Events(hero, AnimatorStateIds.SlashLanternId, "OnTestSwipe1", 0.3f);
		Events(hero, AnimatorStateIds.Slash360Id, "OnTestSwipe2", 0.3f);
		// The tutorial's finds: the machete comes out, the lantern starts to glow.
		Events(hero, AnimatorCritterStateIds.FindMacheteId, "OnShowMachete", 0.5f);
		Events(hero, AnimatorCritterStateIds.FindLanternId, "OnEnableGlow", 0.5f);
		// The boss room's outro: the kick that moves the stone, then the portal opening.
		Events(hero, AnimatorStateIds.OutroBruce, "MoveRock", 0.3f, "OnActivatePortal", 0.5f);

		// The lantern drawn and put away hands over to the idle of the stance it leaves the hero in
		// (StandIdle's order: hands free, machete, lantern, lantern and machete).
		hero.ExitsTo[AnimatorStateIds.LanternOutId] = AnimatorStateIds.StandIdle[2];
		hero.ExitsTo[AnimatorStateIds.LanternOutWithMacheteId] = AnimatorStateIds.StandIdle[3];
		hero.ExitsTo[AnimatorStateIds.LanternBackId] = AnimatorStateIds.StandIdle[0];
		hero.ExitsTo[AnimatorStateIds.LanternBackWithMacheteId] = AnimatorStateIds.StandIdle[1];
		// The victory's air punch and the get-up after an extra life.
		hero.ExitsTo[AnimatorParamIds.AirPunchId] = AnimatorStateIds.StandIdle[0];
		hero.ExitsTo[AnimatorStateIds.GetUpId] = AnimatorStateIds.StandIdle[0];
		AddBoredExits(hero);
	}

	/// <summary>A crew member's clips (the animator on its mesh, beside CrewAnimEvents).</summary>
	static void AddCrewAnimations(Animator crew)
	{
		AddTabletEvents(crew);
		int idle = AnimatorStateIds.StandIdle[0];
		// Opening a crew lock: the shovel comes out to dig and goes away after, the hammer strikes the lock.
		Events(crew, Animator.StringToHash("hands_free.dig_in"), "OnShovelIn", 0.1f, "OnDigSound", 0.5f, "Dirt", 0.5f);
		Events(crew, Animator.StringToHash("hands_free.dig_out"), "OnShovelOut", 0.9f);
		Events(crew, Animator.StringToHash("hands_free.lock_in"), "OnHammerIn", 0.1f, "OnHammer", 0.5f);
		Events(crew, Animator.StringToHash("hands_free.lock_out"), "OnHammerOut", 0.9f);
		foreach (string clip in new[] { "dig_in", "dig_out", "lock_in", "bridge_in", "bridge_out" })
		{
			crew.ExitsTo[Animator.StringToHash("hands_free." + clip)] = idle;
		}
		// The huddle: in, held until released, then out.
		crew.ExitsTo[AnimatorStateIds.HuddleInId] = Animator.StringToHash("hands_free.huddle");
		crew.ExitsTo[AnimatorStateIds.HuddleInTabletId] = Animator.StringToHash("hands_free.huddle_tablet");
		crew.ExitsTo[AnimatorStateIds.HuddleOutId] = idle;
		crew.ExitsTo[AnimatorStateIds.HuddleOutTabletId] = idle;
		crew.ExitsTo[AnimatorParamIds.AirPunchId] = idle;
		AddBoredExits(crew);
	}

	/// <summary>A critter's clips (the animator on the critter, beside its Brain).</summary>
	static void AddCritterAnimations(Animator critter)
	{
		// The attack flashes its warning, then lands; the action layer then empties.
		Events(critter, AnimatorCritterStateIds.AttackId, "OnTelegraphAttack", 0.2f, "OnAttackSweetSpot", 0.5f);
		critter.ExitsTo[AnimatorCritterStateIds.AttackId] = AnimatorCritterStateIds.ActionEmpty;
		// The slam comes down before the slam's own time-out; the turret fires and the mine is spat out.
		Events(critter, AnimatorCritterStateIds.ToAttack, "OnAttackSweetSpot", 0.5f);
		Events(critter, AnimatorCritterStateIds.AttackBase, "OnAttackSweetSpot", 0.5f);
		Events(critter, AnimatorCritterStateIds.SpitId, "OnAttackSweetSpot", 0.5f);
		Events(critter, AnimatorCritterStateIds.ActionThrow, "OnThrowRelease", 0.5f);
		// The caveman's slash ends, then he stands again, so that the next slash plays it anew.
		Events(critter, AnimatorCritterStateIds.CavemanSlashId, "OnSlashFinished", 0.9f);
		critter.ExitsTo[AnimatorCritterStateIds.CavemanSlashId] = AnimatorCritterStateIds.IdleId;
		// The ratman's tunnel: down into the earth, then up out of it.
		Events(critter, Animator.StringToHash("Base.BurrowIn"), "OnTunnelBreakEarth", 0.3f, "OnTunnelInDone", 0.9f);
		Events(critter, Animator.StringToHash("Base.BurrowOut"), "OnTunnelOutStart", 0f, "OnTunnelOutBreakEarth", 0.1f, "OnTunnelOutDone", 0.9f);
		// The frog's jump leaves the ground partway in; after the dive it gets up.
		Events(critter, Animator.StringToHash("Base.Jump"), "OnAnimTakeOff", 0.5f);
		critter.ExitsTo[AnimatorCritterStateIds.HurtId] = AnimatorCritterStateIds.IdleId;
		critter.ExitsTo[Animator.StringToHash("Base.GetUp")] = AnimatorCritterStateIds.IdleId;
	}

	/// <summary>Picking up a tablet: it is taken into the hands, then carried; put down (the drop trigger), it
	/// leaves the hands, then the carrier stands idle.</summary>
	static void AddTabletEvents(Animator animator)
	{
		Events(animator, AnimatorCritterStateIds.TabletPickUpId, "OnPickUp", 0.3f, "OnStartCarry", 0.8f);
		animator.TriggersTo[AnimatorParamIds.TotemDropId] = AnimatorParamIds.DropTabletId;
		Events(animator, AnimatorParamIds.DropTabletId, "OnDrop", 0.6f);
		animator.ExitsTo[AnimatorParamIds.DropTabletId] = AnimatorStateIds.StandIdle[0];
	}

	/// <summary>The bored idles (and the crew's zone idles and lost idle) hand back to the idle of their stance.</summary>
	static void AddBoredExits(Animator animator)
	{
		for (int stance = 0; stance < AnimatorStateIds.IdleStates.Length; stance++)
		{
			foreach (int bored in AnimatorStateIds.IdleStates[stance])
			{
				animator.ExitsTo[bored] = AnimatorStateIds.StandIdle[stance];
			}
		}
		foreach (int zoneIdle in new[] { AnimatorStateIds.DesertIdle1Id, AnimatorStateIds.DesertIdle2Id, AnimatorStateIds.SwampIdleId, AnimatorStateIds.IceIdleId, AnimatorStateIds.LostIdleId })
		{
			animator.ExitsTo[zoneIdle] = AnimatorStateIds.StandIdle[0];
		}
	}

	/// <summary>The bullet the bullet manager's pool copies (the gun's shot among them): its looks, one a kind
	/// (a blank mesh each), and its trail.</summary>
	static GameObject BuildBulletPrefab()
	{
		GameObject bullet = Prefab("Bullet");
		BulletScript script = bullet.AddComponent<BulletScript>();
		script.Basic = BulletLook(bullet, "Basic");
		script.Scatter = BulletLook(bullet, "Scatter");
		script.Bullet = BulletLook(bullet, "Bullet");
		script.Fish = BulletLook(bullet, "Fish");
		script.Trail = Child(bullet, "Trail").AddComponent<ParticleSystem>();
		return bullet;
	}

	static GameObject BulletLook(GameObject bullet, string name)
	{
		GameObject look = Child(bullet, name);
		look.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return look;
	}

	/// <summary>Gives a state its events: pairs of a method name and the normalized time it is sent at.</summary>
	static void Events(Animator animator, int state, params object[] methodsAndTimes)
	{
		Animator.ClipEvent[] events = new Animator.ClipEvent[methodsAndTimes.Length / 2];
		for (int i = 0; i < events.Length; i++)
		{
			events[i] = new Animator.ClipEvent((string)methodsAndTimes[2 * i], (float)methodsAndTimes[2 * i + 1]);
		}
		animator.Events[state] = events;
	}
}
