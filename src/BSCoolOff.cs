/*
 * Holds a critter in cooloff until a countdown runs out, then sets the tracker status to Awake,
 * but only if nothing else has changed the status from Cooloff meanwhile.
 */
using UnityEngine;

public class BSCoolOff : IState
{
    public const string Id = "cooloff";
    
    Brain _brain;
    AITracker _tracker;
    float _countdown;

    public BSCoolOff( Brain brain, AITracker tracker )
    {
        _brain = brain;
        _tracker = tracker;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public void Update()
    {
        _countdown -= Time.deltaTime;
        if( _countdown <= 0 )
        {
            if( _tracker.Status == eActorStatus.Cooloff )
            {
                //could have been changed.
                _tracker.Status = eActorStatus.Awake;
            }
        }
    }
    
    public void OnEnter( object data = null )
    {
        // Starting at zero, the first Update already finds the countdown expired.
        _countdown = 0;
    }

    public void OnExit()
    {}
    
    public void OnTop()
    {}

    public string DebugInfo
    {
        get { return Id;; }
    }
}
