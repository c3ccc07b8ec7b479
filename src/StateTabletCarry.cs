/*
 * Picks up, carries and puts down a tablet through a small internal state machine held in _state.
 * OnEnter marks the tablet Carried and works out where to pull it. Update lerps it there, plays
 * the pick-up animation and waits for OnPickUpAnimPlayed and then OnStartCarry, which move on to
 * WaitForPickUpAnimToFinish and Carrying. While Carrying, Update handles camera, menus, items and
 * crew input, and any attack, dash or roll force-drops the tablet first. A put-down either runs
 * the drop animation up to OnDropAnimPlayed or force-drops. OnHit also drops it.
 */
using UnityEngine;

public class StateTabletCarry : IState
{
  public const string Id = "carry";

  // Fields
  private Controller _controller;
  private CameraControlScript _camController;
  private StateMachine _playerActions;
  private PlayerScript _player;

  private Vector3 _playerWalkPos;

  private Vector3 _tabletDestination;

  private eCarryTabletState _state = eCarryTabletState.SuckTablet;

  /// <summary>
  /// Holds the last night value seen, so DoLanternOutCheck runs only on frames where day and night
  /// change. OnEnter seeds it so that entering is not counted as a change.
  /// </summary>
  private bool _prevNightTimeValue;//To stop spamming of this, use it as a flip flop with previous foot values

  private Vector3 _totemOffset = new Vector3(0, 0.6f, 0);

  private float OrientateTime = 0.5f;
  private float _orientateCounter;

  private float PlayerApproachTimeOut = 0.30f;
  private float _playerApproachCounter;
  private CrewStats _playerStats;

  private RollData _roll;
  private DashAttackData _dash;
  private SpinAttackData _spin;

  public StateTabletCarry(CameraControlScript camController, PlayerScript player, StateMachine playerActions)
  {
    _controller = MainScript.Main.Controller;
    _camController = camController;
    _playerActions = playerActions;
    _player = player;
    _playerStats = player.Stats;
    _roll = MainScript.Main.PlayerObject.GetComponent<RollData>();
    _dash = MainScript.Main.PlayerObject.GetComponent<DashAttackData>();
    _spin = MainScript.Main.PlayerObject.GetComponent<SpinAttackData>();
  }

  public string IdForCompare
  {
    get { return Id; }
  }

  /// <summary>
  /// Must be assigned before OnEnter, which reads it. OnExit sets it back to null.
  /// </summary>
  public TabletScript Tablet
  {
    get;
    set;
  }

  #region NormalUpdate
  void IState.Update()
  {
    if (_prevNightTimeValue != MainScript.Main.DayNight.IsNight)
    {
      _player.DoLanternOutCheck(MainScript.Main.DayNight.IsNight, _playerActions);
      _prevNightTimeValue = MainScript.Main.DayNight.IsNight;
    }

    switch (_state)
    {
      case eCarryTabletState.SuckTablet:
        {
          Vector3 tabPos = _tabletDestination;
          Vector3 tabDir = MainScript.Main.PlayerScript.transform.forward;
          // Each frame the lerp closes a deltaTime * SuckSpeed fraction of the remaining gap, so
          // the tablet only approaches the target. For example, at 60 fps with SuckSpeed 6, a
          // tenth of the gap closes per frame. The 0.01 snap below ends the pull.
          Tablet.transform.position = Vector3.Lerp(Tablet.transform.position, tabPos, Time.deltaTime * Tablet.SuckSpeed);
          Tablet.transform.forward = Vector3.Lerp(Tablet.transform.forward, tabDir, Time.deltaTime * Tablet.SuckSpeed);

          if ((Tablet.transform.position - tabPos).magnitude < 0.01f)
          {
            Tablet.transform.position = tabPos;
            Tablet.transform.forward = tabDir;

            // Update does nothing in this state until OnPickUpAnimPlayed moves it on.
            _state = eCarryTabletState.WaitForPickupCallback;
            SoundEffectManager.Instance.OnPlayerPickUpTablet(_player.Stats.Gender);
            _player.Animator.Play(AnimatorCritterStateIds.TabletPickUpId);
          }


          break;
        }
      case eCarryTabletState.WaitForPickupCallback:

        break;
      case eCarryTabletState.WaitForDropCallback:
        // In both waiting states the tablet is pinned to the attach point every frame, since it is
        // not parented to it yet or any more.
        Tablet.transform.position = _player.PickupAttachPoint.transform.position;
        break;
      case eCarryTabletState.WaitForPickUpAnimToFinish:
        Tablet.transform.position = _player.PickupAttachPoint.transform.position;
        break;
      case eCarryTabletState.Carrying:

        Tablet.Animator.SetFloat(AnimatorParamIds.SpeedId, _player.Animator.GetFloat(AnimatorParamIds.SpeedId));
        _camController.UpdateCameraControls(true, true, true);
        _player.Line.ManualUpdate();

        if (_controller.R3Pressed)
        {
          if (!_camController.IsoCamera.Override)//If we aren't overriding control the camera, recentre it behind the player
          {
            bool enabled = true;
            // Recentring is also skipped in boss journeys.
            if (MainScript.Main.JourneyData != null && MainScript.Main.JourneyData.IsBoss)
            {
              enabled = false;
            }

            if (enabled)
              MainScript.Main.CameraController.ResetRotation();
          }

        }

        // The slash branch returns at once. The spin, dash and roll branches go on with the checks
        // below in the same frame.
        if (_controller.SquarePressed && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Machete))
        {
          ForceDropTablet();
          _playerActions.Change("slash");
          return;
        }

        if (_controller.L1Pressed && _player.HasUpgrade(eUpgrade.Player_Spin ))
        {
          if (_playerStats.Stamina >= _spin.StaminaCost)
          {
            ForceDropTablet();
            _playerActions.Change("charge_up_spin");
          }
          else
          {
            SoundEffectManager.Instance.TryPlayNoStaminaSpin();
          }
        }
        if (_controller.L2Pressed && _dash.CanPerform(_player))
        {
          // The dash cost is spent here before the change, unlike the spin, whose cost is not
          // taken in this state.
          if (_playerStats.Stamina >= _dash.StaminaCost)
          {
            ForceDropTablet();
            _playerStats.Stamina -= _dash.StaminaCost;
            _playerActions.Change("charge_up_dash");
          }
          else
          {
            SoundEffectManager.Instance.TryPlayNoStaminaDash();
          }
        }

        if (_controller.DeclinePressed)
        {
          // A roll needs the left stick past WalkThreshold and _roll.CanPerform. Otherwise the
          // no-stamina sound plays only with the roll upgrade and only if the roll is cooling off
          // or stamina is below one roll's cost.
          bool rollThresholdMet = _controller.Left.AsVector2.magnitude > _player.Movement.WalkThreshold;
          if (rollThresholdMet && _roll.CanPerform(_player))
          {
            ForceDropTablet();
            _playerActions.Change("roll");
          }
          else if (_player.HasUpgrade(eUpgrade.Player_Roll) && (_roll.Cooloff != 0 || _playerStats.Stamina < _roll.StaminaCostPerRoll))
          {
            SoundEffectManager.Instance.TryPlayNoStaminaDash();
          }
        }

        // At most one action in this chain runs per frame, checked in this order.
        if (_controller.AcceptPressed)
        {
          DoDrop();
        }
        else if (_controller.TrianglePressed)//Instruct Crew to Pick up
        {
          _player.InstructCrewToGetTablet();
        }
        else if (_controller.TouchpadPressed && !MainScript.Main.Island.IsBossRoomActive)
        {
          MainScript main = MainScript.Main;
          // The map is pushed on the main state stack behind a fade-out, and is blocked while the
          // boss room is active.
          main.States.Push(new StateFadeOut(new StateMap(main, main.PlayerScript, eMapState.Default)));
        }
        else if(_controller.Dpad.FlickLeft)
        {
          // Each flick uses the item slot at its index: left 0, up 1, right 2, down 3.
          _player.UseItem(_player.ItemSlotList[0]);
        }
        else if (_controller.Dpad.FlickUp)
        {
          _player.UseItem(_player.ItemSlotList[1]);
        }
        else if (_controller.Dpad.FlickRight)
        {
          _player.UseItem(_player.ItemSlotList[2]);
        }
        else if (_controller.Dpad.FlickDown)
        {
          _player.UseItem(_player.ItemSlotList[3]);
        }
        else if (_controller.R1Pressed)
        {
          // Unity's bool conversion of Island also blocks the crew menu when there is no island.
          if (MainScript.Main.Island && !MainScript.Main.Island.IsBossRoomActive)
          {
            SoundEffectManager.Instance.OnMenuAccept();
            MainScript.Main.States.Push(new StateFadeOut(new StateManageCrew(MainScript.Main , MainScript.Main.PlayerScript, eManageEnterMode.Normal)));
          }
          else
          {
            SoundEffectManager.Instance.OnMenuNo();
          }
        }

        if (_controller.L3Pressed && _player.HasUpgrade(eUpgrade.Player_BreadCrumbs))
        {
          MainScript.Main.Island.CreateBreadcrumbsToShip(_player.transform.position);
        }
        break;
    }
  }
  #endregion NormalUpdate

  /// <summary>
  /// Returns true only if two rays succeed. The first, on TabletPlaceMask, must be unblocked from 2
  /// units above the player to 0.25 units above the spot 1 unit ahead. The second, a 0.5-unit
  /// downward ray from that point, must find a surface no more than 0.25 below the spot. A wall in
  /// between, or a drop with no floor that close, gives false.
  /// </summary>
  public bool CanDropNicely()
  {
    //This should replicate the check to see if the tablet will hit the floor or not

    Vector3 endPos = _player.transform.position + _player.transform.forward * 1.0f;
    Vector3 rayOrigin = _player.transform.position + Vector3.up * 2.0f;
    Vector3 rayEnd = endPos + Vector3.up * 0.25f;

    Vector3 ray = rayEnd - rayOrigin;//For upwards throw, maximise the distance we can check.
    float dist = ray.magnitude;
    ray.Normalize();
    Ray r = new Ray(rayOrigin, ray);

    RaycastHit rayInfo;
    if (Physics.Raycast(r, out rayInfo, dist, (int)MainScript.Main.TabletPlaceMask))
    {
      //ray hit, bad!
      return false;
    }

    r = new Ray(rayEnd, Vector3.down);
    if (Physics.Raycast(r, out rayInfo, 0.5f, (int)MainScript.Main.TabletPlaceMask))
    {
      return true;
    }
    return false;
  }

  private void DoDrop()
  {
    // A nice drop plays the put-down animation and waits for OnDropAnimPlayed. Otherwise the
    // tablet falls where it is and control returns at once.
    if (CanDropNicely())
    {
      SoundEffectManager.Instance.OnPlayerDropTablet(MainScript.Main.PlayerScript.Stats.Gender);
      _player.StandStill();
      _player.Animator.ResetTrigger("tablet_pickup");
      _player.Animator.SetTrigger("tablet_drop");
      // Reparenting to the island detaches the tablet from the player before the put-down
      // animation.
      Tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
      Tablet.Animator.Play(Tablet.AnimTabletPutDownId);
      _state = eCarryTabletState.WaitForDropCallback;
    }
    else
    {
      ForceDropTablet();
      _player.Animator.Play(AnimatorStateIds.StandIdle[0]);
      _player.EquipState = ePlayerEquipState.HandsFree;
      _playerActions.Change("control");
    }

  }

  /// <summary>
  /// Used by every interrupted carry. The tablet goes to the island, gets a DropTarget one tenth of
  /// forward ahead of the player, becomes Falling with its trigger on, and all three tablet
  /// triggers are cleared. The player state machine is left for the callers to change.
  /// </summary>
  private void ForceDropTablet()
  {
    SoundEffectManager.Instance.OnPlayerDropTablet(_player.Stats.Gender);
    _player.EquipState = ePlayerEquipState.HandsFree;
    Tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
    Tablet.DropTarget = Tablet.CalculatePickUpPos(_player.transform.position, _player.transform.forward * 0.1f);
    Tablet.State = eTabletCarryState.Falling;
    Tablet.TurnOnTrigger();
    _player.Animator.ResetTrigger("tablet_pickup");
    _player.Animator.ResetTrigger("tablet_drop");
    _player.Animator.ResetTrigger("tablet_deposit");
  }

  #region EnterExit
  public void OnEnter(object data = null)
  {
    _playerApproachCounter = PlayerApproachTimeOut;
    _state = eCarryTabletState.SuckTablet;
    _player.StandStill();
    // The tablet stays out of the trigger set while this state runs; OnExit adds it back.
    MainScript.Main.TriggerSet.Remove(Tablet.gameObject);
    // The pull target uses the full forward vector, whereas ForceDropTablet uses 0.1 of it.
    _tabletDestination = Tablet.CalculatePickUpPos(_player.transform.position, _player.transform.forward);
    _playerWalkPos = CalculatePlayerWalkPos();

    Tablet.State = eTabletCarryState.Carried;
    _player.Animator.ResetTrigger("tablet_deposit");
    _prevNightTimeValue = MainScript.Main.DayNight.IsNight;

    _player.Movement.Sprinting = false;
  }

  private Vector3 CalculatePlayerWalkPos()
  {
    //First work out which way max, this is the absolute maximum we want to position.
    float scaleFac;
    Vector3 tabDir = U.DirToXZ(_tabletDestination, Tablet.gameObject.transform.position, out scaleFac);
    Vector3 curPlayerPos = _player.gameObject.transform.position + scaleFac * tabDir;
    return curPlayerPos;
  }

  public void OnExit()
  {
    if (Tablet != null)
    {
      MainScript.Main.TriggerSet.Add(Tablet);
      //Return the tablet to the grounded state
      if (_state == eCarryTabletState.SuckTablet || _state == eCarryTabletState.WaitForPickUpAnimToFinish || _state == eCarryTabletState.WaitForPickupCallback)
      {
        Tablet.State = eTabletCarryState.Grounded;
      }
    }

    // Leaving before Carrying undoes the pick-up, freeing the hands and clearing the triggers.
    // Exits from Carrying or WaitForDropCallback reset nothing here.
    if (_state == eCarryTabletState.SuckTablet || _state == eCarryTabletState.WaitForPickUpAnimToFinish || _state == eCarryTabletState.WaitForPickupCallback)
    {
      _player.EquipState = ePlayerEquipState.HandsFree;
      _player.Animator.ResetTrigger("tablet_pickup");
      _player.Animator.ResetTrigger("tablet_drop");
      _player.Animator.ResetTrigger("tablet_deposit");
    }


    // Cleared on every exit, so it must be set again before the next entry.
    Tablet = null;
    MainScript.Main.TriggerSet.RefreshNavbar();
  }

  public void OnTop()
  {

  }

  public string DebugInfo
  {
    get { return Id; }
  }
  #endregion EnterExit

  /// <summary>
  /// Does nothing unless the state is waiting for this callback, so repeated or late calls are
  /// ignored.
  /// </summary>
  public void OnPickUpAnimPlayed()
  {
    if (_state == eCarryTabletState.WaitForPickupCallback)
    {
      Tablet.State = eTabletCarryState.Carried;
      _player.EquipState = ePlayerEquipState.Carrying;
      Tablet.Animator.Play(Tablet.AnimTabletPickUpId);
      _state = eCarryTabletState.WaitForPickUpAnimToFinish;
    }
  }

  /// <summary>
  /// Ends a nice drop with no check on _state. The tablet lands exactly at the pick-up position,
  /// Grounded with its trigger on, and the player returns to control.
  /// </summary>
  public void OnDropAnimPlayed()
  {
    Tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
    Tablet.transform.position = Tablet.CalculatePickUpPos(_player.transform.position, _player.transform.forward);
    Tablet.State = eTabletCarryState.Grounded;
    Tablet.TurnOnTrigger();
    _player.EquipState = ePlayerEquipState.HandsFree;
    _playerActions.Change("control");
  }

  /// <summary>
  /// Drops the tablet like ForceDropTablet, but uses the full forward offset for DropTarget, keeps
  /// the animator triggers and changes to "control" itself.
  /// </summary>
  internal void OnHit()
  {
    SoundEffectManager.Instance.OnPlayerDropTablet(MainScript.Main.PlayerScript.Stats.Gender);
    Tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
    Tablet.DropTarget = Tablet.CalculatePickUpPos(_player.transform.position, _player.transform.forward);
    Tablet.State = eTabletCarryState.Falling;
    Tablet.TurnOnTrigger();
    _player.EquipState = ePlayerEquipState.HandsFree;
    _playerActions.Change("control");
  }

  /// <summary>
  /// Parenting to the attach point makes the tablet follow the player, replacing the per-frame
  /// pinning of the waiting states. The tip fires only in tutorial journeys.
  /// </summary>
  internal void OnStartCarry()
  {
    Tablet.gameObject.transform.parent = _player.PickupAttachPoint.transform;
    _state = eCarryTabletState.Carrying;
    Tablet.Animator.Play(Tablet.AnimTabletMoveId);
    if (MainScript.Main.JourneyData != null && MainScript.Main.JourneyData.IsTutorial)
    {
      MainScript.Main.Island.TryFireTabletTutorialTip();
    }
  }
}
