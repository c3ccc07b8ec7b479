/*
 * Charm reaction. Entering stops the actor, sets BeingCharmed status and plays a particle effect
 * two units above it. Each Update turns the actor toward Charmer, and once Charmer is null the
 * status moves to Cooloff. OnExit parks the effect at the reset position and stops it.
 */
using UnityEngine;
using System;

public class BSIntrigued : IState
{
	public const string Id = "intrigued";
	GameObject _gameObject;
	Animator _animator;
	ParticleEffectManager _particleEffectManager;
	Brain _brain;
	CharacterController _controller;
	SkinnedMeshRenderer _mesh;
	AITracker _tracker;
	ParticleSystem _effect;

	public GameObject Charmer { get; set; }

	public BSIntrigued( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_animator = brain.Animator;
		_mesh = brain.Mesh;
		_gameObject = brain.gameObject;
		_particleEffectManager = brain.ParticleEffectManager;
		_controller = _brain.CharacterController;
		_tracker = tracker;
	}

	public string IdForCompare { get { return Id; } }
	
	public void Update()
	{
		if( Charmer == null ) { _tracker.Status = eActorStatus.Cooloff; return; }
		Vector3 dir = Charmer.transform.position - _gameObject.transform.position;
		dir.Normalize();
		// Slerp t is RotationSpeed*5*deltaTime; e.g. RotationSpeed 2 at 60 fps closes about 17% of
		// the remaining angle each frame.
		_gameObject.transform.rotation = Quaternion.Slerp( _gameObject.transform.rotation, 
		                                                  Quaternion.LookRotation( dir ), 
		                                                  _brain.Stats.RotationSpeed * 5f * Time.deltaTime );
	}

	public void OnEnter( object data = null )
	{
		_brain.StandStill();
		_tracker.Status = eActorStatus.BeingCharmed;
		_effect = _particleEffectManager.Play( eParticleEffect.IceExplode, _gameObject.transform.position + Vector3.up * 2f, false );
		_effect.Play();
	}
	
	public void OnExit()
	{
		_effect.gameObject.transform.position = ActorController.ResetPosition;
		_effect.Stop();
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id+""; } }
}
