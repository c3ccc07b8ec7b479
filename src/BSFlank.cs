using UnityEngine;

/// <summary>
/// Flank state: while the player's slash lasts (WaitTime), runs round to whichever side of the
/// target it is already on, keeping its distance, then cools off.
/// </summary>
public class BSFlank : IState
{
    public const string Id = "flank";

    Brain _brain;
    ActorController _actorController;

    /// <summary>
    /// Set by the caller right after entry; OnExit resets it to zero.
    /// </summary>
    public float WaitTime { get; set; }

    /// <summary>
    /// What to get round, set by the caller right after entry.
    /// </summary>
    public GameObject Target { get; set; }

    public BSFlank( Brain brain )
    {
        _brain = brain;
        _actorController = brain.ActorController;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public void Update()
    {
        WaitTime -= Time.deltaTime;
        if( WaitTime <= 0 || Target == null )
        {
            _brain.Tracker.Status = eActorStatus.Cooloff;
            return;
        }

        Vector3 fromTarget = _brain.transform.position - Target.transform.position;
        fromTarget.y = 0;
        Vector3 side = Target.transform.right;
        if( Vector3.Dot( fromTarget, side ) < 0 )
        {
            side = -side;
        }
        _actorController.Destination = Target.transform.position + side * fromTarget.magnitude;
    }

    public void OnEnter( object data = null )
    {
        _brain.Tracker.Status = eActorStatus.Flank;
    }

    public void OnExit()
    {
        WaitTime = 0f;
    }

    public void OnTop()
    {}

    public string DebugInfo
    {
        get { return Id; }
    }
}
