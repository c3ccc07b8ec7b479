/*
 * Runs a critter's attack on the player. OnEnter marks the tracker Attacking, plays the attack
 * animation, caches the player's approach radius and either stands still or chases at max speed.
 * Update turns toward the prey, keeps the destination on that perimeter and deals damage when the
 * sweet-spot flag is set. OnAttackSweetSpot and OnTelegraphAttack only set that flag or the flash
 * colour, and OnExit restores speed, effects and Awake status.
 */
using UnityEngine;

/// <summary>
/// Handles movement, animation, targetting, and appearance of attacking.
/// </summary>
public class BSAttack : IState
{
	public const string Id = "attack";

	private AITracker _tracker;
	private Brain _brain;
	private ActorController _actorController;
	private Animator _animator;
	private CritterStats _stats;

	StatsParent _preyStats;
	CharacterController _preyCollider;

	ParticleEffectManager _particleEffectManager;

	/// <summary>
	/// Set by OnAttackSweetSpot and consumed by the next Update, so each sweet spot can deal damage
	/// at most once.
	/// </summary>
	bool _animSweetSpotHit;
	GameObject _gameObject;
	ApproachRadius _targetApproach;

	float _originalSpeed;

	/// <summary>
	/// False from OnEnter until Update first sees animator layer 1 outside the attack state; it
	/// then stays true for the rest of this attack.
	/// </summary>
	bool _canInterrupt;

	// We emit particles for one frame on attack... This is a hacky counter
	int _oneFrameEmission = -1;

	public BSAttack(Brain brain, AITracker tracker)
	{
		_brain = brain;
		_tracker = tracker;
		_actorController = _brain.ActorController;
		_animator = brain.Animator;
		_particleEffectManager = _brain.ParticleEffectManager;
		_stats = brain.Stats as CritterStats;
		_gameObject = _brain.gameObject;
	}

	public string IdForCompare
	{
		get { return Id; }
	}

	public void Update()
	{
		// -1 means idle. OnEnter sets 2 for rats, so the first Update drops it to 1 and the second
		// drops it to 0, re-enables both swipe emitters and parks it back at -1.
		if (_oneFrameEmission != -1)
		{
			_oneFrameEmission--;
			if (_oneFrameEmission == 0)
			{
				_oneFrameEmission = -1;
				_brain.RatmanSwipeEffectA.enableEmission = true;
				_brain.RatmanSwipeEffectB.enableEmission = true;
			}
		}

		Vector3 preyDir;
		float preyDist;
		// preyDir drives the Slerp below, which covers RotationSpeed * deltaTime of the remaining
		// turn each frame, e.g. 5 at 60 fps is about 8%.
		_brain.CalcPreyDir(out preyDir, out preyDist);

		//ROTATE
		_gameObject.transform.rotation = Quaternion.Slerp(_gameObject.transform.rotation, Quaternion.LookRotation(preyDir), _stats.RotationSpeed * Time.deltaTime);

		// If the stats don't have this flag set, we follow the player.
		if (!_stats.StandStillToAttack)
			_actorController.Destination = _targetApproach.GetPerimPosition(_brain.transform.position);

		//ANIMATIONS
		if (_animator.GetCurrentAnimatorStateInfo(1).nameHash != AnimatorCritterStateIds.AttackId)
		{
			_canInterrupt = true;
		}

		if (_animSweetSpotHit)
		{
			// Cleared before the range checks, so a swing that misses is not retried on later
			// frames.
			_animSweetSpotHit = false;

			//ATTACK
			if (_brain.IsInPreyRange && _tracker.Status == eActorStatus.Attacking)
			{
				if (MainScript.Main.PlayerScript.CanPlayerBeAttacked(_brain.gameObject))
					MainScript.Main.PlayerScript.TakeDamage(_brain.gameObject.transform.position, _stats.AttackDamageGetter, _stats.BasicHitType);
			}
		}

	}

	public void OnEnter(object data = null)
	{
		_canInterrupt = false;

		_tracker.Status = eActorStatus.Attacking;
		_actorController.Destination = ActorController.ResetPosition;

		if (!_stats.IsRat)
		{
			SoundEffectManager.Instance.PlayAttack(_gameObject.transform.position, _stats, _brain.DistanceToPlayer);
		}
		_animator.Play(AnimatorCritterStateIds.AttackId);
		_preyStats = MainScript.Main.PlayerScript.Stats;
		_preyCollider = MainScript.Main.PlayerScript.Controller;
		_targetApproach = MainScript.Main.PlayerScript.Approach;

		_oneFrameEmission = -1;
		// Speed, RunOverride and animator speed set here are undone in OnExit under the same
		// StandStillToAttack test.
		if (_stats.StandStillToAttack)
		{
			_brain.StandStill();
		}
		else
		{
			_actorController.Speed = _stats.MaxSpeed;
			_actorController.RunOverride = true;
			_animator.speed = _stats.AttackAnimSpeedOverride;
		}

		// Deactivating, reactivating, clearing and playing restarts both swipe systems from an
		// empty state; their emission is switched on later by the Update countdown.
		if (_stats.IsRat)
		{
			_brain.RatmanSwipeEffectA.gameObject.SetActive(false);
			_brain.RatmanSwipeEffectB.gameObject.SetActive(false);

			_brain.RatmanSwipeEffectA.gameObject.SetActive(true);
			_brain.RatmanSwipeEffectB.gameObject.SetActive(true);
			_brain.RatmanSwipeEffectA.Clear(true);
			_brain.RatmanSwipeEffectB.Clear(true);

			_brain.RatmanSwipeEffectA.Play(true);
			_brain.RatmanSwipeEffectB.Play(true);

			_oneFrameEmission = 2;
		}
	}

	public void OnExit()
	{
		if (!_stats.StandStillToAttack)
		{
			_actorController.Speed = _stats.DefaultSpeed;
			_actorController.RunOverride = false;
			_animator.speed = 1f;
		}

		if (_stats.IsRat)
		{
			_brain.RatmanSwipeEffectA.gameObject.SetActive(false);
			_brain.RatmanSwipeEffectB.gameObject.SetActive(false);

			_brain.RatmanSwipeEffectA.Stop(true);
			_brain.RatmanSwipeEffectB.Stop(true);
		}

		_tracker.Status = eActorStatus.Awake;
		_brain.Mesh.material.SetColor("_FlashColor", Color.clear);
	}

	public void OnTop()
	{

	}

	public string DebugInfo
	{
		get	{ return Id;	}
	}

	public void OnAttackSweetSpot()
	{
		if (_stats.IsRat)
		{
			SoundEffectManager.Instance.PlayAttack(_gameObject.transform.position, _stats, _brain.DistanceToPlayer);
		}

		_animSweetSpotHit = true;
		_brain.Mesh.material.SetColor("_FlashColor", Color.clear);
	}

	internal void OnTelegraphAttack()
	{
		_brain.Mesh.material.SetColor("_FlashColor", MainScript.Main.EnemyAttackFlash);
	}

	internal bool CanInterrupt()
	{
		return _canInterrupt;
	}
}
