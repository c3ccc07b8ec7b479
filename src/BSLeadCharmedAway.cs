/*
 * Makes a critter flee the player while leading a charmed crew member, held in
 * CharmSettings.CharmTarget, behind it. OnEnter sets the player as the threat, speeds up, and
 * records the crew's position. Update returns to wander if the player or the target is gone;
 * otherwise it steers straight away and watches two timers. Either timer sets the crew's health to
 * 0 and returns to wander. OnExit restores speed and the saved animator speed, sets the crew's
 * tracker to Cooloff and clears CharmTarget, so the charm ends with this state.
 */
using System;
using UnityEngine;

public class BSLeadCharmedAway : IState
{
    public const string Id = "lead_charmed_away";

    
    private CharmSettings _settings;

    private AITracker _tracker;
    private Brain _brain;
    private ActorController _actorController;

    private CharacterController _characterController;
    private Animator _animator;
    private CritterStats _stats;

    private GameObject _thingRunningAwayFrom;
    private float _previousAnimSpeed;


    // The worst crew can do is circle around the same point until it gets tired and teleports back. oh well i guess.
    private float _checkMoveCounter;
    private Vector3 _lastCrewPosition;

    public BSLeadCharmedAway(Brain brain, AITracker tracker, CharmSettings settings)
    {
        _tracker = tracker;
        _brain = brain;
        _actorController = brain.ActorController;
        _characterController = brain.CharacterController;
        _animator = _brain.Animator;
        _stats = _brain.Stats as CritterStats;
        _settings = settings;
    }

    public string IdForCompare => Id;

    public void Update()
    {
        _brain.Optimise.TimeSpentOffScreen = 0; // make sure we don't go off screen and bail.

        if (_thingRunningAwayFrom == null || _settings.CharmTarget == null)
        {
            _tracker.Status = eActorStatus.Cooloff;
            _brain.ChangeState(BSWander.Id);
        }
        else
        {
            Brain crew = _settings.CharmTarget.GetComponent<Brain>();

            // Every GiveUpSecs seconds the crew's position is compared with the last snapshot.
            // With GiveUpSecs at 3, a crew member that moved less than 0.5 units in those 3
            // seconds counts as stuck and is killed.
            if(_checkMoveCounter > _settings.GiveUpSecs)
            {
                if ((_lastCrewPosition - crew.transform.position).magnitude < 0.5f)
                {
                    crew.Stats.Health = 0;
                    _tracker.Status = eActorStatus.Cooloff;
                    _brain.ChangeState(BSWander.Id);
                    return;
                }
                _lastCrewPosition = crew.transform.position;
                _checkMoveCounter = 0;
            }

            _checkMoveCounter += Time.deltaTime;

            Vector3 dir = _brain.transform.position - _thingRunningAwayFrom.transform.position;
            float dist = dir.magnitude;
            dir.Normalize();
            
            // Time spent beyond DeathRadius adds to DeathCounter. That counter lives in the shared
            // settings, is reset only in OnEnter, and is not cleared when the critter comes back
            // inside the radius, so separate stretches outside add up.
            if (dist > _settings.DeathRadius)
            {
                _settings.DeathCounter += Time.deltaTime;
                if (_settings.DeathCounter > _settings.OffScreenDeathTimeSecs)
                {
                    crew.Stats.Health = 0;
                    _tracker.Status = eActorStatus.Cooloff;
                    _brain.ChangeState(BSWander.Id);
                    return;
                }
            }

            _actorController.Destination = _brain.transform.position + dir;
        }
    }

    public void OnEnter(object data = null)
    {
        _tracker.Status = eActorStatus.RunAway;
        _thingRunningAwayFrom = MainScript.Main.PlayerObject;

        _actorController.Speed = _stats.MaxSpeed;
        _actorController.RunOverride = true;
        // Saved so that OnExit restores whatever speed the animator had before, rather than 1.
        _previousAnimSpeed = _animator.speed;
        _animator.speed = _stats.AttackAnimSpeedOverride;

        _settings.DeathCounter = 0;
        _checkMoveCounter = 0;
        // CharmTarget is dereferenced here, so it must be set before this state is entered.
        _lastCrewPosition = _settings.CharmTarget.transform.position;
    }

    public void OnExit()
    {
        _actorController.Speed = _stats.DefaultSpeed;
        _actorController.RunOverride = false;
        _animator.speed = _previousAnimSpeed;

        if(_settings.CharmTarget != null)
        {
            Brain crew = _settings.CharmTarget.GetComponent<Brain>();
            crew.Tracker.Status = eActorStatus.Cooloff;
        }
        _settings.CharmTarget = null;
    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
