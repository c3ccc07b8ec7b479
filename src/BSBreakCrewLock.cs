/*
 * Drives a crew member to a crew lock and plays the cutscene that opens it. OnEnter saves and
 * disables steering, makes the member unhittable, drops any tablet, asks for a camera push when
 * the player is near the target, and builds a cutscene for the lock's type. Update then walks the
 * member to ApproachTarget, teleporting it with particle effects if the walk takes longer than
 * MaxApproachTime seconds, runs the cutscene, and opens the lock once the cutscene finishes. A
 * separate tween, started by ScaleTool, scales the tool on every frame alongside these states.
 * OnExit restores steering and hittability and clears the camera push.
 */
using UnityEngine;

public class BSBreakCrewLock : IState
{
    public const string Id = "break_lock";
    private enum eState
    {
        Approach,
        ApproachTimedOut,
        RunOpenCutscene,
    }
    
    /// <summary>
    /// Animator state hashes for the dig, lock and bridge animations used by the cutscenes,
    /// computed once per instance.
    /// </summary>
    public int AnimDigInId = Animator.StringToHash("hands_free.dig_in");
    public int AnimDigOutId = Animator.StringToHash("hands_free.dig_out");
    public int AnimLockInId = Animator.StringToHash("hands_free.lock_in");
    public int AnimLockOutId = Animator.StringToHash("hands_free.lock_out");
    public int AnimBridgeInId = Animator.StringToHash("hands_free.bridge_in");
    public int AnimBridgeOutId = Animator.StringToHash("hands_free.bridge_out");
    
    private AITracker _tracker;    
    private Brain _brain;
    private CrewStats _stats;
    private ActorController _actorController;

    private Animator _animator;

    /// <summary>
    /// Seconds the walk may take before Update gives up and teleports the member.
    /// </summary>
    public readonly float MaxApproachTime = 4.5f;
    private float _approachCount;

    private GameObject _gameObject;
    /// <summary>
    /// Object scaled by the tool tween; it starts as the member's shovel and is replaced by
    /// whatever object ScaleTool is given.
    /// </summary>
    GameObject _tool;
    private Tween _toolScaleTween;
    /// <summary>
    /// Steering state saved in OnEnter and put back in OnExit.
    /// </summary>
    bool _wasSteeringEnabled;

    CutSceneOps.CutScene OpenLockCutscene;

    eState _state;
    
    public Vector3 ApproachTarget { get; set; }

    public CrewLock CrewLock { get; set; }

    public BSBreakCrewLock(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _tracker = tracker;
        _actorController = _brain.ActorController;
        _animator = _brain.Animator;
        _gameObject = _brain.gameObject;

        _stats = _brain.Stats as CrewStats;
        _tool = _stats.Shovel;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        // Hittability is forced off on every frame while this state runs, not only in OnEnter.
        _brain.HitMeta.CanBeHit = false;
        UpdateShovelScale();
        switch (_state)
        {
            case eState.Approach:

                _actorController.Destination = ApproachTarget;
                // Being within 0.3 units on the ground plane counts as arrived, and the member is
                // snapped exactly onto the target before the cutscene.
                if (U.NearXZ(_brain.gameObject.transform.position, ApproachTarget, 0.3f))
                {
                    _gameObject.transform.position = ApproachTarget;
                    _state = eState.RunOpenCutscene;
                }
                else if (_approachCount > MaxApproachTime)
                {
                    _state = eState.ApproachTimedOut;
                    // reset here so we can use this state to perform the cutscene next frame.
                    _approachCount = 0;
                }

                // Frame time is added after the checks, so the timeout fires on the first frame
                // after the count passes 4.5 seconds.
                _approachCount += Time.deltaTime;

                break;
            case eState.ApproachTimedOut:
                // Appear effects play at both ends of the jump: where the member was and where it
                // lands.
                ParticleEffectManager.Instance.Play(eParticleEffect.Appear, _gameObject.transform.position, true);
                ParticleEffectManager.Instance.Play(eParticleEffect.Appear, ApproachTarget, true);

                _gameObject.transform.position = ApproachTarget;
                _state = eState.RunOpenCutscene;
                break;
            
            case eState.RunOpenCutscene:
                OpenLockCutscene.Update();
                // After the cutscene finishes, the lock is opened and the status is set to
                // Cooloff.
                if (OpenLockCutscene.IsFinished)
                {
                    Debug.Log("OPEN YAY");
                        CrewLock.OpenLock();
                        _brain.Tracker.Status = eActorStatus.Cooloff;
                }

                break;
        }
    }

    void UpdateShovelScale()
    {
        if (_toolScaleTween == null)
        {
            return;
        }

        _toolScaleTween.Update(Time.deltaTime);
        var scale = _toolScaleTween.Value;
        // Clamped to at least 0.001 so the tool's scale never reaches zero; a tween toward 0
        // leaves it at 0.001.
        scale = Mathf.Max(0.001f, scale);
        _tool.transform.localScale = new Vector3(scale, scale, scale);
        
        if (_toolScaleTween.IsFinished())
        {
            // Clearing the tween ends the scaling, and the tool keeps its last scale.
            _toolScaleTween = null;
        }
    }

    public void OnEnter(object data = null)
    {
        SoundEffectManager.Instance.PlayRoger(_stats.Gender);
        _wasSteeringEnabled = _brain.ActorController.SteeringEnabled;
        _brain.ActorController.SteeringEnabled = false;
        _brain.HitMeta.CanBeHit = false;
        _stats.ForceDropTablet(false);
        MoveToApproach();

        CrewLock.BeingOpened = true;
        _tracker.Status = eActorStatus.OpeningCrewLock;
        // Each lock type gets its own list of ops, which run in order; OpenCrewLock is the op that
        // acts on the lock partway through.
        if (CrewLock.LockType == eCrewLockType.Standard)
        {
            OpenLockCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
            {
                new CutSceneOps.Animate(_animator, AnimDigInId),
                new CutSceneOps.Wait(5f),
                new CutSceneOps.OpenCrewLock(CrewLock),
                new CutSceneOps.Animate(_animator, AnimDigOutId),
            });
        }
        else if (CrewLock.LockType == eCrewLockType.Chest)
        {
            OpenLockCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
            {
                new CutSceneOps.RotateToXZ(_gameObject, CrewLock.gameObject),
                new CutSceneOps.Animate(_animator, AnimLockInId),
                new CutSceneOps.Wait(3),
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnChestOpen),
                new CutSceneOps.Wait(0.032f),
                new CutSceneOps.Animate(_animator, AnimLockOutId, false),
                new CutSceneOps.Wait(0.5f),
                new CutSceneOps.OpenCrewLock(CrewLock),
                new CutSceneOps.Wait(1.6f)
            });
        }
        else if (CrewLock.LockType == eCrewLockType.Bridge)
        {

            // The wait after the bridge opens grows with the piece count: 5 pieces at 0.25 seconds
            // each give 4 * 0.25 - 0.3 = 0.7 seconds, while a single piece gives -0.3, which is
            // raised to the 0.1 minimum.
            float delay = Mathf.Max(0.1f, (CrewLock.BridgePiecesList.Length - 1) * CrewLock.SecsPerBridgePiece - 0.3f);
            OpenLockCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
            {
                new CutSceneOps.RotateToXZ(_gameObject, CrewLock.gameObject),
                new CutSceneOps.Animate(_animator, AnimBridgeInId),
                new CutSceneOps.Wait(0.3f),
                new CutSceneOps.OpenCrewLock(CrewLock),
                new CutSceneOps.Wait(delay),
                new CutSceneOps.Animate(_animator, AnimBridgeOutId),
                new CutSceneOps.ActivateComponent(CrewLock),
                new CutSceneOps.ClearTrigger(_gameObject)
            });
        }
    }

    private void MoveToApproach()
    {
        // A push is requested only when the player is within 2 units of the target on the ground
        // plane.
        if (U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, ApproachTarget) <= 2f)
        {
            // TryNewLockPushCode picks between two pushes: a sphere push centred on the target, or
            // a directional push.
            if (!(MainScript.Main.TryNewLockPushCode))
            {
                MainScript.Main.CameraController.PushData.SpherePush(ApproachTarget, 2f, 1.0f);
            }
            else
            {
                // The push point is the player's position moved a further half of the
                // crew-to-player offset away from the crew member, with height dropped; crew at
                // (0,0,0) and player at (2,0,0) give (3,0,0).
                Vector3 pushPos = MainScript.Main.PlayerScript.transform.position - _gameObject.transform.position;
                pushPos.y = 0.0f;
                pushPos = MainScript.Main.PlayerScript.transform.position + (pushPos * 0.50f);

                Vector3 distDir = MainScript.Main.PlayerScript.transform.position - _gameObject.transform.position;
                distDir.y = 0.0f;
                distDir.Normalize();

                // Crossing the flat crew-to-player direction with up and negating the result gives
                // the horizontal perpendicular; a direction along +X yields -Z.
                Vector3 dir = Vector3.Cross(distDir, Vector3.up) * -1;

                MainScript.Main.CameraController.PushData.VectorPush(
                    pushPos, 
                    dir, 
                    MainScript.Main.PlayerScript.Movement.SprintSpeed,
                    3.0f,
                    1.25f);
            }

        }

        // Restarting the walk here resets the timeout count, so each entry gets the full
        // MaxApproachTime.
        _state = eState.Approach;
        _approachCount = 0;
    }

    public void OnExit()
    {
        _brain.ActorController.SteeringEnabled = _wasSteeringEnabled;
        Debug.Log("Crew member leaving crew lock state");
        _brain.HitMeta.CanBeHit = true;

        // Clears any camera push requested by MoveToApproach, whichever branch set it.
        MainScript.Main.CameraController.PushData.SetToEmpty();

    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return Id; }
    }

    /// <summary>
    /// UpdateShovelScale applies this tween from Update, so the scaling only advances while this
    /// state is being updated.
    /// </summary>
    internal void ScaleTool(float startScale, float endScale, float timeToScale, GameObject tool)
    {
        _tool = tool;
        _toolScaleTween = new Tween(startScale, endScale, timeToScale);
    }

    public void HammerEffect()
    {
        // The smoke plays at the lock's HammerSmokeOffset object, not at the crew member.
        ParticleEffectManager.Instance.Play(eParticleEffect.Hammer, CrewLock.HammerSmokeOffset.transform.position, false);
    }

}
