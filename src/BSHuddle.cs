/*
 * Crew huddle state driven by layer-0 animator states. Entering saves and disables steering, sets
 * Huddle status and asks the brain to huddle. Each Update checks which huddle clip plays. During
 * huddle-in it waits. During huddle-out it stands still and moves to Cooloff. In the held huddle
 * it grants immunity and releases once the player leaves the huddle. In any other state it
 * requests the huddle again.
 */
using UnityEngine;

public class BSHuddle : IState
{
	public const string Id = "huddle";
	AITracker _tracker;
	Brain _brain;
	CrewStats _stats;
	ActorController _actorController;
	public TabletScript Tablet { get; set; }
	/// <summary>
	/// Saved on entry so OnExit restores the earlier steering value rather than forcing steering
	/// on.
	/// </summary>
	bool _wasSteeringEnabled;
	Animator _animator;

	public BSHuddle( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_stats = _brain.Stats as CrewStats;
		_actorController = _brain.ActorController;
		_animator = _brain.Animator;
	}

	void IState.Update()
	{
		_animator.SetBool( AnimatorStateIds.CarryingTabletBool, _stats.IsCarryingTablet );

		// Immunity is cleared every frame and set again only while the held huddle clip plays.
		_brain.SuperHackyCrewImmunity = false;
		if( _animator.GetCurrentAnimatorStateInfo(0).IsName ("hands_free.huddle_in") || 
			_animator.GetCurrentAnimatorStateInfo(0).IsName ("hands_free.huddle_in_tablet") )
		{
			return;
		}

		if( _animator.GetCurrentAnimatorStateInfo (0).IsName ("hands_free.huddle_out") ||
		   _animator.GetCurrentAnimatorStateInfo (0).IsName ("hands_free.huddle_out_tablet") )
		{
			_brain.SuperHackyCrewImmunity = false;
			_brain.StandStill();
			_tracker.Status = eActorStatus.Cooloff;
			
			return;
		}

		if( _animator.GetCurrentAnimatorStateInfo (0).IsName ("hands_free.huddle") ||
		   _animator.GetCurrentAnimatorStateInfo (0).IsName ("hands_free.huddle_tablet") )
		{
			_brain.SuperHackyCrewImmunity = true;
			_brain.StandStill();
			if( !MainScript.Main.PlayerScript.InHuddle )
			{

				_brain.ReleaseHuddle();
			}
			return;
		}

		_brain.DoHuddle();
	}

	void IState.OnEnter( object data = null )
	{
		_wasSteeringEnabled = _brain.ActorController.SteeringEnabled;
		_brain.ActorController.SteeringEnabled = false;
		_tracker.Status = eActorStatus.Huddle;
		_brain.DoHuddle();
	}
	
	void IState.OnExit()
	{
		_brain.ActorController.SteeringEnabled = _wasSteeringEnabled;
		_brain.ReleaseHuddle();
	}
	
	void IState.OnTop()
	{
	}
	
	string IState.DebugInfo 
	{ 
		get
		{ 
			return Id+""; 
		} 
	}

	public string IdForCompare { get { return Id; } }
}
