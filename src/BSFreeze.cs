/*
 * Holds an actor still: entering disables the ActorController and stops the brain, Update does no
 * work, and exiting turns the controller back on.
 */
using UnityEngine;

public class BSFreeze : IState
{
	public const string Id = "freeze";
	Brain _brain;
	AITracker _tracker;
	ActorController _controller;
	CharacterController _charController;

	public BSFreeze( Brain brain, AITracker tracker )
	{
		_brain = brain;
		_tracker = tracker;
		_controller = _brain.gameObject.GetComponent<ActorController>();
		_charController = _brain.gameObject.GetComponent<CharacterController>();
	}

	public string IdForCompare { get { return Id; } }

	public void Update()
	{
	
	}

	public void OnEnter( object data = null )
	{
		_controller.enabled = false;
		_brain.StandStill();
	}
	
	public void OnExit()
	{
		_controller.enabled = true;
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id+""; } }
}
