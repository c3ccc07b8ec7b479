/// <summary>
/// Puts the lantern away as a player-action state. OnEnter works out the new equip state and the
/// animation from the current state, plays that animation, turns off the lantern light and plays
/// the sound. Update returns to "control" as soon as the animator's layer-0 state no longer matches
/// the played animation. On any input it does so at once, after first switching the animator to the
/// walk state for the new equip state.
/// </summary>
public class StatePutAwayLantern : IState
{
	public const string Id = "put_lantern_away";
	
	CameraControlScript _cameraControlScript;
	StateMachine _playerActions;
	
	MainScript _main;
	PlayerScript _playerScript;
	/// <summary>
	/// Hash of the animation being played, or -1 when there is none.
	/// </summary>
	int _playingAnimation;
	
	public StatePutAwayLantern(CameraControlScript cameraControlScript, StateMachine playerActions)
	{
		_cameraControlScript = cameraControlScript;
		_playerActions = playerActions;
		
		_main = MainScript.Main;
		_playerScript = _main.PlayerScript;
	}

	public string IdForCompare { get { return Id; } }

	public void Update()
	{
		// While the put-away animation is still the current layer-0 state, the state stays.
		if (_playerScript.Animator.GetCurrentAnimatorStateInfo(0).nameHash != _playingAnimation) {
			_playerActions.Change("control", null);
		}
		
		if (MainScript.Main.Controller.AnyInput()) {
			MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.Walk[(int)_playerScript.EquipState]);
			_playerActions.Change("control", null);
			// Ticking the machine here runs the control state's Update in this same frame.
			_playerActions.Update();
		}
	}
	
	private int CalcPutAway()
	{
		// Lantern becomes hands free, and machete-and-lantern becomes machete alone. Any other
		// equip state is left unchanged and -1 is returned.
		switch(_playerScript.EquipState) {
		case ePlayerEquipState.Lantern:
			_playerScript.EquipState = ePlayerEquipState.HandsFree;
			_playingAnimation = AnimatorStateIds.LanternBackId;
			return AnimatorStateIds.LanternBackId;
		case ePlayerEquipState.MacheteAndLantern:
			_playerScript.EquipState = ePlayerEquipState.Machete;
			_playingAnimation = AnimatorStateIds.LanternBackWithMacheteId;
			return AnimatorStateIds.LanternBackWithMacheteId;
		default:
			return -1;
		}
	}
	
	public void OnEnter(object data = null)
	{
		_playingAnimation = CalcPutAway();
		
		_playerScript.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);
		_playerScript.Animator.Play(_playingAnimation);
		
		_playerScript.TurnLanternLight(false);
		
		SoundEffectManager.Instance.PlayLanternAway(_playerScript.gameObject.transform.position);
	}

	public void OnExit()
	{
		_playingAnimation = -1;
	}

	public string DebugInfo { get { return "Putting away lantern"; } }

	public void OnTop()
	{
	}
}
