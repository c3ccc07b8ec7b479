/*
 * Air-punch state for crew. Entering stops the actor, plays the air-punch animation and a jump
 * sound for the member's gender, and sets Jump status. Update skips the first frame, then sets
 * Cooloff once layer 0 settles in an idle state outside a transition.
 */
using UnityEngine;

public class BSJump : IState
{
	public const string Id = "air_punch";
	AITracker _tracker;
	Brain _brain;
	ActorController _actorController;
	Animator _animator;
	CrewStats _stats;

	bool _firstFrame = true;

	public BSJump( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_actorController = _brain.ActorController;
		_animator = _brain.Animator;
		_stats = brain.Stats as CrewStats;
	}

	public string IdForCompare { get { return Id; } }
	
	public void Update()
	{
		// The skip gives the Play call from OnEnter a frame to take effect, so the earlier idle
		// state is not read as the jump having ended.
		if( _firstFrame ) { _firstFrame = false; return; }

		if( !_animator.IsInTransition( 0 ) )
		{
			if( AnimatorStateIds.IsIdleState( _animator.GetCurrentAnimatorStateInfo( 0 ).nameHash ) )
			{
				Debug.Log ("BSJump setting state to cooloff.");
				_tracker.Status = eActorStatus.Cooloff;
			}
		}
	}
	
	public void OnEnter( object data = null )
	{
		_brain.StandStill();
		_animator.Play( AnimatorParamIds.AirPunchId );
		SoundEffectManager.Instance.PlayJump( _stats.Gender, _brain.gameObject.transform.position );
		_tracker.Status = eActorStatus.Jump;
		_firstFrame = true; 
	}
	
	public void OnExit()
	{
		Debug.Log ("Leaving BSJump");
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id+""; } }
}
