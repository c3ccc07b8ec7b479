/*
 * Plays an occasional bored animation while a crew member idles. While layer 0 is in an idle state
 * a counter builds up. Once it passes a trigger time drawn from the player script, a bored clip
 * plays and a new trigger time is drawn.
 */
using UnityEngine;
using System;

public class BSIdle : IState
{
	public const string Id = "idle";
	AITracker _tracker;
	Brain _brain;
	ActorController _actorController;
	Animator _animator;

	float _idleTriggerTime;
	float _idleCounter;

	public BSIdle( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_actorController = _brain.ActorController;
		_animator = _brain.Animator;
	}

	public string IdForCompare { get { return Id; } }

	public void Update()
	{
		if( AnimatorStateIds.IsIdleState( _animator.GetCurrentAnimatorStateInfo( 0 ).nameHash ) )
		{
			_idleCounter += Time.deltaTime;
			if( _idleCounter > _idleTriggerTime )
			{
				_idleCounter = 0f;
				PlayBored();
				_idleTriggerTime = MainScript.Main.PlayerScript.GenIdleTriggertime();
			}
		}
		else
		{
			// Any non-idle frame restarts the wait, so a bored clip needs an unbroken stretch of
			// idling.
			_idleCounter = 0f;
		}
	}

	public void PlayBored()
	{
		// Picks from the first idle set. With chance BiomeIdleChance a biome clip replaces it, and
		// a Lost crew member always gets the lost idle, overriding both.
		int random = UnityEngine.Random.Range( 0, AnimatorStateIds.IdleStates[ 0 ].Length );
		int idle = AnimatorStateIds.IdleStates[ 0 ][ random ];

		if( UnityEngine.Random.value < MainScript.Main.BiomeIdleChance )
		{
			idle = MainScript.Main.GetBiomeIdleAnim();
		}

		CrewStats stats = _brain.Stats as CrewStats;
		if( stats.State == eCrewState.Lost )
		{
			idle = AnimatorStateIds.LostIdleId;
		}

		_animator.Play( idle );
	}

	public void OnEnter( object data = null )
	{
		_idleCounter = 0f;
		_idleTriggerTime = MainScript.Main.PlayerScript.GenIdleTriggertime();
	}
	
	public void OnExit()
	{
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id+""; } }
}
