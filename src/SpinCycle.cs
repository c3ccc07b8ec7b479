/*
 * Runs a boss spin attack as a per-frame state machine. The boss either waits out a telegraph or
 * plays a camera cutscene, then jumps up while its shadow tracks the player. It drops into the
 * arena, spins up, bounces around the room, slows down, goes dizzy, gets up and jumps back out.
 * The Enter helpers build a cutscene into _bossJump before switching State, and each jumping state
 * updates that cutscene until it finishes. MoveSpinner and CheckCollision share _dir and
 * _bounceCounter to steer and count bounces, while OnHit lands damage only while the room reports
 * the boss vulnerable. Init must run before the state is entered, because nearly every step reads
 * the settings and room state it stores.
 */
using UnityEngine;
using System;

/// <summary>
/// Spin cycle.
/// </summary>
public class SpinCycle : MonoBehaviour, IState, ICycle
{
	public static readonly string Id = "spin_cycle";

	#region IState implementation
	/// <summary>
	/// Each case does one state's per-frame work and switches State once its timer, tween or
	/// cutscene finishes. Finished has no case, so after reaching it Update does nothing and
	/// IsFinished returns true.
	/// </summary>
	void IState.Update()
	{
		switch(State)
		{
		case eSpinState.Telegraph:
			// Counts down the AngryDuration set in OnEnter, and the jump starts on the first frame
			// it is at or below zero.
			_preCanonTelegraphWait -= Time.deltaTime;
			if(_preCanonTelegraphWait <= 0)
			{
				EnterJumpUp();
			}
			break;
			
		case eSpinState.CameraToCanon:
			_toCanonCutscene.Update();
			if(_toCanonCutscene.IsFinished)
			{
				// OnEnter passes JumpUp as _nextState, and JumpUp is the only follow-on state this
				// case acts on.
				if (_nextState == eSpinState.JumpUp)
				{
					EnterJumpUp();
				}
			}
			break;
		case eSpinState.JumpUp:
			_bossJump.Update();
			if (_bossJump.IsFinished)
			{
				// The tween runs from 0 to 1 over ShadowTrackDuration, and its Value sets the
				// shadow projector size each frame below.
				_bossTrackTween = new Tween(0, 1, _settings.PirateBossSettings.ShadowTrackDuration);
				State = eSpinState.ShadowTrack;
			}
			break;

		case eSpinState.ShadowTrack:
			_bossTrackTween.Update(Time.deltaTime);
			_roomState.TrackPlayer();
			Boss.Projector.orthographicSize = U.LerpF(_bossTrackTween.Value, 0, 1, _settings.PirateBossSettings.ShadowMinRadius, _settings.PirateBossSettings.ShadowMaxRadius);
			if(_bossTrackTween.IsFinished())
			{
				EnterAttackDrop();
			}
			break;

		case eSpinState.AttackDrop:
			_bossJump.Update();
			if (_bossJump.IsFinished) 
			{
				// Landing from the drop sets up the whole spin: the spin-up countdown, the sword,
				// a fresh speed ramp, a zero-alpha spin effect and re-enabled character
				// controllers.
				_spinUpCount = SpinUpWait;
				if(SwordOptions == eSwordOptions.Sword)
				{
					_swordActivate01 = 0;
					_roomState.Boss.PirateSword.SetActive(true);
				}

				Animator.speed = 1f;
				// RampUpSpeed advances this tween during SpinUp and SpinBounce and stops touching
				// Animator.speed once it finishes.
				_spinRamUpTween = new Tween(0,1,TimeToFull);
				_moveSpeedMutliplier = 1f;
				_roomState.Boss.PirateSpin.SetActive (true);
				

				// The spin effect starts fully transparent, and SpinBounce fades its alpha up
				// toward 1.
				var color = Boss.PirateSpinRenderer.material.GetColor("_TintColor");
				color.a = 0.0f;
				Boss.PirateSpinRenderer.material.SetColor("_TintColor"
				                                           , color);
				_spinAlpha = 0.0f;

				// Effect scale follows TotalSpinRadius; with the default 3.9 radius and no sword
				// extension, 0.115385 * 3.9 gives a scale of about 0.45.
				_roomState.Boss.PirateSpin.transform.localScale = Vector3.one * SpinEffectScaleRatio * TotalSpinRadius;
				_roomState.BossBrain.CharacterController.enabled = true;
				_roomState.BossBrain.ActorController.CharacterController.enabled = true;

				// Player Hit Check. Example of when this could happen: You stun a good guy, your sword is in his path, your sword stops
				// you, then you throw your sword and you are in the spin area. Stupid but possible.
				if(U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, Boss.transform.position) < TotalSpinRadius)
				{
					MainScript.Main.PlayerScript.TakeDamage(Boss.transform.position, SpinDamage, eHitType.Default);
				}

				// This loop is normally stopped when FinalBounce ends, and OnExit stops it again
				// if the state is left mid-spin.
				SoundEffectManager.Instance.PlayLoop(eLoopingSound.BossSpin);
				State = eSpinState.SpinUp;
			}
			break;
			
		case eSpinState.SpinUp:
			RampUpSpeed();
			_spinUpCount -= Time.deltaTime;
			// s0 comes from the remaining countdown; the sword is placed between the out and in
			// locators by s0, and _swordActivate01 is its complement, which widens
			// TotalSpinRadius.
			float s0 = U.LerpF(_spinUpCount, 0, SpinUpWait, 0, 1);
			_swordActivate01 = 1 - s0;
			Boss.PirateSword.transform.position = Vector3.Lerp (Boss.PirateSwordOutLocator.transform.position, Boss.PirateSwordInLocator.transform.position, s0);

			_roomState.Boss.PirateSpin.transform.localScale = Vector3.one * SpinEffectScaleRatio * TotalSpinRadius;
			// Degrees per frame are SpinEffectSpeed times deltaTime, so 30 * 0.016 turns about
			// 0.48 degrees at 60 fps; the % 360 only matters if that product passes 360.
			_angle = Time.deltaTime * SpinEffectSpeed % 360;
			_roomState.Boss.PirateSpin.transform.Rotate(_rotationAxis, _angle);

			// Example: What if he enters the spin attack with a Sword or Ax in his side?

			if(_spinUpCount <= 0)
			{
				// Bounce time
				_bounceCounter = WallBounceBeforeDizzy;
				// RandomDir takes _dir from PointOnUnitCircleEdgeXZ; any other option uses the
				// brain's heading toward its prey and ignores the distance output.
				if(InitialSpinDir == eInitialSpinDir.RandomDir)
				{
					_dir = U.PointOnUnitCircleEdgeXZ ();
				}
				else
				{
					float dist;
					_roomState.BossBrain.CalcPreyHeadingDir(out _dir, out dist);
				}
				Debug.Log("Initial spin direction");
				State = eSpinState.SpinBounce;
			}
			break;

		case eSpinState.SpinBounce:
			RampUpSpeed();
			// MoveSpinner moves the boss along _dir and reflects _dir when its ray hits something
			// in ColliderMask.
			eSpinMoveResult moveResult = MoveSpinner();

			// Fade in effect.
			if(_spinAlpha < 1)
			{
				// Each frame alpha closes 3 * deltaTime of the gap to 1, so at 60 fps it goes from
				// 0 to 0.05 on the first frame and then slows as it nears 1.
				_spinAlpha = Mathf.Lerp (_spinAlpha, 1, Time.deltaTime * 3.0f);
				var c = Boss.PirateSpinRenderer.material.GetColor("_TintColor");
				c.a = _spinAlpha;
				Boss.PirateSpinRenderer.material.SetColor("_TintColor", c);
			}

			_angle = Time.deltaTime * SpinEffectSpeed % 360;
			_roomState.Boss.PirateSpin.transform.Rotate(_rotationAxis, _angle);

			if(moveResult == eSpinMoveResult.HitSomething)
			{
				// The boss position is flattened to the player's height so only horizontal
				// distance decides whether a hit counts against the player or plays the wall
				// sound.
				Vector3 pos = Boss.transform.position;
				pos.y = MainScript.Main.PlayerObject.transform.position.y;
				float dist = Vector3.Distance(pos, MainScript.Main.PlayerObject.transform.position);

				if(dist <= TotalSpinRadius)
				{
					if(MainScript.Main.PlayerScript.HitMeta.CanBeHit)
					{
						// Damage is SpinDamage plus a random offset scaled by SpinVariance and
						// floored to an int; CheckCollision and OnPlayerHit use the same formula.
						int damage = SpinDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0,1,-1,1) * SpinVariance);
						MainScript.Main.PlayerScript.HitMeta.OnHit(Boss.gameObject.transform.forward, Boss.transform.position, damage, Boss.gameObject, eHitType.Default);
					}
					Debug.Log(">>>PLAYING HIT PLAYER SOUND");
					SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.HitPlayer);
				}
				else
				{
					Debug.Log(">>>PLAYING HIT WALL SOUND");
					SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.HitWall);
				}
				// Each reflected hit counts down toward dizziness, and CheckCollision also
				// decrements this counter when it deflects off the player.
				_bounceCounter--;
			}
			else
			{
				// No wall hit. How about a world object hit?
				CheckCollision();
			}
			// Because CheckCollision can also decrement the counter, it can drop below zero, so
			// the check is <= 0 rather than == 0.
			if(_bounceCounter <= 0)
			{
				_finalBounceCounter = FinalBounceTime;
				State = eSpinState.FinalBounce;
			}
			break;

		case eSpinState.FinalBounce:
			// s1 comes from the remaining final-bounce time; it slides the sword from the in
			// locator toward the out locator and also sets the spin effect's alpha.
			float s1 = U.LerpF(_finalBounceCounter, 0, FinalBounceTime, 0, 1);
			Boss.PirateSword.transform.position = Vector3.Lerp (Boss.PirateSwordInLocator.transform.position, Boss.PirateSwordOutLocator.transform.position, s1);
			_swordActivate01 = s1;
			var c2 = Boss.PirateSpinRenderer.material.GetColor("_TintColor");
			c2.a = _swordActivate01;
			Boss.PirateSpinRenderer.material.SetColor("_TintColor", c2);

			// Animator speed eases back to 1 and movement toward 0 at 8 and 2 times deltaTime per
			// frame, so the boss slows over FinalBounceTime instead of stopping at once.
			Animator.speed = Mathf.Lerp(Animator.speed, 1, Time.deltaTime * 8);
			_moveSpeedMutliplier = Mathf.Lerp(_moveSpeedMutliplier, 0, Time.deltaTime * 2);
			_roomState.Boss.PirateSpin.transform.localScale = Vector3.one * SpinEffectScaleRatio * TotalSpinRadius;
			_angle = Time.deltaTime * SpinEffectSpeed % 360;
			_roomState.Boss.PirateSpin.transform.Rotate(_rotationAxis, _angle);

			// The move result is ignored here, so walls still reflect _dir but no longer count
			// bounces or play hit sounds.
			MoveSpinner();
			CheckCollision();

			_finalBounceCounter -= Time.deltaTime;
			if(_finalBounceCounter <= 0)
			{
				// Ending the spin turns off the effects, plays the dizzy loop, tells the room the
				// boss is vulnerable and starts the daze timer, which OnHit may shorten.
				SoundEffectManager.Instance.StopLoop(eLoopingSound.BossSpin);
				_roomState.Boss.PirateSpin.SetActive (false);
				_roomState.Boss.PirateSword.SetActive(false);
				Animator.speed = 1;
				Animator.Play(AnimatorParamIds.BossSpinDizzyLoopId);
				_dazeCounter = DazeDuration;
				_roomState.SendMessage(eBossMessage.VunerableOn);
				State = eSpinState.Dizzy;
				_moveSpeedMutliplier = 1;
				_swordActivate01 = 0;
			}
			break;

		case eSpinState.Dizzy:
			_dazeCounter -= Time.deltaTime;
			if(_dazeCounter <= 0)
			{
				// OnHit calls the same ExitDizzy when health reaches zero, which moves the boss
				// into GetUp early.
				ExitDizzy();
			}
			break;

		case eSpinState.GetUp:
			_getUpCounter -= Time.deltaTime;
			if(_getUpCounter <= 0)
			{
				EnterJumpOutOfArena();
			}
			break;

		case eSpinState.JumpOut:
			_bossJump.Update();
			if (_bossJump.IsFinished) 
			{
				// JumpOut and CanonLand chain two cutscenes, each replacing _bossJump before its
				// state starts updating it.
				EnterCanonLand();
			}
			break;

		case eSpinState.CanonLand:
			_bossJump.Update();
			if (_bossJump.IsFinished) 
			{
				State = eSpinState.Finished;
			}
			break;
		}
	}

	void IState.OnEnter(object data = null)
	{
		EnterTag = eEnterTag.FromCycle;
		// Only a boxed true means entry from the intro; null, false or any other object means
		// entry from the cycle.
		if(data != null && data is bool && (bool)data)
		{
			EnterTag = eEnterTag.FromIntro;
		}

		if(EnterTag == eEnterTag.FromIntro)
		{
			// From the intro, the camera cutscene plays first and then leads into JumpUp;
			// otherwise the telegraph wait runs first.
			EnterCameraToCanon(eSpinState.JumpUp);
		}
		else
		{
			State = eSpinState.Telegraph;
			_preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
			EnterTag = eEnterTag.FromCycle;
		}


        // Stone skin is switched on for every entry, whichever path was taken.
        _roomState.BossBrain.HitMeta.StoneSkinOn();
	}

	void IState.OnExit()
	{
		// Stops the spin loop in case the state is left before FinalBounce has stopped it.
		SoundEffectManager.Instance.StopLoop(eLoopingSound.BossSpin);
		// Reset player layer in case we killed him while spin attacking
		MainScript.Main.PlayerObject.layer = Layer.Player;
		Boss.HitMetaForSlam.gameObject.SetActive(false);
	}

	#region These are the IState functions that aren't needed
	void IState.OnTop()
	{
	}

	string IState.DebugInfo
	{
		get
		{
			return Id;
		}
	}
	#endregion
	#endregion

	#region properties
	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}
	public eSpinState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}
	/// <summary>
	/// Animator and Boss read from _roomState, so they are valid only after Init.
	/// </summary>
	private Animator Animator
	{
		get
		{
			return _roomState.Animator;
		}
	}
	private PirateSettings Boss
	{
		get
		{
			return _roomState.Boss;
		}
	}
	#endregion

	#region Enum Declarations
	public enum eSpinMoveResult
	{
		NoCollisions,
		HitSomething
	};

	public enum eSpinState
	{
		Telegraph,
			CameraToCanon,
			JumpUp,
			ShadowTrack,
			AttackDrop,
			SpinUp,
			SpinBounce,
			FinalBounce,
			Dizzy,
			GetUp,
			JumpOut,
			CanonLand,
			Finished
	};

	public enum eSwordOptions
	{
		NoSword,
		Sword
	};
	#endregion

	/// <summary>
	/// Must be called before OnEnter or Update; it keeps the settings and room and parents one
	/// particle copy under this object, which MoveSpinner moves to each hit point.
	/// </summary>
	public void Init(BossLevelSettings bossSettings, StateBossRoom bossRoomState)
	{
		_settings = bossSettings;
		_roomState = bossRoomState;

		// Init particle
		GameObject go = GameObject.Instantiate(PrefabBossWallCollisionParticle.gameObject) as GameObject;
		_bossWallCollisionParticle = go.GetComponent<ParticleSystem>();
		go.transform.parent = gameObject.transform;
	}

	/// <summary>
	/// Checks a SpinCollisionRadius sphere against the bullet hit mask, skips the boss's own
	/// HitMeta, and considers only Slashable objects that carry a HitMeta. Bushes always take
	/// damage; other objects must collide with the boss HitMeta. When such an object's parent is on
	/// the Player layer, _dir is turned away from the player and a bounce is counted.
	/// </summary>
	private void CheckCollision()
	{
		Collider[] colliders = Physics.OverlapSphere(Boss.gameObject.transform.position, SpinCollisionRadius, MainScript.Main.BulletManager.HitMask);
		foreach(Collider collider in colliders)
		{
			if(collider.gameObject == _roomState.BossBrain.HitMeta.gameObject)
			{
				continue;
			}
			if(collider.gameObject.layer == Layer.Slashable)
			{
				HitMeta meta = collider.gameObject.GetComponent<HitMeta>();
				if(meta == null)
				{
					continue;
				}
				if(meta.gameObject.tag == "bush")
				{
					int damage = SpinDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0,1,-1,1) * SpinVariance);
					meta.OnHit(Boss.gameObject.transform.forward, Boss.transform.position, damage, Boss.gameObject, eHitType.Default);
				}
				else if(meta.IsCollision(_roomState.BossBrain.HitMeta))
				{
					if(meta.CanBeHit)
					{
						int damage = SpinDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0,1,-1,1) * SpinVariance);
						meta.OnHit(Boss.gameObject.transform.forward, Boss.transform.position, damage, Boss.gameObject, eHitType.Default);
					}
					if(meta.gameObject.transform.parent != null)
					{
						GameObject go = meta.gameObject.transform.parent.gameObject;
						if(go && go.layer == Layer.Player)
						{
							SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.HitPlayer);
							// reflect off of player.
							_dir = (Boss.transform.position - go.gameObject.transform.position).normalized;
							_bounceCounter--;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Once the ramp tween has finished this returns early and leaves Animator.speed at its last
	/// value. Until then, speed comes from the SpinAcceleration curve output with BaseSpinSpeed and
	/// MoveSpinSpeed as its bounds.
	/// </summary>
	private void RampUpSpeed()
	{
		if(_spinRamUpTween.IsFinished())
		{
			return;
		}
		_spinRamUpTween.Update(Time.deltaTime);
		float speed01 = SpinAcceleration.Evaluate(_spinRamUpTween.Value);
		Animator.speed = U.LerpF(speed01, 0,1, BaseSpinSpeed, MaxSpinSpeed);
	}

	/// <summary>
	/// Horizontal motion is scaled by deltaTime; for example, 20 * 1 * 0.0167 moves about 0.33
	/// units per frame. ActorGravity is subtracted unscaled every frame.
	/// </summary>
	private eSpinMoveResult MoveSpinner()
	{
		Vector3 motion = _dir * MoveSpeed * _moveSpeedMutliplier * Time.deltaTime;
		motion.y -= MainScript.Main.ActorGravity;
		_roomState.BossBrain.CharacterController.Move(motion);

		// Check for collisions with hit mask
		Ray ray = new Ray(Boss.gameObject.transform.position, _dir);
		RaycastHit hit;
		// The ray reaches just past SpinCollisionRadius along _dir and ignores triggers, so only
		// solid colliders in ColliderMask cause a bounce.
		if(Physics.Raycast(ray, out hit, SpinCollisionRadius + 0.001f, ColliderMask, QueryTriggerInteraction.Ignore))
		{
			if(hit.collider.gameObject.layer == Layer.Player)
			{
				OnPlayerHit();
			}

			// Reflect dir and start a driveway down the remainder
			_dir = Vector3.Reflect(_dir, hit.normal);

			_bossWallCollisionParticle.transform.position = hit.point;
			_bossWallCollisionParticle.transform.forward = hit.normal;
			// Clearing before Play restarts the burst at the new hit point, even if the previous
			// burst is still playing.
			_bossWallCollisionParticle.Clear(true);
			_bossWallCollisionParticle.Play();

			return eSpinMoveResult.HitSomething;
		}
		return eSpinMoveResult.NoCollisions;
	}

	/// <summary>
	/// Damages the player only when their HitMeta reports CanBeHit.
	/// </summary>
	private void OnPlayerHit()
	{
		HitMeta meta = MainScript.Main.PlayerScript.HitMeta;
		if(meta.CanBeHit)
		{
			int damage = SpinDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0,1,-1,1) * SpinVariance);
			meta.OnHit(Boss.gameObject.transform.forward, Boss.transform.position, damage, Boss.gameObject, eHitType.Default);
		}
	}

	/// <summary>
	/// Used both after the daze times out and from OnHit on the killing blow; it starts the
	/// GetUpTime countdown, fades the dizzy effect and blends to idle over 0.5.
	/// </summary>
	private void ExitDizzy()
	{
		_getUpCounter = GetUpTime;
		_roomState.DizzyEffect.TurnOff(0.5f);
		State = eSpinState.GetUp;
		Animator.CrossFade(AnimatorParamIds.BossIdle, 0.5f);
		SoundEffectManager.Instance.StopLoop(eLoopingSound.BossDaze);
	}

	/// <summary>
	/// Stores the state that the CameraToCanon case moves to once the cutscene finishes.
	/// </summary>
	private void EnterCameraToCanon(eSpinState postState)
	{
		_originalCamPos = MainScript.Main.CameraController.Camera.transform.position;
		_toCanonCutscene = _roomState.PrepareCameraToCanon();
		_nextState = postState;
		State = eSpinState.CameraToCanon;
	}

	public bool IsFinished()
	{
		return _state == eSpinState.Finished;
	}

	/// <summary>
	/// Clears the per-turn hit flag so OnHit can allow one damaging hit this turn. The cutscene
	/// then drops the boss, plays the landing effects and sound, messages the room, applies
	/// explosion damage, waits GroundPunchWait and starts the spin-in animation.
	/// </summary>
	private void EnterAttackDrop()
	{
		// This will be for if player jumps off and then lands again in the same spot which right now (May 28th 2014)
		// isn't really possible but i'll put it here just in case
		_roomState.HasBossBeenHitThisTurn = false;

		// The target keeps the boss's current XZ position and fixes the landing height at 4.
		Vector3 targetPos = new Vector3(Boss.gameObject.transform.position.x, 4f, Boss.gameObject.transform.position.z);
		_bossJump = new CutSceneOps.CutScene(new ICutSceneOp[] {
			new CutSceneOps.Animate(Animator, AnimatorParamIds.BossJumpInPunchId, false, false),
			new CutSceneOps.Translate(Boss.gameObject, targetPos, _settings.PirateBossSettings.JumpDropTime, Tween.EaseInExpo, true),
			new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.Land, targetPos),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpAttack),
			new CutSceneOps.SendBossMessage(_roomState, eBossMessage.BossHasDoneAttackDrop),
			new CutSceneOps.DropExplosion(Boss.gameObject, targetPos, _settings.PirateBossSettings.PrefabExplosion, _settings.PirateBossSettings.JumpDamage,
		                                              _settings.PirateBossSettings.JumpDamageVariance, _settings.PirateBossSettings.DamageRadius),
			new CutSceneOps.Wait(GroundPunchWait),
			new CutSceneOps.Animate(Animator, AnimatorParamIds.BossSpinInId, false, false)
			                                         }, false);
		State = eSpinState.AttackDrop;
	}

	private void EnterJumpUp()
	{
		_bossJump = _roomState.PrepareForJumpUp();
		State = eSpinState.JumpUp;
	}

	/// <summary>
	/// The controllers stay off until the next AttackDrop landing turns them back on.
	/// </summary>
	private void EnterJumpOutOfArena()
	{
		_roomState.BossBrain.CharacterController.enabled = false;
		_roomState.BossBrain.ActorController.CharacterController.enabled = false;
		_bossJump = _roomState.PrepareForJumpOut(eJumpOut.FromStand);
		State = eSpinState.JumpOut;
	}

	private void EnterCanonLand()
	{
		_bossJump = _roomState.PrepareCanonLand();
		State = eSpinState.CanonLand;
	}

	#region Boss damage
	/// <summary>
	/// The hitter and hit type are recorded even when damage is refused. Damage needs a vulnerable
	/// boss and an attacker on the Player or PlayerKnockback layer, and only the first such hit
	/// each turn removes health. Later hits that turn only clear CanTakeHit.
	/// </summary>
	public void OnHit(GameObject attacker, int damage, eHitType type)
	{
		Brain bBrain = _roomState.BossBrain;
		bBrain.Tracker.Hitter = attacker;
		bBrain.LastHitType = type;

		if(!_roomState.BossIsVunerable)
		{
			return;
		}

		// If this enemy was hit by a sword or something, proceed
		if(attacker.layer != Layer.Player && attacker.layer != Layer.PlayerKnockback)
		{
			return;
		}

		// I'm going to keep this here for now because the boss states were already tested before i figured i'd need this
		// allow boss to be hit. Once per rotation to kill him.
		if(_roomState.HasBossBeenHitThisTurn)
		{
			// This would end up being done in the cycle that needs it, but... I'm already on last cycle here, so here it is!
			if(_roomState.CanTakeHit)
			{
				_roomState.CanTakeHit = false;
			}
			return;
		}
		_roomState.HasBossBeenHitThisTurn = true;


		// do damage
		bBrain.DoBossDamage(attacker, damage);

		_roomState.CanTakeHit = false;

		// Shorten daze
		float timeAlreadyDazed = DazeDuration - _dazeCounter;
		if(timeAlreadyDazed > _settings.PirateBossSettings.DazeDurationOnceHit)
		{
			_dazeCounter = Mathf.Min(_dazeCounter, _settings.PirateBossSettings.DazeDurationOnceHit);
		}

		// Camera impact
		MainScript.Main.PlayerLandHitScreenShake();

		// Each landed hit costs exactly one health, whatever the damage value; at zero the boss
		// becomes briefly invincible, is reported killed and leaves the daze.
		_roomState.BossHealth -= 1;
		if(_roomState.BossHealth <= 0)
		{
			bBrain.TriggerInvincibility(0.3f);
			_roomState.OnBossKilled(eDeathOut.FromSpinDizzyLoop);
			ExitDizzy();
		}
	}
	#endregion


	public eEnterTag EnterTag
	{
		get;
		set;
	}

	public void OnBossStateFinished()
	{
		// Not necessary yet
	}
	
	/// <summary>
	/// Passes SpinCollisionRadius and TotalSpinRadius to the gizmo helper 1.75 above the boss, each
	/// in a different tint.
	/// </summary>
	public void OnDrawGizmos()
	{
		if(_roomState != null && Boss != null)
		{
			Gizmos.color = Color.Lerp (Color.green, Color.Lerp (Color.red, Color.white, 0.5f), 0.5f);

			U.DrawCircleXZ(Boss.gameObject.transform.position + Vector3.up * 1.75f, SpinCollisionRadius, 30);

			Gizmos.color = Color.Lerp (Color.green, Color.Lerp (Color.red, Color.white, 0.5f), 0.75f);

			U.DrawCircleXZ(Boss.gameObject.transform.position + Vector3.up * 1.75f, TotalSpinRadius, 30);
		}
	}

	/// <summary>
	/// True only in SpinUp, SpinBounce and FinalBounce.
	/// </summary>
	public bool IsSpinning
	{
		get
		{
			return _state == eSpinState.SpinUp || _state == eSpinState.SpinBounce || _state == eSpinState.FinalBounce;
		}
	}

	/// <summary>
	/// With a sword, the radius grows by ExtraSwordRadius times the activation; at the defaults it
	/// is 3.9 when retracted and 4.2 when fully out.
	/// </summary>
	public float TotalSpinRadius
	{
		get
		{
			if(SwordOptions == eSwordOptions.NoSword)
			{
				return SpinCollisionRadius;
			}
			else
			{
				return SpinCollisionRadius + ExtraSwordRadius * _swordActivate01;
			}
		}
	}

	#region variables
	/// <summary>
	/// Converts a spin radius into effect scale, so a radius of 3.9 gives about 0.45.
	/// </summary>
	public float SpinEffectScaleRatio = 0.115385f;
	public float SpinEffectSpeed = 30;
	// Cutscenes / Animation Timing
	public float GroundPunchWait = 1.2f;
	public float SpinUpWait = 1.5f;
	// Spin phase values
	public float SpinCollisionRadius = 3.9f;
	public float ExtraSwordRadius = 0.3f;
	/// <summary>
	/// Copied into the float _bounceCounter each time SpinUp ends.
	/// </summary>
	public int WallBounceBeforeDizzy = 3;
	public float FinalBounceTime = 0.5f;
	public float DazeDuration = 2.0f;
	public eSwordOptions SwordOptions;
	public eInitialSpinDir InitialSpinDir;
	public ParticleSystem PrefabBossWallCollisionParticle;
	[ShowForAttribute("USER-PROGRAMMER")]
	public LayerMask ColliderMask;
	/// <summary>
	/// Ranges from 0 to 1 and starts at 1, so TotalSpinRadius includes the full sword until the
	/// first landing resets it.
	/// </summary>
	private float _swordActivate01 = 1f;
	public int SpinDamage = 20;
	public int SpinVariance = 2;
	[ShowForAttribute("USER-PROGRAMMER")]
	public float BaseSpinSpeed =  1;
	public float MaxSpinSpeed =  3;
	public float TimeToFull = 0.5f;
	public AnimationCurve SpinAcceleration;



	// Private Attributes
	private Tween _bossTrackTween;
	private BossLevelSettings _settings;
	private StateBossRoom _roomState;

	private CutSceneOps.CutScene _bossJump;
	private CutSceneOps.CutScene _toCanonCutscene;

	// State Variables
	private eSpinState _state = eSpinState.Finished;
	private float _preCanonTelegraphWait;

	// Hacks that i dont feel like looking into
	private eSpinState _nextState;

	private float GetUpTime = 0.5f;

	// Spin stats
	private float _spinUpCount;
	private float _bounceCounter;
	private float _dazeCounter;
	private float _finalBounceCounter;
	private float _getUpCounter;
	/// <summary>
	/// Starts with an instance so RampUpSpeed has a tween to check before the first landing
	/// replaces it.
	/// </summary>
	private Tween _spinRamUpTween = new Tween(0,0,0);
	private float _spinAlpha;
	private Vector3 _dir;
	/// <summary>
	/// Reset to 1 on landing and again after FinalBounce, because FinalBounce eases it toward zero.
	/// </summary>
	private float _moveSpeedMutliplier = 1f;

	// Effects
	private ParticleSystem _bossWallCollisionParticle;

	private Vector3 _originalCamPos;

	// Members
	private Vector3 _rotationAxis = Vector3.up;
	private float _angle;

	// Settings
	private float MoveSpeed = 20;
	#endregion
}
