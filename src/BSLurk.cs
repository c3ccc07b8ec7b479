/*
 * Keeps the actor standing still and, at a fixed interval, checks whether the target is visible
 * and within AttackRange; if it is and the actor can be hit, it sets the tracker to Special and
 * moves the brain to the "charge" state.
 */
using UnityEngine;

public class BSLurk : IState
{
    public const string Id = "lurk";

    AITracker _tracker;
    Brain _brain;
    ActorController _actorController;
    Animator _animator;

    float _lurkCheck;
    LurkSettings _settings;

    public BSLurk(Brain brain, AITracker tracker, LurkSettings settings)
    {
        _brain = brain;
        _tracker = tracker;
        _actorController = _brain.ActorController;
        _animator = _brain.Animator;
        _settings = settings;
    }

    public string IdForCompare { get { return Id; } }
    public void Update()
    {
        // The timer resets even when nothing is visible, so with LurkDistanceCheckSecs at 0.5 a
        // check runs roughly every half second whatever the outcome.
        if (_lurkCheck > _settings.LurkDistanceCheckSecs)
        {
            _lurkCheck = 0;
            if (!_brain.Sight.CanSee)
            {
                return;
            }

            float dist = (_brain.Sight.LastSeenLocation - _brain.gameObject.transform.position).magnitude;

            if (dist < _settings.AttackRange && _brain.HitMeta.CanBeHit)
            {
                _tracker.Status = eActorStatus.Special;
                _brain.MoveToState("charge");
            }
        }
        else
        {
            _lurkCheck += Time.deltaTime;
        }
    }

    public void OnEnter(object data = null)
    {
        _brain.StandStill();
        _lurkCheck = 0;
    }

    public void OnExit()
    {

    }

    public void OnTop()
    {
        
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
