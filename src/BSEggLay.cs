/*
 * Makes a critter wander its nav node, lay exploding eggs at intervals and run away from each one.
 * Wander picks random points in the node, detects being stuck, and after LayDelay, or one second
 * when angry, switches to LayEgg; LayEgg waits LayTime, places a pooled egg and goes to RunAway,
 * which picks a destination away from the last egg in a single frame and returns to Wander.
 * AngryModifier scales the lay time, the blast delay and the run-away window. The state ends with
 * Cooloff after EggLayingStateDuration seconds of wandering.
 */
using UnityEngine;

public class BSEggLay : IState
{
    public const string Id = "egg_lay";

    GameObject _critter;
    Brain _brain;
    AITracker _tracker;
    Animator _animator;
    CritterStats _stats;
    ParticleEffectManager _particleEffectManager;
    EggLaySettings _settings;
    ActorController _actorController;
    
    public BSEggLay( Brain brain, AITracker tracker, EggLaySettings settings )
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _settings = settings;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _stats = brain.Stats as CritterStats;
        _actorController = brain.ActorController;
    }
    
    public enum eState
    {
        Wander,
        RunAway,
        LayEgg,
    }

    NavNode _wanderNode;
    Vector3 _lastEggPosition;
    float _timeWandering;
    /// <summary>
    /// Advanced only by ShouldILayAnEgg, which runs once per Wander frame, and reset to zero when
    /// an egg is started.
    /// </summary>
    float _timeSinceEgg;
    float _eggTimer;
    /// <summary>
    /// Seconds in a row the critter has moved less than 0.1 units per frame; above 0.3 it counts as
    /// stuck.
    /// </summary>
    float _dodoNoProgressTime;
    Vector3 _dodoPrevPos;
    eState _state;
    
    void IState.Update()
    {
        switch( _state )
        {
            case eState.Wander:

                _timeWandering += Time.deltaTime;
                if (_timeWandering > _settings.EggLayingStateDuration)
                {
                    _tracker.Status = eActorStatus.Cooloff;
                    return;
                }


                float noProgress = ( _dodoPrevPos - _brain.gameObject.transform.position ).magnitude;
                if( noProgress < 0.1f )
                {
                    _dodoNoProgressTime += Time.deltaTime;
                }
                else
                {
                    _dodoNoProgressTime = 0;
                }

                if( _actorController.Destination == ActorController.ResetPosition || _dodoNoProgressTime > 0.3f )
                {
                    // Shortly after an egg, a stuck or arrived critter flees again instead of
                    // wandering; e.g. BlastDelay 2 and AngryModifier 1 give a 3 second window.
                    if( _timeSinceEgg < _settings.BlastDelay*_settings.AngryModifier + 1f*_settings.AngryModifier)
                    {
                        _state = eState.RunAway;                    
                    }
                    else
                    {                        
                        _actorController.Destination = _wanderNode.RandomPointInNode( _brain.gameObject.transform.position.y );
                    }
                }

                if( ShouldILayAnEgg() )
                {                                     
                    _brain.StandStill();
                    
                    _eggTimer = _settings.LayTime*_settings.AngryModifier;
                    _timeSinceEgg = 0;
                    _brain.Animator.CrossFade( AnimatorCritterStateIds.LayEggId, 0.2f );
                    
                    _state = eState.LayEgg;
                }
                else
                {
                    // The previous position is saved only when no egg starts, feeding the next
                    // frame's stuck check.
                    _dodoPrevPos = _brain.gameObject.transform.position;
                }
                break;            

            case eState.LayEgg:
                _eggTimer -= Time.deltaTime;
                if( _eggTimer <= 0 )
                {
                    _brain.Animator.CrossFade( AnimatorCritterStateIds.IdleId, 0.2f );
                
                    Bomb egg = MainScript.Main.Pool.Egg();
                    // The egg is raised by its own radius above the critter's position.
                    egg.transform.position = _brain.transform.position + new Vector3( 0, egg.Radius, 0 );
                    egg.BlastRadius = _settings.BlastRadius;
                    egg.TimeUntilExplode = _settings.BlastDelay*_settings.AngryModifier;
                    egg.Trigger();
					SoundEffectManager.Instance.OnDodoLayEgg(_stats.DistanceToPlayer);
                    
                    _lastEggPosition = egg.transform.position;
                    
                    _brain.Animator.Play(AnimatorCritterStateIds.MoveId, 0, 0f );
                    // Speed drops to DefaultSpeed after laying, even for an angry critter that
                    // entered at MaxSpeed.
                    _actorController.Speed = _stats.DefaultSpeed;
                    _state = eState.RunAway;
                }
                break;
            
            case eState.RunAway:
                // Starting from the home node, pick whichever of it and its neighbours lies
                // farthest from the last egg.
                NodeMeta farthestNode = _brain.HomeNavNode.Metadata;
                float farthestDistance = ( farthestNode.Node.transform.position - _lastEggPosition ).magnitude;

                for( int i = 0; i < _brain.HomeNavNode.Metadata.NeighbourCount; ++i )
                {
                    float test = ( _brain.HomeNavNode.Metadata.NeighbourList[ i ].Position - _lastEggPosition ).magnitude;
                    if( test > farthestDistance )
                    {
                        farthestNode =  _brain.HomeNavNode.Metadata.NeighbourList[ i ];
                        farthestDistance = test;
                    }
                }
                // If even that node is within blast radius plus approach radius plus 1.5 of the
                // egg, the target becomes a point on the far side of the egg from that node, at
                // blast radius plus approach radius plus 1.25; e.g. radii 3 and 1 give a 5.5
                // threshold and a 5.25 offset.
                if( farthestDistance < _settings.BlastRadius + _brain._approachRadius.Radius + 1.5f )
                {
                    Vector3 dest = _lastEggPosition - farthestNode.Position;
                    dest.Normalize();
                    dest *= (_settings.BlastRadius + _brain._approachRadius.Radius + 1.25f);

                    _actorController.Destination = _lastEggPosition + dest;

                }
                else
                {
                    _actorController.Destination = farthestNode.Position;
                }
                
                
                // RunAway lasts one frame; clearing the stuck timer and the wander time gives the
                // critter a full wander period to reach the destination.
                _dodoNoProgressTime = 0;
                _timeWandering = 0;
                _state = eState.Wander;                
                break;
        }
    }
    
    void IState.OnEnter( object data = null )
    {
        _state = eState.Wander;
        
        _brain.Tracker.Status = eActorStatus.SpecialAlt;
        _brain.StandStill();

        _timeWandering = 0;
        _timeSinceEgg = 0;
        
        // The wander area is the home node when the critter stands in it, otherwise the node the
        // nav manager finds for its position.
        if( _brain.HomeNavNode.ContainsPoint( _brain.gameObject.transform.position ) )
        {
            _wanderNode = _brain.HomeNavNode;
        }
        else
        {
            _wanderNode = _brain.NavManager.FindNode( _brain.gameObject.transform.position, true );
        }

        if( _settings.IsAngry )
        {
            _actorController.Speed = _stats.MaxSpeed;
            _actorController.RunOverride = true;
            _brain.Animator.SetBool(AnimatorParamIds.AngryId, true);
        }
    }

    void IState.OnExit()
    {
        _brain.Animator.Play(AnimatorCritterStateIds.MoveId, 0, 0f );
        _actorController.Speed = _stats.DefaultSpeed;
        _actorController.RunOverride = false; 
        _brain.Animator.SetBool(AnimatorParamIds.AngryId, false);
    }
    
    void IState.OnTop()
    {}

    string IState.DebugInfo
    {
        get { return string.Empty ; }
    }

    public string IdForCompare
    {
        get { return Id; }
    }
    
    bool ShouldILayAnEgg()
    {
        _timeSinceEgg += Time.deltaTime;
        
        float delay = _settings.LayDelay;
        // Angry critters can lay again one second after the last egg, whatever LayDelay is.
        if( _settings.IsAngry )
        {
            delay = 1f; //can lay again after a short delay.
        }
        return _timeSinceEgg >  delay;
    }

    public string StateAsStr
    {
        get { return _state.ToString(); }
    }
}
