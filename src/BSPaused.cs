/*
 * Idle state whose only effect is setting the tracker to Paused on entry; its IState members are
 * implemented explicitly, so they can only be reached through an IState reference.
 */
using UnityEngine;

public class BSPaused : IState
{
    public const string Id = "pause";

    GameObject _critter;
    Brain _brain;
    AITracker _tracker;
    Animator _animator;
    CritterStats _stats;
    ParticleEffectManager _particleEffectManager;
    ActorController _actorController;
    
    public BSPaused(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _stats = brain.Stats as CritterStats;
        _actorController = brain.ActorController;
    }

    #region IState implementation
    void IState.Update ()
    { }

    void IState.OnEnter (object data)
    {
        _tracker.Status = eActorStatus.Paused;
    }

    void IState.OnExit ()
    { }

    void IState.OnTop ()
    { }

    /// <summary>
    /// Returns an empty string rather than the Id that IdForCompare gives.
    /// </summary>
    string IState.DebugInfo {
        get { return string.Empty; }
    }
    #endregion

    public string IdForCompare { get { return Id; } }
}
