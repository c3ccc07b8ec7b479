/*
 * Walks a crew member to a tablet, turns it to face the tablet, draws the tablet into place in
 * front of it and starts the pickup animation. Update steps through ApproachTablet, Orientate and
 * PositionTablet in turn, and each of these, along with the wait that follows, drops to Cooloff if
 * the tablet is gone or is no longer uncarried. OnPickUp and OnStartCarry are called from outside:
 * OnPickUp marks the tablet carried, and OnStartCarry parents it to the pickup locator and ends
 * the task. OnExit tidies up a pickup left unfinished, either putting an uncarried tablet back on
 * the island as a trigger or forcing a drop if the carry never started.
 */
using UnityEngine;

public class BSCarryTablet : IState
{
    public const string Id = "carry_totem";
    
    enum eState
    {
        ApproachTablet, Orientate, WaitForPickUpCallback, PositionTablet, WaitForPickUpAnimToFinish, PickedUpTablet
    }

    eState _state;
    AITracker _tracker;
    Brain _brain;
    CrewStats _stats;
    ActorController _actorController;

    Vector3 WalkTarget;
    /// <summary>
    /// Seconds allowed for the walk before the member is teleported to WalkTarget; reloaded in
    /// OnEnter.
    /// </summary>
    float ApproachTimeOut = 3.0f;
    float _approachTimer;

    /// <summary>
    /// Where PositionTablet moves the tablet; computed once, when the member faces the tablet.
    /// </summary>
    Vector3 _tabletDestination;

    public BSCarryTablet(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _tracker = tracker;
        _stats = _brain.Stats as CrewStats;
        _actorController = _brain.ActorController;
    }

    void IState.Update()
    {
        switch (_state)
        {
            case eState.ApproachTablet:
                // This guard is repeated in every state before pickup: a missing tablet, or one in
                // any state but Uncarried, makes the member give up by going to Cooloff.
                if (Tablet == null ||
                    Tablet.State != eTabletCarryState.Uncarried)
                {
                    _tracker.Status = eActorStatus.Cooloff;
                }
                else
                {
                    _approachTimer -= Time.deltaTime;

                    _actorController.Destination = WalkTarget;
                    if (U.NearXZ(_brain.gameObject.transform.position, WalkTarget, 0.3f))
                    {
                        _state = eState.Orientate;
                    }
                    else if (_approachTimer <= 0)
                    {
                        ParticleEffectManager.Instance.Play(eParticleEffect.Appear, _brain.gameObject.transform.position, false);
                        _brain.gameObject.transform.position = WalkTarget;
                        ParticleEffectManager.Instance.Play(eParticleEffect.Appear, WalkTarget, false);
                        _state = eState.ApproachTablet;
                    }
                }
                break;
            case eState.Orientate:

                if (Tablet == null ||
                    Tablet.State != eTabletCarryState.Uncarried)
                {
                    _tracker.Status = eActorStatus.Cooloff;
                }
                else
                {
                    Vector3 direction = U.DirToXZ(_brain.gameObject.transform.position, Tablet.transform.position);
                    // Slerping by deltaTime * 5 turns a share of the remaining angle each frame,
                    // about 8 percent at 60 fps.
                    _brain.gameObject.transform.rotation = Quaternion.Slerp(_brain.transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 5f);

                    // Within 30 degrees is close enough; the member is then snapped to face the
                    // tablet exactly, and the pickup position is computed from that pose.
                    if (U.IsFacingXZ(_brain.gameObject, Tablet.transform.position, 30f))
                    {
                        _brain.gameObject.transform.forward = direction;
                        _tabletDestination = Tablet.CalculatePickUpPos(_brain.gameObject.transform.position,
                            _brain.gameObject.transform.forward);

                        if (Tablet.OnStand)
                        {
                            // A tablet on a stand has its facing reversed before it is drawn
                            // toward the member.
                            Tablet.transform.forward *= -1;
                        }

                        _state = eState.PositionTablet;
                    }
                }

                break;

            case eState.PositionTablet:

                if (Tablet == null ||
                    Tablet.State != eTabletCarryState.Uncarried)
                {
                    _tracker.Status = eActorStatus.Cooloff;
                }
                else
                {
                    Vector3 targetPos = _tabletDestination;
                    Vector3 goalFwd = _brain.gameObject.transform.forward;

                    // Lerping by deltaTime * SuckSpeed moves a fixed share of the remaining gap
                    // each frame, so the tablet slows as it nears; with SuckSpeed 10 at 60 fps
                    // that is about 17 percent per frame, and the 0.01 snap is what ends the
                    // approach.
                    Tablet.transform.position = Vector3.Lerp(Tablet.transform.position, targetPos, Time.deltaTime * Tablet.SuckSpeed);
                    Tablet.transform.forward = Vector3.Lerp(Tablet.transform.forward, goalFwd, Time.deltaTime * Tablet.SuckSpeed);

                    if ((Tablet.transform.position - targetPos).magnitude < 0.01f)
                    {
                        Tablet.transform.position = targetPos;
                        Tablet.transform.forward = goalFwd;
                        UnityEngine.Debug.Log("Waiting for pickup called back");
                        _state = eState.WaitForPickUpCallback;

                        SoundEffectManager.Instance.OnPlayerPickUpTablet(_stats.Gender);

                        // trigger pick up anim.
                        _brain.Animator.Play(AnimatorCritterStateIds.TabletPickUpId);
                    }
                }
                break;

            case eState.WaitForPickUpCallback:

                Debug.Log("In wait for pickup callback");
                if (Tablet == null ||
                    Tablet.State != eTabletCarryState.Uncarried)
                {
                    Debug.Log("Aborting pick up because tablet in unexpected state.");
                    _tracker.Status = eActorStatus.Cooloff;
                }
                break;

            case eState.WaitForPickUpAnimToFinish:

                // Between OnPickUp and OnStartCarry the tablet is moved onto the pickup locator
                // every frame, until OnStartCarry parents it there.
                Tablet.transform.position = _stats.PickupLocator.transform.position;
                break;

            case eState.PickedUpTablet:

                break;
        }
    }
    void IState.OnEnter(object data)
    {
        SoundEffectManager.Instance.PlayRoger(_stats.Gender);
        // Animator triggers stay set until consumed, so leftover ones are cleared before this
        // pickup starts.
        _brain.Animator.ResetTrigger("tablet_pickup");
        _brain.Animator.ResetTrigger("tablet_drop");
        _brain.Animator.ResetTrigger("tablet_deposit");

        _state = eState.ApproachTablet;
        _approachTimer = ApproachTimeOut;

        // On a stand the target is 1.8 units along the tablet's forward, at the member's height;
        // otherwise it is 1.8 units from the tablet toward the member on the ground plane.
        if (Tablet.OnStand)
        {
                WalkTarget = Tablet.transform.position + (Tablet.transform.forward * 1.8f);
                WalkTarget.y = _brain.transform.position.y;
            }
        else
        {
            float ignore;
            Vector3 vecFromTablet = U.DirToXZ(Tablet.transform.position, _brain.gameObject.transform.position, out ignore);
            float distance = 1.8f;
            WalkTarget = Tablet.transform.position + (vecFromTablet * distance);
        }
    }
    void IState.OnExit()
    {
        // With no tablet in hand, an uncarried tablet is turned toward the member, given its
        // trigger back and re-added to TriggerSet, and the reference is cleared.
        if (!_stats.IsCarryingTablet)
        {
            _brain.Animator.ResetTrigger("tablet_pickup");
            _brain.Animator.ResetTrigger("tablet_drop");

            if (Tablet != null && Tablet.State != eTabletCarryState.Carried)
            {
                Tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
                var v = _brain.gameObject.transform.position;
                v.y = Tablet.transform.position.y;
                // Matching the look target's height to the tablet's keeps LookAt to a turn about
                // the vertical.
                Tablet.transform.LookAt(v);


                Tablet.TurnOnTrigger();
                MainScript.Main.TriggerSet.Add(Tablet);
            }
            Tablet = null;
        }
        else if (_state == eState.WaitForPickUpAnimToFinish)
        {
            _stats.ForceDropTablet(false);
        }

        // Runs on every exit path.
        MainScript.Main.TriggerSet.RefreshNavbar();
    }

    void IState.OnTop()
    {

    }

    string IState.DebugInfo
    {
        get { return Id + " " + _state.ToString(); }
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public TabletScript Tablet
    {
        get; set;
    }

    internal void OnStartCarry()
    {
        Tablet.gameObject.transform.parent = _stats.PickupLocator.transform;
        Tablet.Animator.Play(Tablet.AnimTabletMoveId);


        // Cooloff here ends the carry task; from now on the tablet moves with the locator as its
        // parent.
        _state = eState.PickedUpTablet;
        _tracker.Status = eActorStatus.Cooloff;

        if (MainScript.Main.JourneyData.IsTutorial)
        {
            MainScript.Main.Island.TryFireTabletTutorialTip();
        }
    }

    internal void OnPickUp()
    {
         // The call is ignored unless the tablet is in place and waiting, so a late or repeated
         // call cannot mark it carried.
         if (_state == eState.WaitForPickUpCallback)
        {
            Tablet.State = eTabletCarryState.Carried;
            _stats.IsCarryingTablet = true;
            _stats.CarriedTablet = Tablet;
            Tablet.Animator.Play(Tablet.AnimTabletPickUpId);
            _state = eState.WaitForPickUpAnimToFinish;
            
        }
    }
}
