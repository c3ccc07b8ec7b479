/*
 * Player state for a forward dash attack that lasts DashAttackData.Duration seconds. Each Update
 * moves the character controller along its flattened facing with a downward gravity term. It also
 * probes a 1-unit sphere ahead of the body centre and hits each slashable object inside it.
 * Critters that are neither plants nor bosses are pushed away from the player. OnEnter puts the
 * player on the knockback layer and makes sure the machete is equipped. OnExit restores the player
 * layer, stops the move, sets a 0.35 s dash defense cool-off and clears and refreshes triggers.
 */
using System;
using UnityEngine;

public class StateDashAttack : IState
{
	public const string Id = "dash_attack";

	private	Controller		_controller;
	private	StateMachine	_sm;
	private	Swipe			_swipe;
	private DashAttackData _dash;
	private	CharacterController		_characterController;
	private	CameraControlScript	_cameraControl;

	private	GameObject		_playerObject;
	private	PlayerScript	_playerScript;
	private	StatsParent		_stats;
	private	MainScript		_main;
	private ApproachRadius	_approachRadius;
	public	eChargeState	State;
	private float	_timeCharging;
	private	int _tryToLeave;

	public enum eChargeState
	{
		Charging,
		KnockedBack
	}

	public StateDashAttack(StateMachine sm, Controller controller, DashAttackData spin, Swipe swipe, CameraControlScript camController)
	{
		_controller = controller;
		_sm = sm;
		_dash = spin;
		_swipe = swipe;
		_characterController = camController.Player.Controller;
		_cameraControl = camController;

		_main = MainScript.Main;
		_playerObject = _main.PlayerObject;
		_stats = _main.PlayerStats;
		_approachRadius = _main.PlayerScript.Approach;
	}

	public string IdForCompare { get { return Id; } }

	public void Update()
	{		
		_cameraControl.UpdateCameraControls(false, false, true);
		_timeCharging += Time.deltaTime;
		// The return skips this frame's movement and hits once the duration has passed.
		if (_timeCharging > _dash.Duration)
		{
			_sm.Change(StateFreeControl.Id);
			return;
		}
		
		Vector3 direction = _playerObject.transform.forward;
		direction.y = 0;
		direction.Normalize();
		
		Vector3 motion = direction;
		// The horizontal direction is unit length and gravity is a separate downward term, so the
		// final Move covers Speed units per second horizontally.
		motion.y -= _main.ActorGravity;
		
		float motionSpeed = 1f;
		
		// The hit sphere sits one approach radius in front of the body centre. DebugDrawGizmos
		// draws the same position.
		Vector3 dashCenter = _playerObject.transform.position + _stats.BodyCenterOffset + (direction * _approachRadius.Radius);
		Collider[] hitColliders = Physics.OverlapSphere(
			dashCenter,
			1f,
			MainScript.Main.DashMask.value);
		
		// Damage is DashDamage plus a floored random offset scaled by AttackDamageVariance. It is
		// rolled once per frame and shared by every collider hit that frame.
		int damageInflicted = _dash.DashDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0, 1, -1, 1)*_stats.AttackDamageVariance);
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			Collider col = hitColliders[i];
			GameObject obj = col.gameObject;
			
			if (obj == _playerObject)
			{
				continue;
			}
			
			// This skips the player's own child colliders and anything parented to a crew-layer
			// object.
			if (obj.transform.parent != null && (obj.transform.parent.gameObject == _playerObject || obj.transform.parent.gameObject.layer == Layer.Crew))
			{
				continue;
			}
			
			if (obj.layer == Layer.Slashable)
			{
				HitMeta meta = obj.GetComponent<HitMeta>();

				if (meta != null && meta.CanBeHit)
				{
					meta.OnHit(_playerObject.transform.forward, dashCenter, damageInflicted, _playerObject, eHitType.Dash);
					
					// Knockback goes to a CharacterController on the HitMeta's parent object,
					// which only receives the hit after OnHit.
					CharacterController controller = meta.gameObject.transform.parent.gameObject.GetComponent<CharacterController>();

					if (controller != null)
					{
						CritterStats enemyStats = meta.gameObject.transform.parent.gameObject.GetComponent<CritterStats>();
						if (enemyStats != null && (enemyStats.IsPlant || enemyStats.Boss))
						{
							continue;
						}

						// The critter moves by the normalized U.DirToXZ result between the two
						// positions, a unit-length step each frame it stays in the sphere.
						controller.Move(U.DirToXZ(_playerObject.transform.position, controller.gameObject.transform.position).normalized);
					}
				}
			}
		}
		
		CollisionFlags cFlags = _characterController.Move(motion * _dash.Speed * motionSpeed * Time.deltaTime);
	}

	public void OnEnter(object data = null)
	{
		_tryToLeave = 0;
		_playerScript =MainScript.Main.PlayerScript;
		_timeCharging = 0f;
		_playerScript.Animator.Play(AnimatorStateIds.Dash[(int) _playerScript.EquipState][0]);

		// The dash animation is chosen from the equip state before the machete is added. None
		// becomes Machete and Lantern becomes MacheteAndLantern; other states are kept.
		if (_playerScript.EquipState == ePlayerEquipState.None)
		{
			_playerScript.EquipState = ePlayerEquipState.Machete;
		}
		else if (_playerScript.EquipState == ePlayerEquipState.Lantern)
		{
			_playerScript.EquipState = ePlayerEquipState.MacheteAndLantern;
		}

		SoundEffectManager.Instance.OnDash();

		// The player stays on the knockback layer for the whole dash, and OnExit switches it back
		// to Player.
		MainScript.Main.PlayerObject.layer = Layer.PlayerKnockback;
	}

	public void OnExit()
	{
		MainScript.Main.PlayerObject.layer = Layer.Player;
		_playerScript.Animator.SetTrigger(AnimatorParamIds.DashOutId);
		((ISpecialMove) _dash).OnStop();
		// Sets DashDefenseCoolOff to 0.35 after every dash exit, including one that runs out on
		// time.
		MainScript.Main.PlayerScript.DashDefenseCoolOff = 0.35f;
		MainScript.Main.TriggerSet.ClearAllTriggers();
		MainScript.Main.TriggerSet.RefreshNavbar();
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id; } }

	public string StateToChangeTo { get { return Id; } }

	internal void DebugDrawGizmos()
	{
		Vector3 direction = _playerObject.transform.forward;
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(_playerObject.transform.position + _stats.BodyCenterOffset + (direction * _approachRadius.Radius), 1f);
	}
}
