/*
 * Makes a critter roam its nav node, playing an idle sound every 5 to 30 seconds. In Waiting, it
 * either starts a 3-second rest (10% chance per frame) or picks a random point in the node and
 * raycasts toward it against SteerMask. If the path is clear, it walks to a point stopped short by
 * its collision radius. Walking lasts until the controller's destination equals ResetPosition,
 * which nothing in this state sets while walking. OnEnter must run before Update, because it
 * chooses the node.
 */
using UnityEngine;

public class BSWander : IState
{
	public const string 	Id 							= "wander";
							
	private enum WanderState
	{
		Waiting,
		Resting,
		Walking
	}
	
	private const 	float	IdleSoundMin						= 5f;
	private const 	float	IdleSoundMax						= 30f;
	private const   float   RestTime                            = 3f;
	
	private Brain 			_brain 								= null;
	private AITracker		_tracker							= null;
	
	private	GameObject 		_gameObject							= null;
	
	private ActorController	_actorController 					= null;

	private float 			_idleCountDown 						= 0f;
	private Vector3 		_destination 						= default(Vector3);
	
	private WanderState 	_state 								= WanderState.Waiting;
	private float			_restCounter						= 0f;
	
	private NavNode			_wanderNode;

    private int             _tryBackOut = 0;

    public BSWander(Brain brain, AITracker tracker)
	{
		_brain					= brain;
		_tracker				= tracker;
		
		_gameObject				= _brain.gameObject;
		_actorController		= _brain.ActorController;
					
		ResetIdleSoundCounter();
	}
	
	public string IdForCompare { get { return BSWander.Id; } }
	
	public void ResetIdleSoundCounter()
	{
		_idleCountDown = UnityEngine.Random.Range(IdleSoundMin, IdleSoundMax);
	}
	
	public void Update()
	{
        _idleCountDown = _idleCountDown - Time.deltaTime;

        if (_idleCountDown < 0f)
        {
			// Crew members skip the sound, as does the case where SoundEffectManager.Instance is
			// absent, but the countdown still restarts.
			if (!_brain.IsCrew && SoundEffectManager.Instance)
			{
		       CritterStats stats = _gameObject.GetComponent< CritterStats >();
		       SoundEffectManager.Instance.PlayIdle(_gameObject, stats, _brain.DistanceToPlayer);
			}
	       ResetIdleSoundCounter();
        }

        switch (_state)
        {
            case WanderState.Waiting:
                bool doRandomRest = UnityEngine.Random.value < 0.1f;
                // randomly find a new destination
                if (doRandomRest)
                {
                    _restCounter = BSWander.RestTime;
                    _state = WanderState.Resting;
                    return;
                }
                else
                {
                    // The random point is taken at the critter's current height.
                    _actorController.Destination = _wanderNode.RandomPointInNode(_gameObject.transform.position.y);
                }
                
                Vector3 dirToDest = _actorController.Destination - _gameObject.transform.position;
                float dist = dirToDest.magnitude;
                dirToDest.Normalize();

                Vector3 origin = _gameObject.transform.position + _brain.Stats.BodyCenterOffset;
                Ray ray = new Ray(origin, dirToDest);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit, dist, (int)MainScript.Main.SteerMask))
                {					
                    // Blocked paths raise the counter only 25% of the time. Backing out needs 51
                    // increments, so it takes about 200 blocked picks on average.
                    if ( Random.value < 0.25f ) { _tryBackOut++; }
                    if ( _tryBackOut > 50 )
                    {
                        _tryBackOut = 0;
                        // Backs up 2 units opposite its facing without changing state. Waiting
                        // therefore picks again next frame and may overwrite this destination.
                        _actorController.Destination = _gameObject.transform.position + _gameObject.transform.forward * -2.0f;
                    }
                    else
                    {
                        _state = WanderState.Resting;
                        // A short random rest of 0 to 0.8 seconds, with no destination, before
                        // trying again.
                        _restCounter = Random.value * 0.8f;
                        _actorController.Destination = ActorController.ResetPosition;
                    }

                    return;
                }
								
				
                _actorController.DebugPreviousDestination = _actorController.Destination;

                // Stops short by the collision radius: a point 10 units away with radius 0.5 gives
                // a destination 9.5 units along the same direction.
                Vector3 newDest = _gameObject.transform.position + dirToDest * ( dist - _brain.Stats.CollisionRadius );
                newDest.y = _gameObject.transform.position.y;   // stop falls down.

                _actorController.Destination = newDest;
                _state = WanderState.Walking;
                break;

            case WanderState.Resting:
                _restCounter = _restCounter - Time.deltaTime;
                if (_restCounter <= 0f)
                {
                    _state = WanderState.Waiting;
                }
                break;

            case WanderState.Walking:
                if (_actorController.Destination == ActorController.ResetPosition)
                {
                    _state = WanderState.Waiting;
                }
                break;
        }
	}
	
	public void OnEnter(object data = null)
	{
		// Stays in the home node when already inside it; otherwise uses the node FindNode returns
		// for the current position.
		if (_brain.HomeNavNode.ContainsPoint(_gameObject.transform.position))
		{
			_wanderNode = _brain.HomeNavNode;
		}
		else
		{
			_wanderNode = _brain.NavManager.FindNode(_gameObject.transform.position, true);
		}
	}
	
	public void OnExit()
	{
	}
	
	public void OnTop()
	{
	}
	
	public string DebugInfo { get { return Id; } }
}
