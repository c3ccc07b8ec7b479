/*
 * Makes a critter spit projectiles at the player in two steps. OnEnter triggers the spit
 * animation, and while waiting for OnSpitCallback the critter turns toward the player, falling
 * back to wander after 1.6 seconds or to Awake if sight is lost. OnSpitCallback fires one bullet,
 * a scatter bullet or three bullets from SpitOrigin, spends SpitCost juice, then waits for the
 * base animator layer to leave the spit in, loop and out states, which sets CanInterrupt and
 * Awake, with a 0.6 second fallback to wander.
 */
using UnityEngine;

public class BSDrainSpit : IState
{
    public const string Id = "drain_spit";
    
    GameObject _critter;
    Brain _brain;
    AITracker _tracker;
    Animator _animator;
    CritterStats _stats;
    ParticleEffectManager _particleEffectManager;
    DrainSpitSettings _settings;
    ActorController _actorController;
    
    /// <summary>
    /// Hashes of the spit trigger and of the three spit animation states, matched against the base
    /// layer's current state.
    /// </summary>
    static readonly int SpitId = Animator.StringToHash("spit");
    static readonly int SpitOutId = Animator.StringToHash("Base.Spit_out");
    static readonly int SpitInId = Animator.StringToHash("Base.Spit_in");
    static readonly int SpitLoopId = Animator.StringToHash("Base.Spit_loop");

    public BSDrainSpit( Brain brain, AITracker tracker, DrainSpitSettings settings )
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _settings = settings;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _stats = brain.Stats as CritterStats;
        _actorController = brain.ActorController;
        
        // Juice starts full; only OnSpitCallback spends it.
        settings.SpitJuice = settings.MaxSpitJuice;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    enum eState
    {
        WaitForSpitCallback,        
        WaitForOutAnimToFinish,
    }

    float _waitForCallback;
    float _waitTimeOut;
    eState _state;
    /// <summary>
    /// Cleared on entry and set only once the out animation has finished; read through
    /// CanInterrupt.
    /// </summary>
    bool _canInterrupt;

    void IState.Update()
    {
        switch( _state )
        {
            case eState.WaitForSpitCallback:
                _waitForCallback += Time.deltaTime;
                if( _waitForCallback > 1.6f )
                {
                    //cancel spit, somthing went wrong.
                    _brain.Tracker.AIStates.Change( "wander", null );
                    return;
                }

                if( !_brain.Sight.CanSee )
                {
                    _tracker.Status = eActorStatus.Awake;
                    return;
                }

                Vector3 diff = MainScript.Main.PlayerObject.transform.position - _critter.transform.position;        
                DoTrack( diff );
                break;
            
            case eState.WaitForOutAnimToFinish:
                _waitTimeOut -= Time.deltaTime;
                // When the timeout runs out the state change is requested, but the animation check
                // below still runs in the same frame.
                if( _waitTimeOut <= 0 )
                {
                    _brain.Tracker.AIStates.Change( "wander", null );
                }

                // The base-layer state is read only outside transitions, so a blend out of the
                // spit states is not taken as finished.
                if( !_animator.IsInTransition( 0 ) )
                {
                    AnimatorStateInfo current = _animator.GetCurrentAnimatorStateInfo( 0 );
                    if( current.nameHash != SpitOutId &&
                       current.nameHash != SpitLoopId && 
                       current.nameHash != SpitInId )
                   {
                        _canInterrupt = true;
                        _tracker.Status = eActorStatus.Awake;
                        return;
                   }
                }
                break;
        }
    }

    string IState.DebugInfo
    {
        get { return "drain_spit State " + _state.ToString(); }
    }

    void IState.OnTop()
    {}

    public void OnEnter( object data = null )
    {
		_canInterrupt = false;
        _brain.Tracker.Status = eActorStatus.Special;
        
       SoundEffectManager.Instance.PlaySpit(_brain.DistanceToPlayer);//play spit sound
        
        _animator.SetTrigger( SpitId );
        _brain.StandStill();
        
        _state = eState.WaitForSpitCallback;
        _waitForCallback = 0;
    }
    
    public void OnExit()
    {
        // The time since the last spit is counted from this exit.
        _settings.SecondsSinceLastSpit = 0;
        _tracker.Status = eActorStatus.Awake;        
    }

    public void OnSpitCallback()
    {
        _waitTimeOut = 0.6f;
        _state = eState.WaitForOutAnimToFinish;
        
        // Shots travel along the flattened facing, so bullets fly level whatever the critter's
        // tilt.
        Vector3 forward = _critter.transform.forward;
        forward.y = 0f;
        forward.Normalize();

        if (_brain.DistanceToPlayer < SoundEffectManager.Instance.CritterSoundCutoff)
        {
            SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.Shooter.Attack);
        }

        if( _settings.ShootSplit == eShootStyle.Single )
        {
            MainScript.Main.BulletManager.CreateBullet( _settings.SpitOrigin.transform.position, forward, _brain.gameObject, eBulletType.Fish, _settings.Damage );
        }
        else if( _settings.ShootSplit == eShootStyle.Scatter )
        {
            MainScript.Main.BulletManager.CreateBullet( _settings.SpitOrigin.transform.position, forward, _brain.gameObject, eBulletType.Scatter, _settings.Damage );
        }
        else if( _settings.ShootSplit == eShootStyle.ThreeShot )
        { 
            MainScript.Main.BulletManager.CreateBullet( _settings.SpitOrigin.transform.position, forward, _brain.gameObject, eBulletType.Fish, _settings.Damage );
            // ThreeShot adds two bullets turned 45 degrees left and right about the vertical axis
            // from the flat forward direction.
            Quaternion rotLeft = Quaternion.AngleAxis( -45, Vector3.up );
            Quaternion rotRight = Quaternion.AngleAxis( 45, Vector3.up );
            
            Vector3 lf = rotLeft * forward;
            Vector3 rf = rotRight * forward;
            
            MainScript.Main.BulletManager.CreateBullet( _settings.SpitOrigin.transform.position, lf, _brain.gameObject, eBulletType.Fish, _settings.Damage );
            MainScript.Main.BulletManager.CreateBullet( _settings.SpitOrigin.transform.position, rf, _brain.gameObject, eBulletType.Fish, _settings.Damage );
        }

        // Each callback spends SpitCost once, regardless of how many bullets were fired.
        _settings.SpitJuice -= _settings.SpitCost;
    }
    public string StateAsStr
    {
        get { return _state.ToString(); }
    }

    void DoTrack( Vector3 diff )
    {
        // The direction keeps its vertical part, so the critter can tilt up or down toward the
        // player; the Slerp factor is clamped at 1.
        diff.Normalize();

        _critter.transform.rotation = Quaternion.Slerp( _critter.transform.rotation, Quaternion.LookRotation( diff ), _settings.TrackSpeed * Time.deltaTime );
    }

    internal bool CanInterrupt()
    {
        return _canInterrupt;
    }
}
