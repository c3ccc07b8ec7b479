/*
 * Moves the owner back and forth between two points on a line through where it stood on entry,
 * resting between legs. OnEnter places PointA and PointB _lineDistance to either side along the
 * object's right axis, pulls each one in if a raycast hits the steer mask, and then starts walking
 * to A. The State setter issues each move or stand-still order to the ActorController. Update
 * waits for the controller's destination to go back to ResetPosition, rests RestTime seconds, and
 * then heads for the other end. While resting, a random countdown plays idle sounds for non-crew
 * owners.
 */
using UnityEngine;
using System;

public class BSWanderLine : IState
{
    public const string Id = "wander_line";

    private enum eWanderLineState
    {
        WalkToA,
        WalkToB,
        Rest
    }

    private const float IdleSoundMin = 5.0f;
    private const float IdleSoundMax = 30.0f;
    private const float RestTime = 5.0f;

    private Brain _brain;
    private AITracker _tracker;
    private GameObject _gameObject;
    private ActorController _actorController;

    private float _idleCountDown;
    private Vector3 _destination;

    /// <summary>
    /// Holds which end was targeted last. Once in Rest, _state no longer says this, and Update
    /// needs it to pick the opposite end.
    /// </summary>
    private eWanderLineState _mostRecentlyWalkedTo;
    private eWanderLineState _state;

    private float _restCounter;
    private NavNode _wanderNode;
    /// <summary>
    /// Half-length of the line: each end point starts this far from the entry position.
    /// </summary>
    private float _lineDistance = 5.0f;

    public BSWanderLine(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _tracker = tracker;
        _gameObject = _brain.gameObject;
        _actorController = _brain.ActorController;
        ResetIdleSoundCounter();
    }

    public string IdForCompare { get { return Id; } }

    public Vector3 PointA { get; set; }
    public Vector3 PointB { get; set; }

    /// <summary>
    /// Assigning State has side effects, so assign it only to change behaviour. Walk states set the
    /// destination. Rest zeroes the rest timer, stops the body and clears the destination to
    /// ResetPosition.
    /// </summary>
    eWanderLineState State
    {
        get { return _state; }
        set
        {
            _state = value;

            switch (_state)
            {
                case eWanderLineState.WalkToA:
                    _mostRecentlyWalkedTo = eWanderLineState.WalkToA;
                    _actorController.Destination = PointA;
                    break;
                case eWanderLineState.WalkToB:
                    _mostRecentlyWalkedTo = eWanderLineState.WalkToB;
                    _actorController.Destination = PointB;
                    break;
                case eWanderLineState.Rest:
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
        // The float overload of Random.Range includes both ends, so the next idle sound comes 5 to
        // 30 seconds later.
        _idleCountDown = UnityEngine.Random.Range(IdleSoundMin,IdleSoundMax);
    }

    public void Update()
    {
        switch (_state)
        {
            case eWanderLineState.WalkToA:
                // A destination back at ResetPosition is treated as the end of the leg, so the
                // owner switches to resting.
                if (_actorController.Destination == ActorController.ResetPosition)
                {
                    State = eWanderLineState.Rest;
                }
                break;
            case eWanderLineState.WalkToB:
                if (_actorController.Destination == ActorController.ResetPosition)
                {
                    State = eWanderLineState.Rest;
                }
                break;
            case eWanderLineState.Rest:
                _restCounter += Time.deltaTime;
                // The check is strictly greater than, so with RestTime 5 the owner rests for the
                // first frame past five seconds.
                if (_restCounter > RestTime)
                {
                    // Alternates ends. After walking to A the next leg targets B, and after
                    // walking to B it targets A.
                    if (_mostRecentlyWalkedTo == eWanderLineState.WalkToA)
                    {
                        State = eWanderLineState.WalkToB;
                    }
                    else
                    {
                        State = eWanderLineState.WalkToA;
                    }
                }
                // The idle countdown only runs while resting, so walking delays the next idle
                // sound.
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
        // Example: an owner at the origin whose right axis is +X gets PointA (5,0,0) and PointB
        // (-5,0,0) before any raycast trims them.
        PointA = (_gameObject.transform.position + (_gameObject.transform.right * _lineDistance));
        PointB = (_gameObject.transform.position + (_gameObject.transform.right * -_lineDistance));
        
        Vector3 vec = PointA - _gameObject.transform.position;
        float distance = vec.magnitude;
        vec.Normalize();
        // The ray starts at the body centre, but its length is measured from the transform
        // position. This keeps the ray off the floor.
        Vector3 rayOrigin = _gameObject.transform.position + _brain.Stats.BodyCenterOffset;
        Ray ray = new Ray(rayOrigin, vec);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance, MainScript.Main.SteerMask))
        {
            // Stops the end point one approach radius short of the hit, measured from the ray
            // origin. Example: a hit 3 units away with radius 0.5 gives a point 2.5 units out.
            PointA = rayOrigin + (vec * (hit.distance - _brain._approachRadius.Radius));
        }
        
        vec = PointB - _gameObject.transform.position;
        distance = vec.magnitude;
        vec.Normalize();
        ray = new Ray(rayOrigin, vec);
        if (Physics.Raycast(ray, out hit, distance, MainScript.Main.SteerMask))
        {
            PointB = rayOrigin + (vec * (hit.distance - _brain._approachRadius.Radius));
        }
        // Set last so that the first walk uses the already trimmed PointA.
        State = eWanderLineState.WalkToA;
    }

    public void OnExit()
    { 
    }

    public void OnTop()
    { 
    }

    public string DebugInfo { get { return Id; } }
}
