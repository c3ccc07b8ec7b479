/*
 * Walks the owner around a square. Each leg turns the walk direction 90 degrees about world up and
 * moves the target WalkDistance further, with RestTime pauses between legs. OnEnter takes the walk
 * direction from the flattened forward vector, puts the target at the current position, and starts
 * in Rest. Update ends a walk leg for any of three reasons: the controller's destination returns
 * to ResetPosition, the leg takes more than 1.5 times the estimated walk time, or the owner moves
 * less than MinDistMove during an AbandonTime sample. Idle sounds play only while resting, as in
 * the line wander.
 */
using System;
using UnityEngine;

public class BSWanderSquare : IState
{
    public const string Id = "wander_square";

    public const float WalkDistance = 5.0f;
    public const float RestTime = 3.0f;

    private const float IdleSoundMin = 5.0f;
    private const float IdleSoundMax = 30.0f;

    /// <summary>
    /// Sampling interval for the stuck check. Every 0.16 seconds, the distance moved since the last
    /// sample is compared with MinDistMove.
    /// </summary>
    private const float AbandonTime = 0.16f;
    private const float MinDistMove = 0.1f;

    private enum eWanderSquareState
    {
        Walk,
        Rest
    }

    private Brain _brain;
    private AITracker _tracker;
    private GameObject _gameObject;
    private ActorController _actorController;

    private float _idleCountDown;

    private eWanderSquareState _state = eWanderSquareState.Rest;
    private Vector3 _destination = Vector3.zero;
    private Vector3 walkDir;
    /// <summary>
    /// A 90 degree turn about world up. Four turns bring walkDir back to where it started, which
    /// closes the square.
    /// </summary>
    private Quaternion _rotator = Quaternion.AngleAxis(90, Vector3.up);
    private float _restCounter;
    private float _estimatedTimeToWalk;
    private float _timeCounter;
    private NavNode _wanderNode;

    private Vector3 _lastPos;
    private float _abandonMove;

    public BSWanderSquare(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _tracker = tracker;
        _gameObject = _brain.gameObject;
        _actorController = _brain.ActorController;
        // The speed is read once, at construction. Example: Speed 2 gives an estimate of 2.5
        // seconds per 5 unit leg.
        _estimatedTimeToWalk = WalkDistance / _actorController.Speed;
        ResetIdleSoundCounter();
    }

    public string IdForCompare { get { return Id; } }

    eWanderSquareState State
    {
        get { return _state; }
        set
        {
            _state = value;

            switch (_state)
            {
                case eWanderSquareState.Walk:
                    // The direction turns before the target advances. A forward vector of +Z
                    // therefore makes the first leg head along +X.
                    walkDir = _rotator * walkDir;
                    _destination += walkDir * WalkDistance;
                    // The raycast aims at the freshly computed _destination.
                    Vector3 vec = _destination - _gameObject.transform.position;
                    float distance = vec.magnitude;
                    vec.Normalize();
                    Vector3 rayOrigin = _gameObject.transform.position + _brain.Stats.BodyCenterOffset;
                    Ray ray = new Ray(rayOrigin, vec);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, distance, MainScript.Main.SteerMask))
                    {
                        // When blocked, the step is undone, so the target goes back to the
                        // previous corner. The next leg then turns again and tries the next side
                        // from there.
                        _destination += walkDir * -WalkDistance;
                        _actorController.Destination = _destination;
                        // Restarts the leg timer that Update uses for the time-based give-up.
                        _timeCounter = 0.0f;
                        break;
                    }

                    _actorController.Destination = _destination;
                    _timeCounter = 0.0f;
                    break;
                case eWanderSquareState.Rest:
                    _restCounter = 0;
                    _brain.StandStill();
                    _actorController.Destination = ActorController.ResetPosition;
                    break;
                default:
                    break;
            }
        }
    }

    public void ResetIdleSoundCounter()
    {
        _idleCountDown = UnityEngine.Random.Range(IdleSoundMin,IdleSoundMax);
    }

    public void Update()
    {
        switch (State)
        {
            case eWanderSquareState.Walk:
                _timeCounter += Time.deltaTime;
                // Gives a 50 percent margin. Example: a 2.5 second estimate gives up after 3.75
                // seconds.
                bool hasStuckDistance = _timeCounter >= _estimatedTimeToWalk * 1.5f;
				
				_abandonMove += Time.deltaTime;
                if (_abandonMove >= AbandonTime)
                {
                    _abandonMove = 0.0f;
                    // The distance moved during the last sample interval, not a rate per second.
                    float moveSpeed = Vector3.Distance(_lastPos, _gameObject.transform.position);
                    if (moveSpeed < MinDistMove)
                    {
                        _restCounter = 0;
                        State = eWanderSquareState.Rest;
                        // Returns at once so the later check cannot assign State a second time in
                        // the same frame.
                        return;
                    }
                    else
                    {
                        _lastPos = _gameObject.transform.position;
                    }
                }
                if (_actorController.Destination == ActorController.ResetPosition || hasStuckDistance)
                {
                    State = eWanderSquareState.Rest;
                }
                break;
            case eWanderSquareState.Rest:
                _restCounter += Time.deltaTime;
                if (_restCounter > RestTime)
                {
                    // Resets the stuck-check baseline before walking, so the first sample only
                    // measures movement from the start of the new leg.
                    _abandonMove = 0.0f;
                    _lastPos = _gameObject.transform.position;
                    State = eWanderSquareState.Walk;
                }
                _idleCountDown -= Time.deltaTime;
                if (_idleCountDown < 0)
                {
                    if (!_brain.IsCrew && SoundEffectManager.Instance)
                    {
                        CritterStats critterStats = _gameObject.GetComponent<CritterStats>();
                        SoundEffectManager.Instance.PlayIdle(_gameObject, critterStats,_brain.DistanceToPlayer);
                    }
                    ResetIdleSoundCounter();
                }
                break;
        }
    }
	
	public void OnEnter(object data = null)
    {
        _abandonMove = 0.0f;
        _restCounter = 0;
        walkDir = _gameObject.transform.forward;
        // Flattening keeps the square horizontal even if the object is tilted. Normalizing then
        // makes each leg exactly WalkDistance long.
        walkDir.y = 0;
        walkDir.Normalize();
        _destination = _gameObject.transform.position;
        // Starting in Rest delays the first leg by RestTime.
        State = eWanderSquareState.Rest;
    }

    public void OnExit()
    {
    }

    public void OnTop()
    {
    }

    public string DebugInfo { get { return Id; } }
}
