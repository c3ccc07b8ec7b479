/*
 * Makes a critter sidestep along the player's right axis, away from the player on the side it
 * already stands, then pause facing the player before setting the tracker status to Cooloff. The
 * distance is the player's swipe radius plus the critter's approach radius, and the time is that
 * distance over DodgeSpeedMPS. OnEnter plans the move and disables the ActorController; Update
 * follows a 0-to-1 tween toward the destination; OnExit re-enables the controller.
 */
using UnityEngine;

public class BSDodge : IState
{
    public const string Id = "dodge";

    GameObject _critter;
    Brain _brain;
    AITracker _tracker;
    Animator _animator;
    CritterStats _stats;
    ParticleEffectManager _particleEffectManager;
    DodgeSettings _settings;
    ActorController _actorController;

    public float DodgeDistance
    {
        get;
        set;
    }
    
    public float DodgeTime
    {
        get;
        set;
    }
    
    public BSDodge( Brain brain, AITracker tracker, DodgeSettings settings )
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _settings = settings;
        
        _effect = _settings.gameObject.GetComponent<DodgeEffect>();
        
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _stats = brain.Stats as CritterStats;
        _actorController = brain.ActorController;

        // Computed once at construction; e.g. a swipe radius of 2 and an approach radius of 1 give
        // 3 units, and at 10 units per second a 0.3 second dodge.
        DodgeDistance = MainScript.Main.PlayerObject.GetComponentInChildren<Swipe>().SwipeRadius + _brain._approachRadius.Radius;
        DodgeTime = DodgeDistance / _settings.DodgeSpeedMPS;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    Vector3 _startPos;
    Vector3 _destination;
    Tween _dodgeTween;
    float _pauseCountdown;
    DodgeEffect _effect;
    
    void IState.Update()
    {
        // After the tween the critter stays put, turning to the player at five times its rotation
        // speed until PostDodgePause has run out.
        if( _dodgeTween.IsFinished() == true )
        {
            _pauseCountdown -= Time.deltaTime;
            if( _pauseCountdown <= 0 )
            {
                //back to normal                
                _brain.Tracker.Status = eActorStatus.Cooloff;
            }
            
            Vector3 diff = MainScript.Main.PlayerObject.transform.position - _critter.transform.position;        
            
            //turn to player            
            _critter.transform.rotation = Quaternion.Slerp( _critter.transform.rotation, Quaternion.LookRotation( diff ), _stats.RotationSpeed * 5 * Time.deltaTime );

            return;
        }

        _dodgeTween.Update( Time.deltaTime );
        float value = _dodgeTween.Value;
     
        // Moving by the gap between the tweened point and the current position lets collisions
        // stop the dodge short without the error building up.
        Vector3 step = Vector3.Lerp( _startPos, _destination, value ) - _brain.gameObject.transform.position;
        _brain.CharacterController.Move( step );
    }
    
    void IState.OnEnter( object data = null )
    {        
        _brain.Tracker.Status = eActorStatus.Special;
        _settings.TimeSinceLastDodged = 0f;
        
        _startPos = _brain.transform.position;

        Vector3 playerRight = MainScript.Main.PlayerObject.transform.right;
        Vector3 playerPos = MainScript.Main.PlayerObject.transform.position;
        playerPos.y = _brain.gameObject.transform.position.y;
        _brain.gameObject.transform.LookAt( playerPos );

        // A positive dot product means the critter is on the player's right, so it dodges further
        // right; zero or negative dodges left.
        if( Vector3.Dot( (_startPos - playerPos  ), playerRight ) > 0 )
        {            
            _destination = _startPos + playerRight * DodgeDistance;
        }
        else
        {            
            _destination = _startPos + playerRight * -DodgeDistance;
        }

        _dodgeTween = new Tween( 0, 1, DodgeTime );
        
        _actorController.enabled = false;
        
        _pauseCountdown = _settings.PostDodgePause;
		SoundEffectManager.Instance.OnRatmanDodge(0);

        _effect.Trigger( _startPos, _settings.TrailOrigin, DodgeTime );
    }

    void IState.OnExit()
    {        
        _animator.SetFloat(AnimatorParamIds.SpeedId, 0);        
        _actorController.enabled = true;
    }
    
    void IState.OnTop()
    {}

    string IState.DebugInfo
    {
        get { return string.Empty ; }
    }
}
