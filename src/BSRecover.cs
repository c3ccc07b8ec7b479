/*
 * Holds the actor still for three seconds after entry, then sets the tracker to Awake if it is
 * still Recovering.
 */
using UnityEngine;

public class BSRecover : IState
{
    public const string Id = "recover";

    Brain _brain;
    AITracker _tracker;
    float _countdown;

    public BSRecover(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _tracker = tracker;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        _countdown -= Time.deltaTime;
        // The countdown keeps falling below zero, so if the status becomes Recovering later while
        // this state is active, it turns to Awake on the next frame.
        if (_countdown <= 0 && _tracker.Status == eActorStatus.Recovering)
        {
            _tracker.Status = eActorStatus.Awake;
        }
    }

    public void OnEnter(object data = null)
    {
        Debug.Log("Entered: recover");
        _brain.StandStill();
        _countdown = 3;
    }

    public void OnExit()
    {
        Debug.Log("Exited: recover");
    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
