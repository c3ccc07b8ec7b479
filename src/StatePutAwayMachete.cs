/// <summary>
/// Puts the machete away as a player-action state. OnEnter updates the equip state, plays the
/// matching animation and sound, then calls StateWaitForAnim.WaitAndChange with that animation and
/// the "control" key. Its own Update does nothing.
/// </summary>
public class StatePutAwayMachete : IState
{
	public const string Id = "put_machete_away";
	
	CameraControlScript _cameraControlScript;
	StateMachine _playerActions;
	
	MainScript _main;
	PlayerScript _playerScript;
	int _playingAnimation;
	
	public StatePutAwayMachete(CameraControlScript cameraControlScript, StateMachine PlayerActions)
	{
		_cameraControlScript = cameraControlScript;
		_playerActions = PlayerActions;
		
		_main = MainScript.Main;
		_playerScript = _main.PlayerScript;
	}

	/// <summary>
	/// The compare id is "m_away", which is not the Id constant used as this state's machine key.
	/// </summary>
	public string IdForCompare { get { return "m_away"; } }

	public void Update()
	{
	}

	public void OnEnter(object data = null)
	{
		_playingAnimation = CalcPutAway();
		
		_playerScript.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);
		_playerScript.Animator.Play(_playingAnimation);
		
		SoundEffectManager.Instance.PlayMacheteAway(_playerScript.gameObject.transform.position);
		
		StateWaitForAnim.WaitAndChange(_playerActions, _playingAnimation, "control", 0.7f, true, true);
	}
	
	private int CalcPutAway()
	{
		// Machete becomes hands free, and machete-and-lantern becomes lantern alone. Any other
		// equip state is left unchanged and -1 is returned.
		switch(_playerScript.EquipState) {
		case ePlayerEquipState.Machete:
			_playerScript.EquipState = ePlayerEquipState.HandsFree;
			_playingAnimation = AnimatorStateIds.MacheteBackId;
			return AnimatorStateIds.MacheteBackId;
		case ePlayerEquipState.MacheteAndLantern:
			_playerScript.EquipState = ePlayerEquipState.Lantern;
			_playingAnimation = AnimatorStateIds.MacheteBackWithLanternId;
			return AnimatorStateIds.MacheteBackWithLanternId;
		default:
			return -1;
		}
	}

	public void OnExit()
	{
		_playingAnimation = -1;
	}

	public string DebugInfo { get { return "Putting away machete"; } }

	public void OnTop()
	{
	}
}
