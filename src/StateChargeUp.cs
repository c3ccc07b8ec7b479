/*
 * Player state that charges a special move described by an ISpecialMove; the spin and dash ids
 * both map to it. OnEnter resets the counters, notifies the move, equips the machete, disables
 * running and clamps movement speed. While Charging, Update adds frame time and calls OnCharged
 * once ChargeTime is reached. In Charged, it switches to the move's StateToChangeTo when the
 * player releases or AutoTriggerDelay runs out. Cancelling while still Charging plays a cancel
 * animation and returns to free control instead. OnExit restores the idle animation, running and
 * the speed clamp.
 */
using System;
using UnityEngine;

public class StateChargeUp : IState
{
	public const string SpinId = "charge_up_spin";
	public const string DashId = "charge_up_dash";

	public enum eState
	{
		Charging,
		Charged
	}

	private Controller _controller;
	private StateMachine _sm;
	private ISpecialMove _data;
	private Swipe _swipe;
	private CharacterController _characterController;
	private CameraControlScript _cameraControl;
	
	private	PlayerScript	_playerScript;

	private float _chargeTime;
	private eState _state;
	private	const float	_crossFadeDuration = 0.5f;
	private Vector3 _indicatorScale;
	private float _timeOutCounter;

	public StateChargeUp(StateMachine sm, Controller controller, ISpecialMove specialData, Swipe swipe, CameraControlScript camController)
	{
		_controller = controller;
		_sm = sm;
		_data = specialData;
		_swipe = swipe;
		_characterController = camController.Player.Controller;
		_cameraControl = camController;
	}

	public string IdForCompare { get { return "charge_up"; } }

	public void Update()
	{
		_controller.Update();
		_cameraControl.UpdateCameraControls(true, false, true);

		Vector3 velocityNormalized = MainScript.Main.CameraController.Velocity;
		velocityNormalized.Normalize();
		// A positive dot product means the camera velocity points along the player's facing. Zero
		// velocity normalizes to zero and gives a dot of 0, so standing still also sets the
		// backwards flag.
		bool forwardsFacing = Vector3.Dot(velocityNormalized, MainScript.Main.PlayerObject.transform.forward) > 0;

		_playerScript.Animator.SetBool(AnimatorParamIds.BackwardsId, !forwardsFacing);

		switch (_state)
		{
			case eState.Charging:
				if (_data.IsChargeCancelled(_controller))
				{
					CancelCharge();
					return;
				}

				_chargeTime += Time.deltaTime;
				_data.OnCharging(_chargeTime);
				
				if (_chargeTime >= _data.ChargeTime)
				{
					// Charge time restarts here; from now on _timeOutCounter measures how long the
					// charge is held.
					_chargeTime = 0;
					_data.OnCharged();
					_state = eState.Charged;
				}
				break;


			case eState.Charged:
				// In Charged, the same cancel test releases the move instead of aborting it. For
				// example, with AutoTriggerDelay 1 the move fires on its own about a second after
				// charging completes.
				if (_data.IsChargeCancelled(_controller) || _timeOutCounter >= _data.AutoTriggerDelay)
				{
					_chargeTime = 0;
					_sm.Change(_data.StateToChangeTo);
				}
				else
				{
					_timeOutCounter += Time.deltaTime;
				}
				break;
		}
	}

	private void CancelCharge()
	{
		_data.OnStop();

		PlayerScript playerScript = MainScript.Main.PlayerScript;
		playerScript.Animator.CrossFade(AnimatorStateIds.ChargeCancel, _crossFadeDuration);
		// Waits for the ChargeCancel animation and then changes to free control.
		StateWaitForAnim.WaitAndChange(_sm, AnimatorStateIds.ChargeCancel, StateFreeControl.Id, 1f, true, false);
	}
	
	public void StopParticle()
	{
		_data.OnStop();
	}

	public void OnEnter(object data = null)
	{
		Debug.Log("Entering state charge up");
		SoundEffectManager.Instance.PlayCharge();
		_chargeTime = 0f;
		_state = eState.Charging;

		_data.OnStart();

		_indicatorScale = new Vector3(0f, 1f, 0f);

		_playerScript = MainScript.Main.PlayerScript;
		_playerScript.Animator.Play(AnimatorStateIds.ChargeUpId);
		_playerScript.EquipState = ePlayerEquipState.Machete;
		_cameraControl.Player.Movement.CanRun = false;
		_timeOutCounter = 0f;

		_cameraControl.ClampSpeed = true;
		_cameraControl.ClampSpeedValue = _data.ChargeMoveSpeed;
	}

	public void OnExit()
	{
		Debug.Log("Exiting state charge up");

		_playerScript.Animator.Play(AnimatorStateIds.StandIdle[(int) MainScript.Main.PlayerScript.EquipState]);
		SoundEffectManager.Instance.StopCharge();
		_cameraControl.Player.Movement.CanRun = true;
		_cameraControl.ClampSpeed = false;
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get { return "state charge up"; } }

	/// <summary>
	/// True when the machine's current state is registered under either the spin or the dash charge
	/// id.
	/// </summary>
	internal static bool IsChargeState(StateMachine stateMachine)
	{
		return stateMachine.IsCurrent(StateChargeUp.DashId) || stateMachine.IsCurrent(StateChargeUp.SpinId);
	}
}
