/*
 * Plays the lantern take-out animation that matches the current equip state. It returns to
 * "control" when layer 0 leaves that animation or when any input arrives. OnEnter picks the
 * animation through CalcTakeOut, which also updates EquipState. It then zeroes the speed
 * parameter, turns the lantern light on and plays a sound.
 */
using UnityEngine;

public class StateTakeOutLantern : IState
{
  public const string Id = "take_lantern_out";

  // Fields
  private CameraControlScript _cameraControlScript;
  private StateMachine _playerActions;
  private MainScript _main;
  private PlayerScript _playerScript;
  private Animator _animator;
  private int _playingAnimation;

  public StateTakeOutLantern(CameraControlScript cameraControlScript, StateMachine playerActions)
  {
    _cameraControlScript = cameraControlScript;
    _playerActions = playerActions;
    _main = MainScript.Main;
    _playerScript = _main.PlayerScript;
    _animator = _playerScript.Animator;
  }


  public string IdForCompare
  {
    get { return Id; }
  }


  /// <summary>
  /// Only HandsFree and Machete have a take-out. Any other equip state returns -1 and leaves
  /// EquipState unchanged.
  /// </summary>
  private int CalcTakeOut()
  {
    switch (_playerScript.EquipState)
    {
      case ePlayerEquipState.HandsFree:
        _playerScript.EquipState = ePlayerEquipState.Lantern;
        _playingAnimation = AnimatorStateIds.LanternOutId;
        return AnimatorStateIds.LanternOutId;
      case ePlayerEquipState.Machete:
        _playerScript.EquipState = ePlayerEquipState.MacheteAndLantern;
        _playingAnimation = AnimatorStateIds.LanternOutWithMacheteId;
        return AnimatorStateIds.LanternOutWithMacheteId;
      default:
        return -1;
    }
  }

  public void Update()
  {


    // As soon as layer 0's current state hash differs from the chosen animation, the state ends.
    if (_playerScript.Animator.GetCurrentAnimatorStateInfo(0).nameHash != _playingAnimation)
    {
      _playerActions.Change("control");
    }

    if (MainScript.Main.Controller.AnyInput())
    {
      // Walk is indexed by the new equip state. Changing and then updating the machine in the same
      // frame lets "control" handle the input without a one-frame gap.
      MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.Walk[(int)_playerScript.EquipState]);
      _playerActions.Change("control");
      _playerActions.Update();
    }
  }


  public void OnEnter(object data = null)
  {
    _playingAnimation = CalcTakeOut();
    _animator.SetFloat(AnimatorParamIds.SpeedId, 0f);
    _animator.Play(_playingAnimation);
    _playerScript.TurnLanternLight(true);
    SoundEffectManager.Instance.PlayLanternOut(_playerScript.gameObject.transform.position);
  }

  public void OnExit()
  {
    _playingAnimation = -1;
  }

  public string DebugInfo
  {
    get { return "Taking out lantern"; }
  }
  public void OnTop()
  {
  }
}
