/*
 * Performs the spin attack. OnEnter restarts the weapon trail, plays the 360 slash and starts a
 * spin swipe on colliders within 10 units using the spin data's area and time multipliers. It also
 * spends the spin's stamina cost and plays a sound. When the swipe stops slashing, Update calls
 * the spin's OnStop, then waits ExitFudge seconds before changing to "control". _doStopEffect
 * makes OnStop run at most once per entry, in Update or in OnExit if the state is left earlier.
 */
using UnityEngine;

public class StateSpinAttack : IState
{
  public const string Id = "spin_attack";
  private const float ExitFudge = 0.3f;//Allow the angle of the camera to update when exiting the spin... Horrible hack

  // Fields
  private Controller _controller;
  private StateMachine _sm;
  private Swipe _swipe;
  private SpinAttackData _spin;
  private CharacterController _characterController;
  private CameraControlScript _cameraControl;
  /// <summary>
  /// Counts down only after the swipe has ended, and is reset on each entry.
  /// </summary>
  private float _exitFudge = ExitFudge;
  private bool _doStopEffect = true;
  public StateSpinAttack(StateMachine sm, Controller controller, SpinAttackData spin, Swipe swipe, CameraControlScript camController)
  {
    _controller = controller;
    _sm = sm;
    _spin = spin;
    _swipe = swipe;
    _characterController = camController.Player.Controller;
    _cameraControl = camController;
  }

  public string IdForCompare
  {
    get { return Id; }
  }

  public void Update()
  {
    _cameraControl.UpdateCameraControls(false, false);
    if (!_swipe.IsSlashing)//Has the swipe finished
    {
      if (_doStopEffect)
      {
        ((ISpecialMove)_spin).OnStop();
        _doStopEffect = false;
      }
      // With 0.3 seconds the change comes on the first frame past 0.3 seconds after the swipe
      // ends. Camera controls keep updating meanwhile.
      _exitFudge -= Time.deltaTime;
      if (_exitFudge < 0)
      {
        _sm.Change("control");
      }
    }
  }

  public void OnEnter(object data = null)
  {
    _spin.WeaponTrail.Deactivate();
    _spin.WeaponTrail.Init();
    _spin.WeaponTrail.Activate();
    //Anim
	PlayerScript player = MainScript.Main.PlayerScript;
	player.Animator.Play(AnimatorStateIds.Slash360Id);
    Collider[] cols = Physics.OverlapSphere(_characterController.gameObject.transform.position, 10, (int)_swipe.Targets);
    HitMeta[] metas = new HitMeta[cols.Length];
    for (int i = 0; i < cols.Length; i++)
    {
      metas[i] = cols[i].gameObject.GetComponent<HitMeta>();
    }
    _swipe.DoSpinSwipe(metas, _spin.SwipeAreaMultiplier, _spin.SwipeTimeMultiplier, MainScript.Main.PlayerScript.AttackDamage);
    // The stamina cost is taken on entry, not when the swipe ends.
    _cameraControl.Player.Stats.Stamina -= _spin.StaminaCost;
    SoundEffectManager.Instance.OnSpin();

    _exitFudge = ExitFudge;
    _doStopEffect = true;
  }

  public void OnExit()
  {
    if (_doStopEffect)
      ((ISpecialMove)_spin).OnStop();
  }

  public void OnTop()
  {

  }

  public string DebugInfo
  {
    get { return Id; }
  }
}
