/*
 * Holds the player in a shout while L1 is held. Entering stands the player still, sets the
 * shout-in trigger, plays a shout sound and calls OnHuddle. Update repeats the sound every
 * RepeatTime seconds. Releasing L1 starts an exiting phase that sets the shout-out trigger. It
 * then waits until layer 0 is out of transition and in an idle state before changing to "control".
 */
using UnityEngine;

public class StateShout : IState
{
  public const string Id = "shout";

  private const float RepeatTime = 1.2f;

  // Fields
  private StateMachine _statemachine;
  private PlayerScript _player;
  private CameraControlScript _camController;
  private Animator _animator;

  /// <summary>
  /// Set once L1 is released. From then on the shout no longer repeats and Update only polls the
  /// animator.
  /// </summary>
  private bool _exiting;
  private float _repeatCounter;
  public StateShout(CameraControlScript camController, PlayerScript player, StateMachine statemachine)
  {
    _camController = camController;
    _player = player;
    _statemachine = statemachine;
    _animator = _player.Animator;
  }

  public string IdForCompare
  {
    get { return Id; }
  }

  public void Update()
  {
    if (_exiting)
    {
      AnimatorStateInfo stateInfo = _player.Animator.GetCurrentAnimatorStateInfo(0);
      if (_animator.layerCount == 0)
      {
        return;
      }
      if (_animator.IsInTransition(0))
      {
        return;
      }

      if (AnimatorStateIds.IsIdleState(stateInfo.nameHash))
      {
        _statemachine.Change("control");
      }
    }
    else
    {
      if (!MainScript.Main.Controller.L1Held)
      {
        _exiting = true;
        // Clearing ShoutIn first leaves ShoutOut as the only trigger set.
        _animator.ResetTrigger(AnimatorParamIds.ShoutInId);
        _animator.SetTrigger(AnimatorParamIds.ShoutOutId);
      }
      _repeatCounter += Time.deltaTime;
      // The first repeat comes once the counter passes 1.2 seconds after OnEnter's shout. The
      // counter then restarts from zero.
      if (_repeatCounter > StateShout.RepeatTime)
      {
        _repeatCounter = 0;
        SoundEffectManager.Instance.PlayShout(_player.Stats.Gender, _player.gameObject.transform.position);
      }
    }
  }

  public void OnEnter(object data = null)
  {
    Debug.Log(string.Format("Entered {0}", Id));
    _exiting = false;
    _player.StandStill();
    _animator.SetTrigger(AnimatorParamIds.ShoutInId);
    SoundEffectManager.Instance.PlayShout(_player.Stats.Gender, _player.gameObject.transform.position);
    _repeatCounter = 0;
    _player.OnHuddle();

  }

  public void OnExit()
  {
    Debug.Log(string.Format("Exited {0}", Id));

  }

  public string DebugInfo
  {
    get { return Id; }
  }
  public void OnTop()
  {
  }
}
