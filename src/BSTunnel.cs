/*
 * Moves a critter underground toward the player, then has it burst out with area damage. Alerted
 * turns it toward its prey while a bounce tween runs, then plays the burrow-in animation. Outside
 * calls drive the rest: OnTunnelIsDone hides the critter and starts BurrowTravel, OnTunnelOutStart
 * puts it back at the exit point, and OnTunnelOutDone restores it and switches to wander.
 * BurrowTravel chases the player until a give-up time passes or the attack radius is reached, and
 * BurrowOut deals damage once after a delay. OnExit re-enables HitMeta, the mesh and the collision
 * flag and hides the mound, so leaving mid-tunnel does not leave the critter hidden.
 */
using UnityEngine;

public class BSTunnel : IState
{
	public const string Id = "tunnel";
	private static readonly int BurrowInId = Animator.StringToHash("Base.BurrowIn");	
	private static readonly int BurrowOutId = Animator.StringToHash("Base.BurrowOut");
	
	
	private GameObject _gameObject;
	private TunnelSettings _settings;
	
	private Brain _brain;
	
	private AITracker _tracker;
	
	private Animator _animator;
	
	private CritterStats _stats;
	
    private Tween _scaleY;
   
	private ActorController _actorController;

    private float _distanceToChar;
   
	private float _tunnelCounter;
	
	private Vector3 _preyDir;
	
	private Vector3 _appearPos;
	private float _delayCounter;
	private bool _damageDealt;
    private float _effectCounter;
	
	enum eState
	{
		Alerted,
		BurrowIn,
		BurrowTravel,
		BurrowOut
	}
	
	eState _state = default(eState);
	
	public BSTunnel(Brain brain, AITracker tracker, TunnelSettings settings)
	{
		_brain = brain;
		_settings = settings;
		_gameObject = _brain.gameObject;
		_animator = _brain.Animator;
		_stats = _brain.Stats as CritterStats;
		_actorController = _brain.ActorController;
		_tracker = tracker;
	}

	public string IdForCompare { get { return BSTunnel.Id; } }
	
	public void Update()
	{
		// Cleared every frame, so no off-screen time accumulates while this state runs.
		_brain.Optimise.TimeSpentOffScreen = 0f;
		switch (_state)
		{
			case eState.Alerted:

                // The tween only serves as a timer here; its value is never read, only IsFinished.
                _scaleY.Update(Time.deltaTime);
                _brain.CalcPreyDir(out _preyDir, out _distanceToChar);
                Quaternion wantedRot = Quaternion.LookRotation(_preyDir);
                // Turns five times faster than the stats rotation speed.
                _gameObject.transform.rotation = Quaternion.Slerp(_gameObject.transform.rotation, wantedRot, _stats.RotationSpeed * 5f * Time.deltaTime);

                if (_scaleY.IsFinished())
                {
                    if (_distanceToChar < SoundEffectManager.Instance.CritterSoundCutoff)
                    {
                        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.TunnelInSFX);
                    }
                    _state = eState.BurrowIn;
                    _animator.CrossFade(BurrowInId, 0.1f);
                }
				break;
			
			case eState.BurrowIn:
				// Nothing happens in this phase until OnTunnelIsDone is called.
				break;
			
			case eState.BurrowTravel:
				_actorController.Destination = MainScript.Main.PlayerObject.transform.position;
				_tunnelCounter += Time.deltaTime;
            	
				_brain.CalcPreyDir(out _preyDir, out _distanceToChar);
	            // Slerp with t = 1 snaps straight to the prey direction each frame.
	            _gameObject.transform.rotation = Quaternion.Slerp(_gameObject.transform.rotation, Quaternion.LookRotation(_preyDir), 1f);
				
	            _effectCounter += Time.deltaTime;
	            // Spawns a dirt burst ahead of the mound at most once per
	            // ParticleEffectRepeatSecs.
	            if (_effectCounter > _settings.ParticleEffectRepeatSecs)
				{
					_settings.DirtMound.transform.rotation = _gameObject.transform.rotation;
	                ParticleEffectManager.Instance.Play(eParticleEffect.BurrowTravel, _settings.DirtMound.gameObject.transform.position + _gameObject.transform.forward * _settings.EjectOffset, Vector3.up);
	                _effectCounter = 0f;	
				}
				
            	
				if (_tunnelCounter > _settings.TunnelGiveUpTime || _distanceToChar < _settings.AttackPlayerRadius)
				{
					_settings.DirtMound.SetActive(false);
	                // Stores where the critter is so OnTunnelOutStart can put it back there, then
	                // parks it at ResetPosition until that call.
	                _appearPos = _gameObject.transform.position;
	                _gameObject.transform.position = ActorController.ResetPosition;
                    _delayCounter = 0f;
                    _damageDealt = false;

                    if (_distanceToChar < SoundEffectManager.Instance.CritterSoundCutoff)
                    {
                        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.TunnelOutSFX);
                    }
                    
					_animator.Play(BurrowOutId);
					_state = eState.BurrowOut;
					break;
				}
				break;
			
			case eState.BurrowOut:
                _delayCounter += Time.deltaTime;
                // Area damage is dealt once after the delay; a collider without HitMeta is skipped.
                if (!_damageDealt && _delayCounter >= _settings.BurrowOutDamageDelay)
					{
					_damageDealt = true;
					// The sphere is centred on the brain's current position and filtered by the
					// shared SlamMask. Each victim with CanBeHit set takes DamageAmount along the
					// direction from the critter to itself.
					Collider[] colliders = Physics.OverlapSphere(_brain.gameObject.transform.position, _settings.AreaDamageRadius, (int)MainScript.Main.SlamMask);
					for (int i = 0; i < colliders.Length; ++i)
					{
						if (colliders[i].gameObject)
						{
							HitMeta victim = colliders[i].gameObject.GetComponent<HitMeta>();
							if (victim == null) continue;
							Vector3 hitDir = victim.gameObject.transform.position - _brain.gameObject.transform.position;
							hitDir.Normalize();
							if (victim.CanBeHit)
							{
								victim.OnHit(hitDir, victim.gameObject.transform.position, _settings.DamageAmount, _brain.gameObject, eHitType.Default);
							}
						}
					}
				}
				break;
		}			
	}
	
	public void OnEnter(object data = null)
	{
		_brain.RatmanSwipeEffectA.gameObject.SetActive(false);
		_brain.RatmanSwipeEffectB.gameObject.SetActive(false);
			
        _brain.Tracker.Status = eActorStatus.SpecialAlt;
		_brain.StandStill();
		
		// Tweens from 0 to 1 over BangGrowSecs; Alerted lasts until the tween finishes.
		_scaleY = new Tween(0, 1, _settings.BangGrowSecs, Tween.BounceEaseOut);
		
		_state = eState.Alerted;
	}
	
	public void OnExit()
	{
        _brain.HitMeta.gameObject.SetActive(true);
		_brain.Mesh.enabled = true;
		_settings.DirtMound.SetActive(false);
		_stats.CollisionRadiusActive = true;
        _settings.TimeSinceLastTunneled = 0f;
		_brain.StopTunnelSound();
	}
	
	public void OnTop()
	{
	}
	
	public string DebugInfo { get { return Id; } }
	
	internal void OnTunnelIsDone()
	{
        _brain.StartTunnelSound();
		_state = eState.BurrowTravel;
		_animator.Play(AnimatorCritterStateIds.IdleId);
	    // Moves the critter forward by TunnelInOffset, so travel starts ahead of the burrow point.
	    _gameObject.transform.position = _gameObject.transform.position + _gameObject.transform.forward * _settings.TunnelInOffset;
        

		// Deactivates HitMeta, hides the mesh, shows the dirt mound and clears
		// CollisionRadiusActive. OnTunnelOutDone and OnExit reverse these.
		_brain.HitMeta.gameObject.SetActive(false);
		_brain.Mesh.enabled = false;
		_settings.DirtMound.SetActive(true);
	    _stats.CollisionRadiusActive = false;
		// Restarts the give-up timer that BurrowTravel checks.
		_tunnelCounter = 0f;
        ParticleEffectManager.Instance.Play(eParticleEffect.Burrow, _settings.DirtMound.gameObject.transform.position, false);
	}
	
	internal void OnTunnelOutStart()
	{
        _brain.StopTunnelSound();
		_gameObject.transform.position = _appearPos;
		// Sets both the game object's and the brain's transform to the stored exit point.
		_brain.transform.position = _appearPos;
		_brain.Mesh.enabled = true;
	}
	
	internal void OnTunnelOutDone()
	{
        _brain.HitMeta.gameObject.SetActive(true);
        _settings.DirtMound.SetActive(false);
        _stats.CollisionRadiusActive = true;
		// Setting Status to Waking and switching to wander ends the tunnel sequence.
		_tracker.Status = eActorStatus.Waking;
		_brain.ChangeState("wander");
	}
	
	internal void AttemptBurrowAttack()
	{
		// Switches to attack only when the target is seen and the player is within
		// AttackPlayerRadius; otherwise nothing changes.
		if (!_brain.Sight.CanSee)
		{
			return;
		}
		
		Vector3 diff = MainScript.Main.PlayerObject.transform.position - _gameObject.transform.position;
		float dis = diff.magnitude;
		if (dis < _settings.AttackPlayerRadius)
		{
			_tracker.Status = eActorStatus.Attacking;
			_brain.ChangeState("attack");
		}
	}

}
