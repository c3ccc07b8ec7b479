/*
 * Follows a path to the position last given to MoveTo, asking the Pather for a new path from the
 * current position whenever FollowingPathTo reports it is not following one to that target; OnExit
 * clears the pather so no path carries over.
 */
using UnityEngine;

public class BSMove : IState
{
    public const string Id = "move";

    Brain _brain;
    GameObject _gameObject;
    Pather _pather;

    /// <summary>
    /// Stays Vector3.zero until MoveTo is called.
    /// </summary>
    Vector3 _finalDestination;

    public BSMove(Brain brain, NavManager navManager)
    {
        _brain = brain;
        _gameObject = brain.gameObject;
        _pather = new Pather(navManager, _brain.ActorController);
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        if (_pather.FollowingPathTo(_finalDestination, 0))
        {
            _pather.Update();
        }
        else
        {
            _pather.FindPathTo(_gameObject.transform.position, _finalDestination, _brain.Stats.ActorFlag);
        }
    }

    public void OnEnter(object data = null)
    { }

    public void OnExit()
    {
        _pather.Clear();
    }

    public void OnTop()
    { }

    public string DebugInfo
    {
        get { return Id; }
    }

    public Vector3 FinalDestination
    {
        get
        {
            return _finalDestination;
        }
    }

    internal void MoveTo(Vector3 target)
    {
        _finalDestination = target;
    }

    internal void DrawDebug()
    {
        _pather.DrawDebug();
    }
}
