/*
 * Runs a melee slash in three phases: Approach steers toward the target's last seen location,
 * SlashDelay starts the slash animation and strikes once after a delay, and Slashing waits for the
 * swipe and the animation to end. Each exit is signalled by setting the tracker Status to Cooloff.
 * OnEnter resets the phase and the approach timer. The Slashing phase only ends after an outside
 * call to OnSlashAnimFinished.
 */
using UnityEngine;

public class BSSlash : IState
{
	public const string Id = "slash";
	
	private GameObject 		_critter 					= null;
	private Brain 			_brain 						= null;
	private AITracker 		_tracker 					= null;
	private Animator 		_animator 					= null;
	private ParticleEffectManager _particleEffectManager = null;
	private Swipe 			_settings 					= null;
	
	private float			_timeApproaching				= 0f;
	private float			_approxApproachDuration			= 0f;
	
	private ActorController	_actorController				= null;
	private SlashSettings	_settingsSlash					= null;
	
	private bool			_slashAnimationFinished			= false;
	
	private CritterStats	_stats							= null;	
	
	private float			_delay							= 0f;
	
	enum eState
	{
		Approach,
		Slashing,
		SlashDelay
	}
	
	private eState	_state	= default(eState);
	
	public BSSlash(Brain brain, AITracker tracker, Swipe swipe)
	{	
		_brain 					= brain;
		_stats					= _brain.Stats as CritterStats;
		_critter 				= _brain.gameObject;
		_settings 				= swipe;
		_tracker				= tracker;
		_animator 				= brain.Animator;
		_particleEffectManager 	= brain.ParticleEffectManager;
		
		_actorController		= _brain.ActorController;
		
		_settingsSlash			= _brain.GetComponent< SlashSettings >();
	}
			
	public string IdForCompare { get { return BSSlash.Id; } }
	public void Update()
	{
		switch (_state)
		{
			case eState.Approach:	
				_timeApproaching += Time.deltaTime;
				
				if (!_brain.Sight.CanSee)
				{
					_tracker.Status = eActorStatus.Cooloff;
					return;
				}
					
				_actorController.Destination = _brain.Sight.LastSeenLocation;
					
				// Approach stops inside 80% of the swipe radius, so with SwipeRadius 2 the
				// remaining distance must be below 1.6. The 4-second cap set in OnEnter also
				// forces the slash if the target is never reached.
				bool doneApproaching = _actorController.RemainingDistance < _settings.SwipeRadius * 0.8f;
				
				
				if (doneApproaching || _timeApproaching > _approxApproachDuration)
				{										
					_delay = _settingsSlash.SwipeDelaySecs;
					MoveToSlash();
				}
				
				break;
		
			case eState.SlashDelay:
				if (_delay != -1f)
				{
			        _delay = _delay - Time.deltaTime;
		
			        if (_delay <= 0f)
			        {
						// Uses a fixed 10-unit sphere filtered by the Targets mask. Colliders
						// without HitMeta leave null entries, which are passed to DoSwipe as they
						// are.
						Collider[] colliders = Physics.OverlapSphere(_critter.transform.position, 10f, (int)_settings.Targets);
					
			            HitMeta[] metas = new HitMeta[colliders.Length];
			            for (int i = 0; i < colliders.Length; i++)
			            {
			                metas[i] = colliders[i].gameObject.GetComponent<HitMeta>();
			            }
					
			            _settings.DoSwipe( metas, _stats.AttackDamageGetter );
			            // -1 marks the delay as spent, which the check above tests.
			            _delay = -1f;
			            _state = eState.Slashing;
			        }
				}
				break;
		
			case eState.Slashing:
				if (!_settings.IsSlashing && _slashAnimationFinished)
				{					
					_tracker.Status = eActorStatus.Cooloff;
					return;
				}
		
				break;
			}
	}

	public void MoveToSlash()
	{		
		_brain.StandStill();		
		// The caller has already loaded _delay, so the countdown starts on the next Update.
		_state = eState.SlashDelay;
		
		
		_slashAnimationFinished	= false;
		SoundEffectManager.Instance.OnVikingSlash();
		_animator.Play(AnimatorCritterStateIds.CavemanSlashId);
		
		
	}
	
	public void OnEnter(object data = null)
	{
		_state = eState.Approach;
				
		_timeApproaching			= 0;
		_approxApproachDuration 	= 4;
		
		_slashAnimationFinished		= false;
	}
	
	public void OnExit()
	{
	}
	
	public void OnTop()
	{
	}
	
	public void OnSlashAnimFinished()
	{
		_slashAnimationFinished	= true;
	}	
	
	public string DebugInfo { get { return Id; } }
}
