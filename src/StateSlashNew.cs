/*
 * Runs one machete slash and lets the player chain more. OnEnter plays the swing sounds, puts the
 * machete in hand and restarts the slash animation. It turns the character toward the left stick,
 * or keeps its facing, snapped to the swipe's rotation axes. It then offers nearby Brains a dodge
 * and starts the swipe. Update keeps gravity and the camera running. It re-enters when Square is
 * pressed with the swipe cooldown counter at zero, and otherwise changes to "control" once the
 * swipe stops slashing. OnExit cancels all slashes.
 */
using UnityEngine;

public class StateSlashNew : IState
{
  public const string Id = "slash";

  // Fields
  private Controller _controller;
  private Swipe _swipe;
  private StateMachine _sm;
  private CharacterController _characterController;
  private CameraControlScript _cameraControl;
  private PlayerScript _player;

  public StateSlashNew(StateMachine sm, Controller controller, Swipe swipe, CameraControlScript camController, PlayerScript player)
  {
    _controller = controller;
    _sm = sm;
    _swipe = swipe;
    _characterController = camController.Player.Controller;
    _cameraControl = camController;
    _player = player;
  }

  public string IdForCompare
  {
    get { return Id; }
  }

  public void Update()
  {
    _cameraControl.GravityOnlyUpdate();
    _cameraControl.UpdateCameraControls(false, false);
    // The chain check comes first, so a press on the frame the swipe ends restarts it instead of
    // leaving.
    if (_controller.SquarePressed && _swipe.SwipeCoolCounter == 0)
    {
      OnEnter();//Reset the slash
    }
    else if (!_swipe.IsSlashing)//Has the swipe finished
    {
      _sm.Change("control");
    }
  }

  public void OnEnter(object data = null)
  {
    SoundEffectManager.Instance.OnPlayerMacheteSwing();
    SoundEffectManager.Instance.OnPlayerGrunt(_player.Stats.Gender);


    //Anim
	PlayerScript player = MainScript.Main.PlayerScript;
    // Only HandsFree and Lantern are moved to a machete-holding state; any other equip state stays
    // as it is.
    if (player.EquipState == ePlayerEquipState.HandsFree)
    {
      player.EquipState = ePlayerEquipState.Machete;
    }
    else
    {
      if (player.EquipState == ePlayerEquipState.Lantern)
        player.EquipState = ePlayerEquipState.MacheteAndLantern;
    }

    if (player.EquipState == ePlayerEquipState.MacheteAndLantern || player.EquipState == ePlayerEquipState.Lantern)
    {
      // Normalised time 0 restarts the clip even when it is already playing, which a chained slash
      // relies on.
      player.Animator.Play(AnimatorStateIds.SlashLanternId, -1, 0.0f);
    }
    else
    {
      player.Animator.Play(AnimatorStateIds.SlashId, -1, 0.0f);
    }

    Vector3 dir = _cameraControl.AxisToWorldDir(_controller.Left.X, _controller.Left.Y);
    // A stick reading below AxisThresholdForDirChange keeps the current facing, so a slight nudge
    // does not turn the player.
    if (dir == Vector3.zero || dir.magnitude < _swipe.AxisThresholdForDirChange)
      dir = _characterController.gameObject.transform.forward;
    dir.Normalize();
    // Any RotationAxisSnap value other than these three leaves the direction unsnapped.
    switch (_swipe.RotationAxisSnap)
    {
      case Swipe.eRotationAxisSnap.Four:
      dir = _swipe.LockToAxis(dir, _swipe.FourRotationAxis);
      break;
      case Swipe.eRotationAxisSnap.Six:
      dir = _swipe.LockToAxis(dir, _swipe.SixRotationAxis);
      break;
      case Swipe.eRotationAxisSnap.Eight:
      dir = _swipe.LockToAxis(dir, _swipe.EightRotationAxis);
      break;
    }
    _characterController.gameObject.transform.forward = dir;


    //Swipe
    Collider[] cols = Physics.OverlapSphere(_characterController.gameObject.transform.position, 10, (int)_swipe.Targets);
    // The fixed 10-unit search sphere is separate from SwipeRadius, which is passed to TryDodge.
    // metas keeps one slot per collider, holding null where the collider has no HitMeta.
    HitMeta[] metas = new HitMeta[cols.Length];
    for (int i = 0; i < cols.Length; i++)
    {
      // GetComponent returns null when a collider on the target layers has no HitMeta, so the
      // transform access on the next line checks for it first.
      metas[i] = cols[i].gameObject.GetComponent<HitMeta>();
      // Dodging is offered to a Brain on the HitMeta's parent object before DoSwipe starts, so
      // targets can react first.
      if (metas[i] && metas[i].transform.parent)
      {
        GameObject parent = metas[i].transform.parent.gameObject;
        Brain brain = parent.GetComponent<Brain>();
        if (brain)
        {
          brain.TryDodge(_characterController.gameObject, _swipe.SwipeRadius);
        }
      }

    }
    // DoSwipe receives the whole array, null slots included.
    _swipe.DoSwipe(metas, MainScript.Main.PlayerScript.AttackDamage);
  }

  public void OnExit()
  {
    _swipe.CancelAllSlashes();
  }

  public void OnTop()
  {
  }

  public string DebugInfo
  {
    get { return Id; }
  }
}
