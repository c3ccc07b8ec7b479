using UnityEngine;

/// <summary>
/// Walks a crew member or critter toward its Destination with its CharacterController, turning to
/// face the way it goes and sliding along walls on the steer mask. On arrival the Destination goes
/// back to ResetPosition, which is how the states know a walk is over. The brain runs ManualUpdate
/// once a frame; a disabled controller leaves the actor alone.
/// </summary>
public class ActorController : MonoBehaviour
{
    public enum Reason
    {
        /// <summary>Still walking, or never sent anywhere.</summary>
        NotDone,
        TargetReached,
        /// <summary>Stopped by a wall straight ahead.</summary>
        Avoidance,
    }

    /// <summary>
    /// Far below the world. As a Destination it means "no target, stand still"; pooled objects and
    /// effects are parked here when not in use.
    /// </summary>
    public static readonly Vector3 ResetPosition = new Vector3(0f, -10000f, 0f);

    /// <summary>
    /// Closer than this on the XZ plane counts as arrived.
    /// </summary>
    const float ArriveDistance = 0.1f;
    /// <summary>
    /// How far ahead steering looks for walls.
    /// </summary>
    const float SteerLookAhead = 1.5f;

    Vector3 _destination = ResetPosition;
    CharacterController _characterController;
    StatsParent _stats;
    Brain _brain;

    StateMachine _aiStates;
    IState _followState;

    Vector3 _steerDir;
    bool _steerHit;
    Vector3 _steerHitPoint;

    /// <summary>
    /// Walking speed in units per second; starts at the stats' DefaultSpeed.
    /// </summary>
    public float Speed { get; set; }

    /// <summary>
    /// Slide along walls on MainScript.SteerMask instead of walking into them.
    /// </summary>
    public bool SteeringEnabled { get; set; }

    /// <summary>
    /// When set, the animator speed while walking is RunAnimValue rather than the walking speed as
    /// a fraction of MaxSpeed.
    /// </summary>
    public bool RunOverride { get; set; }
    public float RunAnimValue { get; set; }

    /// <summary>
    /// The destination before the last one, drawn with the steering gizmos.
    /// </summary>
    public Vector3 DebugPreviousDestination { get; set; }

    /// <summary>
    /// Why the last walk ended; NotDone again as soon as a new destination is given.
    /// </summary>
    public Reason StopReason { get; private set; }

    public Vector3 Destination
    {
        get { return _destination; }
        set
        {
            _destination = value;
            if (value != ResetPosition)
            {
                StopReason = Reason.NotDone;
            }
        }
    }

    public CharacterController CharacterController { get { return _characterController; } }

    /// <summary>
    /// Height of the body centre above the feet.
    /// </summary>
    public float BodyCenterY { get { return _characterController.center.y; } }

    /// <summary>
    /// XZ distance left to the destination; 0 when standing still.
    /// </summary>
    public float RemainingDistance
    {
        get
        {
            if (_destination == ResetPosition)
            {
                return 0f;
            }
            return U.DistanceXZ(transform.position, _destination);
        }
    }

    void Awake()
    {
        _characterController = GetComponent<CharacterController>();
        _stats = GetComponent<StatsParent>();
        _brain = GetComponent<Brain>();
        Speed = _stats.DefaultSpeed;
        SteeringEnabled = true;
        RunAnimValue = 1f;
    }

    /// <summary>
    /// While this follow state is current the follow state owns the destination (the leader), so
    /// reaching it does not end the walk.
    /// </summary>
    public void RegisterFollowState(StateMachine aiStates, IState followState)
    {
        _aiStates = aiStates;
        _followState = followState;
    }

    bool IsFollowing { get { return _aiStates != null && _aiStates.Current == _followState; } }

    public void ManualUpdate()
    {
        if (!enabled)
        {
            return;
        }

        Vector3 motion = Vector3.zero;
        float movedSpeed = 0f;
        _steerHit = false;

        if (_destination != ResetPosition)
        {
            Vector3 toTarget = _destination - transform.position;
            toTarget.y = 0f;
            float distance = toTarget.magnitude;
            float step = Speed * Time.deltaTime;

            if (distance <= Mathf.Max(ArriveDistance, step) && !IsFollowing)
            {
                // The last step lands on the spot.
                motion = toTarget;
                movedSpeed = Time.deltaTime > 0f ? distance / Time.deltaTime : 0f;
                Stop(Reason.TargetReached);
            }
            else if (distance > 0f)
            {
                Vector3 dir = toTarget / distance;
                if (SteeringEnabled && !Steer(ref dir))
                {
                    Stop(Reason.Avoidance);
                }
                else
                {
                    step = Mathf.Min(step, distance);
                    motion = dir * step;
                    movedSpeed = Speed;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * _stats.RotationSpeed);
                }
            }
        }

        motion.y -= MainScript.Main.ActorGravity * Time.deltaTime;
        if (_characterController.enabled)
        {
            _characterController.Move(motion);
        }

        UpdateAnimator(movedSpeed);
    }

    void Stop(Reason reason)
    {
        _destination = ResetPosition;
        StopReason = reason;
    }

    /// <summary>
    /// Standing still shows 0; walking shows RunAnimValue under RunOverride, else the speed as a
    /// fraction of MaxSpeed.
    /// </summary>
    void UpdateAnimator(float movedSpeed)
    {
        float value = 0f;
        if (movedSpeed > 0f)
        {
            value = RunOverride ? RunAnimValue : Mathf.Clamp01(movedSpeed / _stats.MaxSpeed);
        }
        _brain.Animator.SetFloat(AnimatorParamIds.SpeedId, value);
    }

    /// <summary>
    /// Looks ahead from the body centre; a wall turns dir along its face. False when the wall is
    /// straight ahead and there is no side to slide to.
    /// </summary>
    bool Steer(ref Vector3 dir)
    {
        _steerDir = dir;
        Vector3 origin = transform.position + new Vector3(0f, BodyCenterY, 0f);
        RaycastHit hit;
        if (!Physics.Raycast(origin, dir, out hit, SteerLookAhead, (int)MainScript.Main.SteerMask))
        {
            return true;
        }

        _steerHit = true;
        _steerHitPoint = hit.point;

        Vector3 normal = hit.normal;
        normal.y = 0f;
        normal.Normalize();
        Vector3 slide = dir - normal * Vector3.Dot(dir, normal);
        slide.y = 0f;
        if (slide.sqrMagnitude < 0.01f)
        {
            return false;
        }

        dir = slide.normalized;
        _steerDir = dir;
        return true;
    }

    /// <summary>
    /// Green to the destination, grey to the previous one, the look-ahead ray yellow (red with the
    /// wall it hit).
    /// </summary>
    public void DrawSteeringGizmos(Vector3 origin)
    {
        if (_destination != ResetPosition)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(origin, new Vector3(_destination.x, origin.y, _destination.z));
        }

        Gizmos.color = Color.gray;
        Gizmos.DrawLine(origin, new Vector3(DebugPreviousDestination.x, origin.y, DebugPreviousDestination.z));

        Gizmos.color = _steerHit ? Color.red : Color.yellow;
        Gizmos.DrawLine(origin, origin + _steerDir * SteerLookAhead);
        if (_steerHit)
        {
            Gizmos.DrawWireSphere(_steerHitPoint, 0.2f);
        }
    }
}
