/*
 * Makes a critter flee from the player and heal over time, as one state in the Brain's state
 * machine. OnEnter sets the player as the threat and raises speed and animation speed. Update
 * steers away and ticks a heal timer. OnExit restores the default speed and sets animation speed
 * to 1. When the threat is gone or Health equals MaxHealth, Update sets the tracker to Cooloff and
 * switches to the wander state.
 */
using System;
using UnityEngine;

public class BSAvoid : IState
{
    public const string Id = "avoid";

    
    private AvoidSettings _settings;

    private AITracker _tracker;
    private Brain _brain;
    private ActorController _actorController;

    private CharacterController _characterController;
    private Animator _animator;
    private CritterStats _stats;
    /// <summary>
    /// OnEnter does not clear this, so time built up during one flight carries into the next.
    /// </summary>
    private float _regainCounter = 0f;

    private GameObject _thingRunningAwayFrom;

    public BSAvoid(Brain brain, AITracker tracker, AvoidSettings settings)
    {
        _settings = settings;

        _tracker = tracker;
        _brain = brain;
        _actorController = brain.ActorController;
        _characterController = brain.CharacterController;
        _animator = _brain.Animator;
        // Update and OnEnter read health and speed through this field, so the brain's Stats must
        // be a CritterStats; any other type leaves this null.
        _stats = _brain.Stats as CritterStats;
    }

    public string IdForCompare => Id;

    public void Update()
    {
        if (_thingRunningAwayFrom == null || 
            _stats.Health == _stats.MaxHealth)
        {
            _tracker.Status = eActorStatus.Cooloff;
            _brain.ChangeState(BSWander.Id);
        }
        else
        {
            Vector3 dir = _brain.transform.position - _thingRunningAwayFrom.transform.position;
            dir.Normalize();

            // The destination is one unit past the critter, pointing straight away from the
            // threat, and is recomputed every frame.
            _actorController.Destination = _brain.transform.position + dir;
            _regainCounter += Time.deltaTime;
            if(_regainCounter >= _settings.SecondsToGainHP)
            {
                SoundEffectManager.Instance.OnHPRestored();
                int healthGain = _settings.GainAmount;
                healthGain += Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * _settings.GainVariance);
                MainScript.Main.Menus.HUD.FloatNumber(_brain.gameObject, healthGain);
                _stats.Health += healthGain;
                _regainCounter = 0f;
            }
        }
    }
    
    public void OnEnter(object data = null)
    {
        _tracker.Status = eActorStatus.RunAway;
        _thingRunningAwayFrom = MainScript.Main.PlayerObject;

        _actorController.Speed = _stats.MaxSpeed;
        _actorController.RunOverride = true;
        _animator.speed = _stats.AttackAnimSpeedOverride;
    }

    public void OnExit()
    {
        _actorController.Speed = _stats.DefaultSpeed;
        _actorController.RunOverride = false;
        _animator.speed = 1f;
    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
