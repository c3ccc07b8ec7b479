/*
 * Runs a critter's charge attack as four phases: Orientate turns toward the prey for OrientateTime
 * seconds, Charge drives it forward while probing a sphere around its first hit zone, Knockback
 * pushes it backward after a collision, and Recover waits RecoverTime before setting the tracker
 * status to Cooloff. Each phase's entry work sits in the State setter, so assigning State is what
 * starts a phase. OnEnter must run before Update because it sets the prey direction, the charge
 * timeout and the orientation tween; OnExit restores steering, animator speed and particles.
 * Losing sight of the prey sets Cooloff in any phase.
 */
using UnityEngine;

public class BSCharge : IState
{
    public const string Id = "charge";

    public enum eChargeState
    {
        Orientate,
        Charge,
        Knockback,
        Recover,
    }
    
    ChargeSettings _settings;    
    AITracker _tracker;
    Brain _brain;
    ActorController _actorController;
    CharacterController _characterController;
    Animator _animator;
    /// <summary>
    /// Fallback prey distance that OnEnter uses when the prey is not visible, before overwriting it
    /// with ChargeDistance.
    /// </summary>
    float _chargeDistance = 15;
    CritterStats _stats;
    /// <summary>
    /// Animator playback speed during Charge, multiplied by SlowMod; e.g. a SlowSpeedMod of 0.5
    /// gives 3.
    /// </summary>
    float _chargeAnimSpeed = 6;
    bool _prevIsSlowed;
    Vector3 _preyDir = Vector3.zero;
    GameObject _gameObject;
    MainScript _main;
    bool _wasSteeringEnabled;
    ParticleSystem _dustParticle;

    public BSCharge( MainScript main, Brain brain, AITracker tracker )
    {
        _main = main;
        _brain = brain;
        // ChargeSettings must be on the brain's GameObject; the Knockback receives its speed and
        // deceleration once, here.
        _settings = _brain.gameObject.GetComponent<ChargeSettings>();
        _knockback = new Knockback(_settings.KnockbackSpeed, _settings.KnockbackDecelerate);
        _dustParticle = brain.SpecialParticle;
        _dustParticle.Clear();
        _dustParticle.Stop();
        _tracker = tracker;
        _actorController = _brain.ActorController;
        _animator = brain.Animator;
        _stats = brain.Stats as CritterStats;
        _gameObject = brain.gameObject;
        _characterController = _brain.CharacterController;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public eChargeState State
    {
        get { return _state; }
        set
        {
            _state = value;
            switch( _state )
            {
                case eChargeState.Orientate:
               
                    break;
                case eChargeState.Charge:
                    _prevIsSlowed = _settings.IsSlowed;
                    _animator.speed = _chargeAnimSpeed * SlowMod;
                    _timeCharging = 0;
                    _animator.SetFloat(AnimatorParamIds.SpeedId, 1);
                    _dustParticle.enableEmission = false;
                    // Emission stays off until Update counts this down to zero, three calls later,
                    // and then re-enables it.
                    _framesToEmission = 3;
                    _dustParticle.Clear();
                    _dustParticle.Play();
                    break;
                case eChargeState.Knockback:
                    // A critter hiding in a crate breaks the crate when its charge collides.
                    if (_brain.LurkSettings != null && _brain.LurkSettings.IsInCrate)
                    {
                        _brain.LurkSettings.ExplodeCrate();
                    }
                    _animator.speed = 1; //reset
                    _knockback.Reset();
                    // Knockback runs opposite to the facing at impact and keeps that direction for
                    // the whole phase.
                    _knockbackDir = _gameObject.transform.forward*-1f;
                    _animator.Play(AnimatorCritterStateIds.ActionEmpty, 1);
                    _animator.Play(AnimatorCritterStateIds.KnockbackId);
                    _dustParticle.Stop();
                     break;
                case eChargeState.Recover:
                    _animator.speed = 1; //reset
                    _animator.SetFloat( AnimatorParamIds.SpeedId, 0 );
                    _animator.SetBool( AnimatorParamIds.AlertId, false );
                    _animator.SetBool( AnimatorParamIds.ChargeOutId, true );                
                    _recoverCount = 0;
                    _dustParticle.Stop();
                    break;
            }
        }
    }

    int _framesToEmission = -1;
    public void Update()
    {
        //some fuckery to get the dust emission to behave
        if( _framesToEmission != -1 )
        {
            _framesToEmission--;
            if( _framesToEmission == 0 )
            {
                _dustParticle.enableEmission = true;
                _framesToEmission = -1;
            }
        }
        
        // With the prey out of sight no phase advances; only the emission countdown above still
        // runs.
        if( !_brain.Sight.CanSee )
        {
            _tracker.Status = eActorStatus.Cooloff;
            return;
        }

        switch( State )
        {
            case eChargeState.Orientate:
                UpdateOrientate();
                break;
            case eChargeState.Charge:
                // Comparing with last frame's flag changes the animator speed only on the frame
                // the slow state flips.
                if( _prevIsSlowed && !_settings.IsSlowed )
                {
                    //we have sped up
                    OnChargeSpeedUp();
                }
                else if( !_prevIsSlowed && _settings.IsSlowed )
                {
                    OnChargeSlowDown();
                }
                UpdateCharge();
                _prevIsSlowed = _settings.IsSlowed;
                break;
            case eChargeState.Knockback:
                UpdateKnockback();
                break;
            case eChargeState.Recover:
                UpdateRecover();
                break;
        }
    }

    void OnChargeSlowDown()
    {
        _animator.speed = _chargeAnimSpeed * SlowMod;        
    }
    
    void OnChargeSpeedUp()
    {
        _animator.speed = _chargeAnimSpeed;
    }

    /// <summary>
    /// Seconds spent in Recover; once it reaches RecoverTime, Cooloff is set again on every later
    /// frame.
    /// </summary>
    public float _recoverCount = 0;
    void UpdateRecover()
    {
        _recoverCount +=  Time.deltaTime;
        if( _recoverCount >= _settings.RecoverTime )
        {
            _tracker.Status = eActorStatus.Cooloff;
            return;
        }
    }
    
    eChargeState _state = eChargeState.Orientate;

    public Vector3 _knockbackDir = Vector3.zero;
    
    Knockback _knockback;

    void UpdateKnockback()
    {
        // The Knockback object moves the controller along the direction fixed at impact; the phase
        // ends once its reported speed is 0.25 or lower.
        _knockback.Update(_gameObject, _characterController, _knockbackDir, _main.ActorGravity);
        if( _knockback.CurrentSpeed <= 0.25f )
        {
            State = eChargeState.Recover;
        }
    }

    /// <summary>
    /// Speed factor for turning, movement and animation: 1 normally, SlowSpeedMod while slowed.
    /// </summary>
    float SlowMod
    {
        get
        {
            float slowMod = 1;
            if( _settings.IsSlowed )
            {
                slowMod = _settings.SlowSpeedMod;
            }
            return slowMod;
        }
    }
    
    void UpdateOrientate()
    {
        _timeCount += Time.deltaTime;
        // Only the tween's end is used: it sets the charge-in pose once, guarded by _chargePose.
        _scaleY.Update( Time.deltaTime );
        if( _scaleY.IsFinished() && !_chargePose )
        {
            _animator.SetBool( AnimatorParamIds.ChargeInId, true);
            _chargePose = true;
        }
        
        // Without TrackDuringOrientate the critter turns toward the direction captured in OnEnter.
        if( _settings.TrackDuringOrientate )
        {
            _brain.CalcPreyDir( out _preyDir, out _distanceToChar );            
        }

        // Slerp clamps its factor to 1, so once RotationSpeed times OrientateSpeed times SlowMod
        // times frame time reaches 1 the critter snaps to face the prey.
        _gameObject.transform.rotation = Quaternion.Slerp( 
            _gameObject.transform.rotation, 
            Quaternion.LookRotation( _preyDir ), 
            _stats.RotationSpeed * _settings.OrientateSpeed * SlowMod * Time.deltaTime );

        // The phase ends on time alone, whether or not the critter faces the prey yet.
        if( _timeCount >= _settings.OrientateTime )
        {
            //play charge sound
            SoundEffectManager.Instance.PlayAttack( _brain.gameObject.transform.position, _stats, _distanceToChar );
            State = eChargeState.Charge;
        }        
    }

    float _timeCharging = 0;
    /// <summary>
    /// Charge timeout: ChargeDistance divided by Speed, e.g. 15 / 10 = 1.5 seconds; a charge
    /// hitting nothing by then counts as a miss.
    /// </summary>
    float _approxChargeDuration = 0;
    float _distanceToChar = 0;
    float _timeCount = 0;
    Tween _scaleY;
    bool _chargePose;
    void UpdateCharge()
    {
        _timeCharging += Time.deltaTime;
        
        if( _timeCharging > _approxChargeDuration )
        {
            //miss chargin player
            _animator.SetBool( AnimatorParamIds.ChargeInId, false);
            State = eChargeState.Recover;                        
            return;
        }

        if( _settings.LiveTrack )
        {
            _brain.CalcPreyDir( out _preyDir, out _distanceToChar );

            _gameObject.transform.rotation = Quaternion.Slerp( 
                _gameObject.transform.rotation, 
                Quaternion.LookRotation( _preyDir ), 
                _stats.RotationSpeed * _settings.LiveTrackSpeed * SlowMod * Time.deltaTime );
        }

        // Only the horizontal part of the facing is used; e.g. Speed 10, SlowMod 1 and a 0.02
        // second frame move 0.2 units.
        Vector3 moveDir = _gameObject.transform.forward;        
        moveDir.y = 0;
        moveDir.Normalize();        
        Vector3 move = moveDir;

        move.y = 0f;
        move *= _settings.Speed * SlowMod; //distance
        move *= Time.deltaTime;
        // ActorGravity is subtracted after the frame-time scaling, so it is a fixed downward step
        // per frame.
        move.y -= _main.ActorGravity;

        _characterController.Move( move );

        // The probe sphere is the first hit zone, so HitZones needs at least one entry; the
        // overlap uses the bullet manager's hit mask.
        Vector3 chargeSphere = _brain.HitMeta.HitZones[ 0 ].transform.position;
        float chargeSphereRadius = _brain.HitMeta.HitZones[ 0 ].Radius;
        
        Collider[] hits = Physics.OverlapSphere( chargeSphere, chargeSphereRadius, MainScript.Main.BulletManager.HitMask );
        bool bumpIntoObsticle = false;
        int chargeDmg = 0;
        
        for( int i = 0; i < hits.Length; ++i )
        {
            Collider hit = hits[ i ];
            // Default or Terrain colliders count as walls: the scan stops and the charge goes to
            // Knockback without dealing damage.
            if( hit.gameObject.layer == Layer.Default || hit.gameObject.layer == Layer.Terrain )
            {
               bumpIntoObsticle = true;
               break;
            }
            
            HitMeta hitMeta = hit.gameObject.GetComponent<HitMeta>();
            if( hitMeta != _brain.HitMeta )
            {
                // Bushes take damage on contact without stopping the charge by themselves; the
                // CanBeHit check below can still end it.
                if( hitMeta.gameObject.tag == "bush" )
                {
                    //change instantly
                    chargeDmg = ( _settings.ChargeDamage + ( Mathf.FloorToInt( U.LerpF( UnityEngine.Random.value, 0, 1, -1, 1 ) * _settings.ChargeDamageVariance ) ) );
                    hitMeta.OnHit( moveDir, chargeSphere, chargeDmg, _brain.gameObject, eHitType.Default );
                }
                
                if( hitMeta.CanBeHit )
                {
                    // Only a hittable target whose own sphere test overlaps the charge sphere
                    // stops the charge, and the first one found ends the scan.
                    if( hitMeta.SphereCollision( chargeSphere, chargeSphereRadius, false ) )
                    {
                        // Damage is ChargeDamage plus a floored random offset scaled by
                        // ChargeDamageVariance, drawn afresh for each hit.
                        chargeDmg = ( _settings.ChargeDamage + ( Mathf.FloorToInt( U.LerpF( UnityEngine.Random.value, 0, 1, -1, 1 ) * _settings.ChargeDamageVariance ) ) );
                        hitMeta.OnHit( moveDir, chargeSphere, chargeDmg, _brain.gameObject, eHitType.Default );
                        bumpIntoObsticle = true;
                        break;
                    }
                }
            }
        }

        // Any collision stops the dust and movement, points LastHitDir backward and switches to
        // Knockback.
        if( bumpIntoObsticle )
        {
            _dustParticle.enableEmission = false;
            _brain.StandStill();
            _brain.LastHitDir = _gameObject.transform.forward * -1;
            SoundEffectManager.Instance.PlayKnockback( _brain.gameObject.transform.position, _stats, _distanceToChar );
            State = eChargeState.Knockback;
        }               
    }

    public void OnEnter( object data = null )
    {
        _wasSteeringEnabled = _brain.ActorController.SteeringEnabled;
        _brain.ActorController.SteeringEnabled = false;
        _framesToEmission = -1;
        _animator.SetBool( AnimatorParamIds.ChargeOutId, false );
        _animator.SetBool( AnimatorParamIds.ChargeInId, false );
        _tracker.Status = eActorStatus.Special;
        _timeCount = 0;
        _brain.StandStill();

        if( _brain.Sight.CanSee )
        {
            Vector3 lastSeenPlayer = _brain.Sight.LastSeenLocation;
            
            // The visible prey's last seen location, flattened, gives the direction, and its
            // length is the distance passed to the sound calls.
            _preyDir = lastSeenPlayer - _gameObject.transform.position;
            _preyDir.y = 0;
            _distanceToChar = _preyDir.magnitude;
            _preyDir.Normalize();

        }
        else
        {
        
            _preyDir = _gameObject.transform.forward;
            _preyDir.y = 0;
            _preyDir.Normalize();
            _distanceToChar = _chargeDistance;
        }
        
        _chargeDistance = _settings.ChargeDistance;

        _actorController.Destination = ActorController.ResetPosition;
        _timeCharging = 0;
        // A Speed of zero makes this duration infinite, so only a collision can end the charge.
        _approxChargeDuration = _chargeDistance / _settings.Speed;
        
        _scaleY = new Tween( 0, 1, _settings.OrientateTime, Tween.BounceEaseOut );

        _animator.SetBool( AnimatorParamIds.AlertId, true );
        _chargePose = false;
        State = eChargeState.Orientate;
    }

    public void OnExit()
    {
        // Restores the steering saved in OnEnter and resets animator speed and flags for the next
        // state.
        _brain.ActorController.SteeringEnabled = _wasSteeringEnabled;
        _animator.speed = 1;
        _actorController.enabled = true;
        _dustParticle.Stop();
        _animator.SetFloat(AnimatorParamIds.SpeedId, 0);
        _animator.SetBool( AnimatorParamIds.AlertId, false );
        _animator.SetBool( AnimatorParamIds.ChargeOutId, true );        
    }
    
    public void OnTop()
    {}

    public string DebugInfo
    {
        get { return Id;; }
    }
}
