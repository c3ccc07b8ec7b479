/*
 * Drives a crew member that follows a leader. Each Update measures the distance to the leader and
 * points the ActorController at the leader's position. CalculateState then sorts that distance
 * into a band, and speed and the run-animation value ease toward targets set for that band. Leader
 * speed comes from the camera velocity when the leader is the player object, and from the leader's
 * ActorController otherwise. OnEnter forces the run animation on. OnExit restores the default
 * speed, clears the destination and marks the member Lost.
 */
using UnityEngine;

public enum eFollowState
{
	Stop,
	SpeedUp,
	Maintain,
	SlowDown,
	Lost
}

public class BSFollow : IState
{
	public const string Id = "follow";
	AITracker _tracker;
	Brain _brain;
	CrewStats _stats;
	ActorController _actorController;
	/// <summary>
	/// True when the leader is on a player layer, so this member trails the player directly and
	/// uses the outer maintain distance; members behind other crew use the inner one.
	/// </summary>
	bool _isFirstFollower;

	public BSFollow( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_actorController = _brain.ActorController;
		_stats = brain.Stats as CrewStats;
	}

	public string IdForCompare { get { return Id; } }

	public eFollowState State { get; set; }
	public float DistanceToTarget { get; set; }

	public float LeaderSpeed
	{
		get
		{
			if( _stats.Leader.GameObject == MainScript.Main.PlayerObject )
			{
				return MainScript.Main.CameraController.Velocity.magnitude;
			}

			return _stats.Leader.GameObject.GetComponent<ActorController>().Speed;
		}
	}

	public void Update()
	{
		// With no leader, speed and destination keep their last values.
		if( _stats.Leader == null ) { _isFirstFollower = false; return; }
		DistanceToTarget = (_brain.gameObject.transform.position - _stats.Leader.GameObject.transform.position).magnitude;
		_actorController.Destination = _stats.Leader.GameObject.transform.position;
		_isFirstFollower = _stats.Leader.GameObject.layer == Layer.Player || _stats.Leader.GameObject.layer == Layer.PlayerKnockback;

		State = CalculateState();

		switch( State )
		{
		case eFollowState.SlowDown:
			float factor = U.LerpF( DistanceToTarget, GetMaintainDist(), 0f, 0.2f, 0f );
			// Mathf.Lerp with t = deltaTime*2 eases toward the target; at 60 fps t is about 0.033,
			// closing roughly 3% of the gap each frame.
			_actorController.Speed = Mathf.Lerp( _actorController.Speed, LeaderSpeed * factor, Time.deltaTime * 2f );

			// Once speed falls more than 0.5 below the player's walk speed, the run blend drifts
			// toward the walk threshold so the animation matches the slower movement.
			if( _actorController.Speed < MainScript.Main.PlayerScript.Movement.WalkSpeed - 0.5f )
			{
				_actorController.RunAnimValue = Mathf.Lerp( _actorController.RunAnimValue, MainScript.Main.PlayerScript.Movement.WalkThreshold, Time.deltaTime * 2f );
			}

			// A stationary leader stops the follower outright instead of easing.
			if( LeaderSpeed == 0f )
			{
				_actorController.Speed = 0f;
				_actorController.RunAnimValue = 0f;
			}
		break;
		case eFollowState.SpeedUp:
			float maintain = GetMaintainDist();
			// The speed-up range ends at 44% of the give-up distance but never below maintain;
			// e.g. give-up 20 gives 8.8, while a maintain of 10 makes the end 10.
			float max = Mathf.Max( _stats.FollowDistanceGiveUp * 0.44f, maintain );
			float clamped = Mathf.Min( DistanceToTarget, max );
			float clampedFactor = U.LerpF( clamped, GetMaintainDist(), max, 0f, 1f );
			// Unless the debug flag is set, the factor is forced to 1, so the follower eases
			// toward full max speed.
			if( !MainScript.Main.DebugCrewFollowChanges ) { clampedFactor = 1f; }
			_actorController.Speed = Mathf.Lerp( _actorController.Speed, _stats.GetMaxSpeed() * clampedFactor, Time.deltaTime * 2f );
			// The run value never drops below 0.11, the value OnEnter sets, and its target is at
			// least 0.75.
			_actorController.RunAnimValue = Mathf.Max ( 0.11f, Mathf.Lerp( _actorController.RunAnimValue, 1f * Mathf.Max(0.75f, clampedFactor), Time.deltaTime * 2f ) );
		break;
		case eFollowState.Stop:
			_actorController.Speed = Mathf.Lerp( _actorController.Speed, LeaderSpeed, Time.deltaTime * 2f );
		break;
		case eFollowState.Maintain:
			_actorController.Speed = Mathf.Lerp( _actorController.Speed, LeaderSpeed, Time.deltaTime * 2f );
			_actorController.RunAnimValue = 1f;
		break;
		}
	}

	float GetMaintainDist()
	{
		if( _isFirstFollower )		return _stats.FollowDistanceMaintain;
		return _stats.FollowDistanceMaintainInner;
	}

	eFollowState CalculateState()
	{
		float maintain = GetMaintainDist();

		// The give-up check comes before SpeedUp, so past give-up distance the follower only
		// matches the leader's speed. Maintain is reached only when the distance equals the
		// maintain distance exactly.
		if( DistanceToTarget < maintain )
		{
			return eFollowState.SlowDown;
		}
		else if( DistanceToTarget > _stats.FollowDistanceGiveUp )
		{
			return eFollowState.Stop;
		}
		else if( DistanceToTarget > maintain )
		{
			return eFollowState.SpeedUp;
		}
		else
		{
			return eFollowState.Maintain;
		}
	}

	public void OnEnter( object data = null )
	{
		_actorController.RunOverride = true;
		_actorController.RunAnimValue = 0.11f;
	}
	
	public void OnExit()
	{
		_actorController.RunAnimValue = 0f;
		_actorController.RunOverride = false;
		_actorController.Speed = _stats.DefaultSpeed;
		_actorController.Destination = ActorController.ResetPosition;
		// Leaving follow always marks the crew member Lost, whatever caused the exit.
		_stats.State = eCrewState.Lost;
	}

	public void OnTop()
	{
	}
	
	public string DebugInfo { get { return Id+""; } }
}
