/*
 * Knocks the player back along a flat direction as a pushed state. It pops itself once the
 * knockback speed drops to 0.25 or below, and if it was built with playerDeath it then pushes the
 * death state. The camera's vertical position is locked for the duration; on exit it is unlocked
 * and the camera velocity is zeroed.
 */
using UnityEngine;

public class StatePlayerTakeDamage : IState
{
	private MainScript _main;
	private PlayerScript _playerScript;
	
	private CrewStats _stats;
	private CharacterController _characterController;
	private bool _transistionToDeath;
	private Vector3 _dir;
	
	private int _deathAnim = -1;
	
	public StatePlayerTakeDamage(MainScript main, Vector3 dir, bool playerDeath = false)
	{
		_main = main;
		_playerScript = main.PlayerScript;
		_stats = main.PlayerStats;
		_characterController = _playerScript.Controller;
		_transistionToDeath = playerDeath;
		
		if (MainScript.Main.CameraController.PushData.State == PushData.ePushType.VectorPush) {
			_dir = MainScript.Main.CameraController.PushData.Dir;
		}
		_dir = dir;
		
		// Flattened and normalised so the knockback is purely horizontal. For example, (3, 5, 4)
		// becomes (0.6, 0, 0.8).
		_dir.y = 0;
		_dir.Normalize();
	}

	public string IdForCompare { get { return "tk_dmg"; } }
	
	/// <summary>
	/// When set, the next Update pops the state without applying knockback. OnEnter clears it.
	/// </summary>
	bool gEarlyExit = false;

	public void Update()
	{
		if (gEarlyExit) {
			_main.States.Pop();
			return;
		}
		
		_stats.Knockback.Update(_main.PlayerObject, _characterController, _dir, _main.ActorGravity);
		_main.CameraController.IsoCamera.UpdateCamera();
		
		if (_stats.Knockback.CurrentSpeed <= 0.25f) {
			_main.States.Pop();
			
			if (_transistionToDeath) {
				_main.States.Push(new StatePlayerDeath(MainScript.Main));		
			}
		}
	}
	
	public void OnEnter(object data = null)
	{
		gEarlyExit = false;
		
		_stats.Knockback.Reset();
		_main.CameraController.IsoCamera.LockY();

		if (_transistionToDeath) {
			_playerScript.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);
			
			if (_playerScript.EquipState != ePlayerEquipState.Carrying) {
				// The death animation is chosen by equip state, taking the first entry. It is
				// skipped while carrying.
				_deathAnim = AnimatorStateIds.Death[(int)_playerScript.EquipState][0];
				_playerScript.Animator.Play(_deathAnim);
			}
		}
	}

	public void OnExit()
	{
		_main.CameraController.IsoCamera.UnlockY();
		
		_main.CameraController.Velocity = Vector3.zero;
	}

	public string DebugInfo { get { return "Getting knocked back"; } }

	public void OnTop()
	{
	}
}
