/*
 * Rolls the player along the left-stick direction for RollTimeSecs, moving at run speed times the
 * roll multiplier with gravity applied each frame, then returns to "control". Stamina is charged
 * on entry. The hit colliders are halved in OnEnter and doubled back in OnExit, so the two must
 * stay paired; OnExit also starts the roll cooloff.
 */
using UnityEngine;

public class StateRoll : IState
{
	public const string Id = "roll";
	
	StateMachine _sm;
	Controller _controller;
	RollData _data;
	CharacterController _characterController;
	CameraControlScript _cameraControl;
	Tween _tween;
	
	Vector3 _direction;
	
	public StateRoll(StateMachine sm, Controller controller, RollData rollData, CameraControlScript camController)
	{
		_controller = controller;
		_sm = sm;
		_data = rollData;
		_characterController = camController.Player.Controller;
		_cameraControl = camController;
	}

	public string IdForCompare {
		get {
			return Id;
		}
	}

	public void Update()
	{
		_cameraControl.UpdateCameraControls(false, false, false);
		
		_tween.Update(Time.deltaTime);
		_cameraControl.GravityOnlyUpdate();
		// Per-frame distance example: run speed 6, multiplier 1.5 and a 0.02 s frame give 0.18
		// units.
		_characterController.Move(_direction * _cameraControl.Player.Movement.RunSpeed * _data.SpeedMultiplier * Time.deltaTime);

		// The tween serves only as the roll timer; its value is never read.
		if (_tween.IsFinished()) {
			_sm.Change("control", null);
			_cameraControl.UpdateCameraControls(true, true, true);
		}
	}

	public void OnEnter(object data = null)
	{
		_tween = new Tween(0.0f, 1.0f, _data.RollTimeSecs);
		
		PlayerScript player = MainScript.Main.PlayerScript;
		player.Animator.Play(AnimatorStateIds.RollId, 0, 0.0f);

		// Stick axes are mapped to a world direction through the camera. With the stick at rest
		// the normalised vector is zero and the roll does not move the player.
		_direction = _cameraControl.AxisToWorldDir(_controller.Left.X, _controller.Left.Y);
		_direction.Normalize();
		_cameraControl.Player.Stats.Stamina -= _data.StaminaCostPerRoll;
		
		SoundEffectManager.Instance.OnRoll();

		// Colliders are shrunk for the roll; OnExit multiplies them by 2 to restore them.
		player.HitMeta.HitMetaMasterCollider.radius *= 0.5f;
		for (int i = 0; i < player.HitMeta.HitZones.Length; ++i) {
			player.HitMeta.HitZones[i].Radius *= 0.5f;
		}
	}

	public void OnExit()
	{
		_data.Cooloff = _data.CoolOffSecs;
		
		PlayerScript player = MainScript.Main.PlayerScript;
		player.HitMeta.HitMetaMasterCollider.radius *= 2.0f;
		for (int i = 0; i < player.HitMeta.HitZones.Length; ++i) {
			player.HitMeta.HitZones[i].Radius *= 2.0f;
		}
	}

	public void OnTop()
	{
	}
	
	public string DebugInfo { get { return Id; } }
}
