/*
 * Chases the player by setting the ActorController destination to the player's position on every
 * Update while the player is in sight; out of sight, the last destination stays. Entering forces
 * running at the stats' maximum speed and, for Dodo critters only, turns on the angry animation
 * and particles; exiting restores default speed and undoes the angry effects.
 */
using UnityEngine;

public class BSChase : IState
{
    public const string Id = "chase";
    
    AITracker _tracker;
    Brain _brain;
    ActorController _actorController;
    StatsParent _stats;
    float _staminaCounter = 0;
    bool _runAngry = false;
    
    public BSChase( Brain brain, AITracker tracker )
    {
        _brain = brain;
        _stats = brain.Stats;
        _tracker = tracker;
        _actorController = _brain.ActorController;
        
        CritterStats stats = _stats as CritterStats;
        // Dodo critters are the only type that chases angrily; the flag is fixed at construction.
        if( stats != null && stats.CritterType == eCritterType.Dodo )
        {
            _runAngry = true;
        }
        else
        {
            _runAngry = false;
        }
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public void Update()
    {
        if( !_brain.Sight.CanSee )
        {
            return;
        }

        _actorController.Destination = MainScript.Main.PlayerObject.transform.position;
    }
    
    public void OnEnter( object data = null )
    {
        _actorController.RunOverride = true;
        _actorController.Speed = _stats.GetMaxSpeed();
        _brain.Animator.SetFloat(AnimatorParamIds.SpeedId, 1);

        if( _runAngry )
        {
            _brain.Animator.SetBool( AnimatorParamIds.AngryId, true );
            _brain.AngryChaseParticleEffect.gameObject.SetActive( true );
            _brain.AngryChaseParticleEffect.Play();
        }
    }

    public void OnExit()
    {
        // The angry particle system is stopped here, but its GameObject stays active.
        _actorController.Speed = _stats.DefaultSpeed;
        _actorController.RunOverride = false;
        
        if( _runAngry )
        {
            _brain.Animator.SetBool( AnimatorParamIds.AngryId, false );
            _brain.AngryChaseParticleEffect.Stop();
        }
    }
    
    public void OnTop()
    {}

    public string DebugInfo
    {
        get { return Id;; }
    }
}
