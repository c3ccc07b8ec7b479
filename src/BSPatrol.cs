/*
 * Walks the actor along the brain's patrol path in three steps: pick a join waypoint, walk to it,
 * then follow the path. A Destination equal to ActorController.ResetPosition is treated as
 * arrival, both at the join point and at each path destination. Progress is kept as a 0-1 value
 * that PathFollower advances according to path type and direction, with -1 marking the end of the
 * path.
 */
using System.Collections.Generic;
using UnityEngine;

public class BSPatrol : IState
{
    public const string Id = "patrol";

    Brain _brain;
    List<Vector3> _pathPoints;
    PathType _pathType;
    GameObject _gameObject;
    ActorController _actorController;

    ePatrolSteps _step;
    Spline _spline;
    int _pointIndex;
    /// <summary>
    /// Position along the path as a 0-1 fraction, converted to and from waypoint indices by
    /// PathFollower.
    /// </summary>
    float _path01;
    bool _reverse;

    public BSPatrol(Brain brain)
    {
        _brain = brain;
        _gameObject = brain.gameObject;
        _actorController = _brain.ActorController;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        switch (_step)
        {
            case ePatrolSteps.FindJoinPoint:
                _pointIndex = PathFollower.FindJoinPoint(_gameObject, _pathPoints);
                _actorController.Destination = _pathPoints[_pointIndex];
                _step = ePatrolSteps.MoveToJoinPoint;
                break;
            case ePatrolSteps.MoveToJoinPoint:
                if (_actorController.Destination == ActorController.ResetPosition)
                {
                    // A stop for any reason other than NotDone only logs a message; the patrol
                    // moves onto the path regardless.
                    if (_actorController.StopReason != ActorController.Reason.NotDone)
                    {
                        Debug.Log("Tried to walk to the path, it didn't really work out.");
                    }

                    _step = ePatrolSteps.FollowPath;
                    _path01 = PathFollower.WaypointToPath01(_pointIndex, _pathPoints.Count);
                }

                break;
            case ePatrolSteps.FollowPath:
                DoFollowPath();
                break;
        }
    }

    private void DoFollowPath()
    {
        if (_actorController.Destination == ActorController.ResetPosition)
        {
            _path01 = PathFollower.NextIndex(_path01, _pathPoints.Count, _pathType, _reverse);
            if (_path01 == -1)
            {
                OnPathEndReached();
                return;
            }

            _actorController.Destination = PathFollower.DestinationFromIndex(_spline, _path01, _pathType == PathType.Loop);
            _pointIndex = PathFollower.Index01ToWaypoint(_path01, _pathPoints.Count);
        }
    }

    /// <summary>
    /// Only PingPong paths change here: the direction flips and progress restarts at the end just
    /// reached, 1 when now reversing and 0 when going forward again.
    /// </summary>
    private void OnPathEndReached()
    {
        if (_pathType == PathType.PingPong)
        {
            _reverse = !_reverse;

            _path01 = 0;

            if (_reverse)
            {
                _path01 = 1;
            }
        }
    }

    public void OnEnter(object data = null)
    {
        Debug.Log("Entered: patrol");
        _step = ePatrolSteps.FindJoinPoint;
        _reverse = false;
        _pathPoints = _brain.PatrolPath;
        Debug.Log("Path points in patrol: "+U.ListToString(_pathPoints));
        _pathType = _brain.PathType;
        // The spline is rebuilt on each entry, so a changed PatrolPath takes effect the next time
        // the state is entered.
        _spline = new Spline(_pathPoints);
    }

    public void OnExit()
    {
        Debug.Log("Exited: patrol");

    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
