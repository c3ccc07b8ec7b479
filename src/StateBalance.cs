/*
 * Player state for balancing along the direction of a TriggerBalance. Each Update compares the
 * trigger's forward direction with the world direction of the left stick on the XZ plane. If they
 * differ by more than 120 degrees it returns to free control; otherwise it only updates the
 * camera. OnEnter stops the player and starts the balance animation and sound, and OnExit fires
 * the balance-out trigger and stops the sound. Trigger must be assigned before the first Update.
 */
using UnityEngine;

public class StateBalance : IState
{
	public const string Id = "balance";

	private StateMachine _sm;
	private Controller _controller;
	private CameraControlScript _cameraControlScript;
	private PlayerScript _playerScript;
	
	public StateBalance(StateMachine playerActions, Controller controller, CameraControlScript cameraControlScript)
	{
		_sm = playerActions;
		_controller = controller;
		_cameraControlScript = cameraControlScript;
		_playerScript = MainScript.Main.PlayerScript;
	}

	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}

	public TriggerBalance Trigger { get; set; }

	public void Update()
	{
		bool processInput = false;
		
		Vector3 dir = this.Trigger.transform.forward;
		Vector3 camForward = _cameraControlScript.AxisToWorldDir(_controller.Left.X, _controller.Left.Y);
		
		// Vector2.Angle is unsigned, from 0 to 180 degrees, so steering too far to either side
		// leaves the state. For example, pulling straight back gives 180, which exits.
		float angle = Vector2.Angle(new Vector2(dir.x, dir.z), new Vector2(camForward.x, camForward.z));
		if (angle > 120f) {
			_sm.Change(StateFreeControl.Id);
			return;
		}
		Debug.Log(angle);
		
		_cameraControlScript.UpdateCameraControls(processInput, false, false);
	}

	public void OnEnter(object data = null)
	{
		_playerScript.StandStill();
		// This clears a balance-out trigger left over from an earlier exit so the animator does
		// not leave the balance animation straight away.
		_playerScript.Animator.ResetTrigger(AnimatorParamIds.BalanceOut);
		_playerScript.Animator.Play(AnimatorStateIds.Balance[(int) _playerScript.EquipState]);
		SoundEffectManager.Instance.PlayBalance(MainScript.Main.PlayerScript.Stats.Gender);
	}

	public void OnExit()
	{
		_playerScript.Animator.SetTrigger(AnimatorParamIds.BalanceOut);
		SoundEffectManager.Instance.StopBalance();
	}

	public void OnTop()
	{
		
	}

	public string DebugInfo { get { return Id; } }
}
