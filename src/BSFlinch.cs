/*
 * Runs the flinch reaction for a brain. OnEnter disables the ActorController, sets the tracker
 * status to Flinch and forces the layer-0 hurt animation. Update then waits until layer 0 has
 * settled on a state other than Hurt and sets the status to Cooloff. OnExit turns the controller
 * back on, except for plants. OnEnter and OnExit read _stats, which the constructor fills only for
 * objects tagged "enemy".
 */
using UnityEngine;

public class BSFlinch : IState
{
	public const string Id = "flinch";
	Brain _brain;
	AITracker _tracker;
	ActorController _controller;
	CharacterController _charController;
	Animator _animator;
	CritterStats _stats;

	/// <summary>
	/// Lets Update skip the frame right after OnEnter, so the Play call has a frame to take effect
	/// before the state hash is read. OnEnter sets it back to true.
	/// </summary>
	bool _firstFrame = true;

	public BSFlinch( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_controller = _brain.gameObject.GetComponent<ActorController>();
		_charController = _brain.gameObject.GetComponent<CharacterController>();
		_animator = _brain.Animator;

		if( _brain.gameObject.tag == "enemy" )
		{
			_stats = _brain.Stats as CritterStats;
		}
	}

	public string IdForCompare { get { return Id; } }

	public void Update()
	{
		if( _firstFrame ) { _firstFrame = false; return; }

		Debug.Log ("Is in transistion: "+_animator.IsInTransition (0));
		// While layer 0 is blending, the current state info can still report the previous state,
		// so the check waits for the transition to end.
		if( !_animator.IsInTransition( 0 ) )
		{
			AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo( 0 );
			Debug.Log ("Animation hash is  "+info.nameHash+" HurtId is "+AnimatorCritterStateIds.HurtId+"Non base h urt is "+AnimatorCritterStateIds.HurtNonBaseId);
			Debug.Log ("Animation hash is  "+info.nameHash+" Idle is "+AnimatorCritterStateIds.IdleId);

			Debug.Log ("Is name Hurt? "+info.IsName("Hurt"));
			Debug.Log ("Is name Base.Hurt? "+info.IsName("Base.Hurt"));
			// Any settled layer-0 state other than Hurt ends the flinch, including the state the
			// hurt clip leads to once it finishes.
			if( info.nameHash != AnimatorCritterStateIds.HurtId )
			{
				_brain.Tracker.Status = eActorStatus.Cooloff;
			}
		}
	}

	public void OnEnter( object data = null )
	{
		Debug.Log ("Entered flinch");
		_controller.enabled = false;

		_brain.StandStill ();

		_brain.Tracker.Status = eActorStatus.Flinch;
		if( _stats.CritterType == eCritterType.Caveman )
		{
			Debug.Log ("In caveman flinch");
			_animator.ResetTrigger( AnimatorParamIds.AttackId );
			_animator.ResetTrigger( AnimatorParamIds.AttackReleaseId );
		}

		// Non-plants also cut layer 1 to the empty action state at once, so an action on that
		// layer stops showing during the hurt animation.
		if( !_stats.IsPlant )
		{
			_animator.CrossFade( AnimatorCritterStateIds.ActionEmpty, 0f, 1 );
		}
		_animator.CrossFade( AnimatorCritterStateIds.HurtId, 0f, 0 );
		_animator.Play( AnimatorCritterStateIds.HurtId, 0 );
		_firstFrame = true;


		// DodoAngered makes the angry particles and sound fire only on a dodo's first flinch.
		if( !_stats.DodoAngered && _stats.IsDodo )
		{
			Debug.Log ("Triggering dodo effect");
			_brain.AngryParticleEffect.gameObject.SetActive(true);
			_brain.AngryParticleEffect.Play();
			SoundEffectManager.Instance.PlayDodoAngry(_brain.transform.position);
			_stats.DodoAngered = true;
		}
	}
	
	public void OnExit()
	{
		Debug.Log ("Leaving flinch");
		_controller.enabled = true;

		// Plants keep the controller disabled after leaving flinch.
		if( _stats.IsPlant )
		{
			_controller.enabled = false;
		}
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id+""; } }
}
