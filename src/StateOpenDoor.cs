/*
 * Runs the player's door-opening sequence as a state in the player-action machine. OnEnter finds
 * which side of the door the player is on, picks a point 3.58 units out on that side and builds a
 * cutscene that walks the player there, turns them to face the door, shows and animates the key,
 * plays the opening sound, opens the door and ends the soft pause. Update ticks that cutscene and
 * switches the machine to "control" once it has finished. The side found in OnEnter is kept so
 * that OnParentKeyToDoor can attach the key to the matching locator.
 */
using UnityEngine;

public class StateOpenDoor : IState
{
	public const string Id = "open_door";
	private CutSceneOps.CutScene _cutscene;
	
	private MainScript _main;
	
	private PlayerScript _player;
	
	/// <summary>
	/// Side recorded by OnEnter and read by OnParentKeyToDoor; until OnEnter has run it keeps its
	/// default of true.
	/// </summary>
	private bool _playerIsInFront = true;
	
	public StateOpenDoor(MainScript main)
	{
		_main = main;
		_player = main.PlayerScript;
	}
	
	public string IdForCompare {
		get {
			return Id;
		}
	}
	
	/// <summary>
	/// The door to open. It must be set before OnEnter, which reads its transform and passes it
	/// into several cutscene ops.
	/// </summary>
	public StoneDoor DoorScript { get; set; }
	
	public void Update()
	{
		// _cutscene is only created in OnEnter, so this state must be entered before Update is
		// called.
		_cutscene.Update();
		
		if (_cutscene.IsFinished) {
			_main.PlayState.PlayerAction.Change("control", null);
		}
	}

	public void OnEnter(object data = null)
	{
		_player.StandStill();
		
		var goTrigger = DoorScript.gameObject;
		// Offset from the door to the player. Its sign along the door's forward axis decides the
		// side.
		var dir = (_player.gameObject.transform.position - goTrigger.transform.position);
		
		Vector3 aidTargetPosition;
		const float MoveBy = 3.58f;
		// A positive dot product means the player is on the side the door's forward axis points
		// to. For example, a player 2 units along forward gives a dot of 2 and a target 3.58 units
		// in front. A dot of exactly 0 takes the behind branch.
		if (Vector3.Dot(dir, goTrigger.transform.forward) > 0f) {
			Debug.Log("In front of the door");
			aidTargetPosition = goTrigger.transform.position + (goTrigger.transform.forward * MoveBy);
			_playerIsInFront = true;
		} else {
			Debug.Log("Behind the door");
			aidTargetPosition = goTrigger.transform.position + (goTrigger.transform.forward * -MoveBy);
			_playerIsInFront = false;
		}
		
		// This runs on entry, before the cutscene exists, so the door is out of the trigger set
		// for the whole sequence.
		_main.TriggerSet.Remove(goTrigger);
		
		// Ops run in array order. The walk is followed by an instant move to the same point so the
		// player ends on it exactly, and the timed turn is followed by a snap to face the door's
		// position. The nested cutscene on the key runs before the key is activated and the
		// animations start. A 2.2 s wait comes before the door opens.
		_cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
			new CutSceneOps.SoftPause(true),
			new CutSceneOps.WalkPlayerTo(aidTargetPosition, 3.0f, true),
			new CutSceneOps.MoveInstant(_player.gameObject, aidTargetPosition),
			new CutSceneOps.RotateToXZ(_player.gameObject, goTrigger, 1.0f, true),
			new CutSceneOps.SnapToRotateXZ(_player.gameObject, goTrigger.transform.position),
			new CutSceneOps.CutScene(new ICutSceneOp[] {
				new CutSceneOps.Scale(_player.KeyObject, 0.001f, 0.001f, 0.001f, false),
				new CutSceneOps.Wait(0.2f),
				new CutSceneOps.Scale(_player.KeyObject, 0.001f, 1.0f, 0.7f, false)
			}, false),
			new CutSceneOps.ActivateObject(_player.KeyObject, true),
			new CutSceneOps.Animate(_player.Animator, AnimatorParamIds.OpenDoorId, false, false), 
			new CutSceneOps.Animate(_player.KeyAnimator, AnimatorParamIds.OpenId, false, false),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnDoorOpen),
			new CutSceneOps.Wait(2.2f),
			new CutSceneOps.OpenDoor(DoorScript, true),
			new CutSceneOps.SoftPause(false)
		}, false);
	}

	public void OnExit()
	{
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return "player_open_door"; } }
	
	/// <summary>
	/// Reparents the key to the door's front or back locator, using the side recorded in OnEnter.
	/// It therefore relies on OnEnter having run and on DoorScript being set.
	/// </summary>
	internal void OnParentKeyToDoor()
	{
		if (_playerIsInFront) {
			Debug.Log("player is infront");
			_player.KeyObject.transform.parent = DoorScript.KeyAttachLocator.transform;
		} else {
			Debug.Log("player is behind");
			_player.KeyObject.transform.parent = DoorScript.KeyAttachLocatorBack.transform;
		}
	}
}
