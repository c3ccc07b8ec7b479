/*
 * Holds a set of small cut scene steps that each implement ICutSceneOp: every step does its work
 * through repeated Update calls, reports completion through IsFinished and reports through
 * IsBlocking whether it should hold up what follows. Most steps are one-shot: they act on their
 * first Update, set a finished flag and do nothing on later calls. The others advance each frame
 * using Time.deltaTime, a Tween, or a countdown. Several record their starting state on the first
 * Update rather than in the constructor, so they start from wherever the object is when the step
 * actually runs. Most steps reach shared game state through the MainScript.Main singleton.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace CutSceneOps
{
	/// <summary>
	/// This is a cut scene op which zooms the camera further out from the camera's
	/// current distance.
	/// </summary>
	public class ZoomOutPlayerCamera : ICutSceneOp
	{
		private bool _blocking;
		private Tween _tween;
		
        public ZoomOutPlayerCamera(float startZoom, float time, bool blocking = true)
		{
			_blocking = blocking;			
			// The tween's end value is DistanceMax as read at construction time, so a later change
			// to DistanceMax does not move the target of a tween that is already built.
			_tween = new Tween( startZoom, MainScript.Main.CameraController.IsoCamera.DistanceMax, time, Tween.EaseInOutCirc );
		}
		public void Update()
		{
			// Both DistanceMin and Distance take the tween value each frame, so the minimum
			// distance rises with the zoom and stays at the last value once the op is done;
			// nothing here puts it back.
			_tween.Update(Time.deltaTime);
			MainScript.Main.CameraController.IsoCamera.DistanceMin = _tween.Value;
			MainScript.Main.CameraController.IsoCamera.Distance = _tween.Value;
		}
		/// <summary>
		/// Finishes when the tween does, so the zoom lasts the time passed to the constructor.
		/// </summary>
		public bool IsFinished { get { return _tween.IsFinished(); } }
		public bool IsBlocking { get { return _blocking; } }
	}
	
	/// <summary>
	/// This is a cut scene op which waits a specified amount of time before finishing.
	/// It is generally used only in sequences.
	/// </summary>
	public class Wait : ICutSceneOp
	{
		private float _secondsToWait;
		
		public Wait(float time)
		{
			_secondsToWait = time;
		}
		public void Update()
		{
			// Counts down by frame time, so Wait(1.5f) at 60 fps finishes after about 90 updates.
			// A zero or negative time reports finished before any Update has run.
			_secondsToWait -= Time.deltaTime;
		}	
		
		public bool IsFinished { get { return _secondsToWait <= 0.0f; } }
		public bool IsBlocking { get { return true; } }
	}

	/// <summary>
	/// Sends one eBossMessage to the listener on its first Update and then finishes; it always
	/// reports blocking.
	/// </summary>
	public class SendBossMessage : ICutSceneOp
	{
		public eBossMessage				_msg;
		public IBossMessageListener		_listener;
		/// <summary>
		/// Guards the send, so further Update calls never resend the message.
		/// </summary>
		private bool					_isFinished;

		public SendBossMessage( IBossMessageListener listener, eBossMessage bossMsg )
		{
			_listener = listener;
			_msg = bossMsg;
		}

		public void Update()
		{
			if(!_isFinished)
			{
				_listener.SendMessage( _msg );
				_isFinished = true;
			}
		}

		public bool IsFinished { get { return _isFinished; } }
		public bool IsBlocking { get { return true; } }
	}

	/// <summary>
	/// Passes the stored position and amount to BSKO.DropXP once, on the first Update, then
	/// finishes.
	/// </summary>
	public class DropXP : ICutSceneOp
	{
		private bool _finished;
		private int _amount;
		private Vector3 _pos;

		public DropXP( Vector3 pos, int xpAmount )
		{
			_pos = pos;
			_amount = xpAmount;
		}

		public void Update()
		{
			if( !_finished )
			{
				BSKO.DropXP( _pos, _amount );
				_finished = true;
			}
		}

		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return true; } }
	}

	public class MoveCrewForBoss : ICutSceneOp
	{
		private bool							_isFinished;
		/// <summary>
		/// Update declares local lists also named _crew that shadow this field, so the crew list is
		/// re-read from BossSettings each time.
		/// </summary>
		private CrewStats[]						_crew;

		private BossCrewRunPath[]				_paths;

		/// <summary>
		/// Makes the run sound pass happen only on the first Update.
		/// </summary>
		private bool							_isFirstTime = true;

		public MoveCrewForBoss( BossCrewRunPath[] crewPaths )
		{
			_paths = crewPaths;

			_isFinished = false;
		}

		public void Update()
		{
			// Plays at most one of each of the four run clips, in crew order: the first male gets
			// Male1, the second male gets Male2, and the same pattern applies to females. For
			// example, three males and one female play Male1, Male2 and Female1, and the third
			// male plays nothing. Null entries are skipped.
			if( _isFirstTime )
			{
				// hack to make sure all crew have CrewRun SFX so that when they start to run you will not get the reverb issue, because if they did not have the SFX before they run it might cause a double sound.
				List<CrewStats>		_crew = MainScript.Main.Island.BossSettings.CrewList;
				bool				isMaleRun1Played = false;
				bool				isMaleRun2Played = false;
				bool				isFemaleRun2Played = false;
				bool				isFemaleRun1Played = false;

				for( int i = 0; i < _crew.Count; ++i )
				{
					if( _crew[i] != null )
					{
						if( _crew[i].Gender == eGender.Male )
						{
							if(!isMaleRun1Played)
							{
								SoundEffectManager.Instance.Play2DSound( SoundEffectManager.Instance.BossSFX.CrewRunMale1 );
								isMaleRun1Played = true;
							}
							else
							if(!isMaleRun2Played)
							{
								SoundEffectManager.Instance.Play2DSound( SoundEffectManager.Instance.BossSFX.CrewRunMale2 );
								isMaleRun2Played = true;
							}
						}
						else
						if( _crew[i].Gender == eGender.Female)
						{
							if(!isFemaleRun1Played)
							{
								SoundEffectManager.Instance.Play2DSound( SoundEffectManager.Instance.BossSFX.CrewRunFemale1 );
								isFemaleRun1Played = true;
							}
							else
							if(!isFemaleRun2Played)
							{
								SoundEffectManager.Instance.Play2DSound( SoundEffectManager.Instance.BossSFX.CrewRunFemale2 );
								isFemaleRun2Played = true;
							}

						}
					}
				}
				_isFirstTime = false;
			}


			// Runs on the same first Update as the sound pass, so the whole op finishes after a
			// single Update.
			if( !IsFinished )
			{
				List<CrewStats>		_crew = MainScript.Main.Island.BossSettings.CrewList;
				int i = 0;
				for( int j = 0; j < _crew.Count; ++j )
				{
					// Crew on the Player layer are skipped and do not use up a path. With crew [A
					// on Player, B, C], B is placed on path 0 and C on path 1. This means _paths
					// needs an entry for every crew member not on the Player layer, and each path
					// needs at least two nodes.
					if(_crew[j].gameObject.layer != Layer.Player )
					{
						// The path index i counts placed crew, while j picks the crew member being
						// placed.
						_crew[j].gameObject.transform.position = _paths[i].Nodes[0].transform.position;

						// The look point is flattened to the crew member's own height, so LookAt
						// only turns them about the vertical axis toward node 1 and does not tilt
						// them toward its elevation.
						Vector3		lookPos = _paths[i].Nodes[1].transform.position;
						lookPos.y = _crew[j].gameObject.transform.position.y;						
						_crew[j].gameObject.transform.LookAt( lookPos );

						i++;
					}
				}

				_isFinished = true;
			}
		}

		public bool IsFinished { get { return _isFinished; } } 
		public bool IsBlocking { get { return true; } }
	}
	
	/// <summary>
	/// Closes the blocker once, on the first Update, and always reports blocking.
	/// </summary>
	public class CloseDoor : ICutSceneOp
	{
		private Blocker		_blocker;
		private bool		_isFinished;
		
		public CloseDoor( Blocker blocker )
		{
			_blocker = blocker;
			_isFinished = false;
		}
		public void Update()
		{
			if( !_isFinished )
			{
				_blocker.Close();
				_isFinished = true;
			}
		}
		
		public bool IsFinished { get { return _isFinished; } }
		public bool IsBlocking { get { return true; } }
	}

	public class RunPathCrew : ICutSceneOp
	{
		private bool						_isFinished;
		private BossCrewRunPath[]			_pathList;

		/// <summary>
		/// OnExecute runs on the first Update, and that Update returns without moving anyone, so
		/// movement starts on the second call.
		/// </summary>
		private bool						_isFirstRun = true;
		private bool						_isBlocking = true;

		/// <summary>
		/// These three lists run in parallel with the crew list and with _pathList. Entity i
		/// follows _pathList[i], and _nodeIndex[i] is the node it is heading for.
		/// </summary>
		private List<GameObject>			_entityList = new List<GameObject>();
		private List<Brain>					_brainList = new List<Brain>();
		private List<int>					_nodeIndex = new List<int>();

		public RunPathCrew( BossCrewRunPath[] paths, bool isBlocking = true )
		{
			_isFirstRun = true;
			_isBlocking = isBlocking;
			_pathList = paths;

		}

		/// <summary>
		/// Disables ActorController and CharacterController so the transform can be moved directly,
		/// starts the BossRun animation with a 0.3 s cross fade, and moves each crew member to
		/// CritterKnockback; Reset undoes all of this. Node indices start at 1, so node 0 is
		/// treated as the starting point. With no crew the op finishes at once. Because this
		/// appends to the lists, calling it a second time would add duplicate entries.
		/// </summary>
		public void OnExecute()
		{
			// prepare
			List<CrewStats>		crewList = MainScript.Main.Island.BossSettings.CrewList;

			for( int i = 0; i < crewList.Count; ++i )
			{
				_entityList.Add( crewList[i].gameObject );
				_brainList.Add( crewList[i].gameObject.GetComponent<Brain>() );
				_nodeIndex.Add( 1 );

				Brain		brain = _brainList[i];

				brain.ActorController.enabled = false;
				brain.CharacterController.enabled = false;
				brain.Animator.CrossFade( AnimatorStateIds.BossRunId, 0.3f );
				brain.gameObject.layer = Layer.CritterKnockback;
			}

			if( _brainList.Count == 0 )
			{
				_isFinished = true;
			}
		}
		

		/// <summary>
		/// Speed in units per second; at 60 fps each step moves at most about 0.33 units.
		/// </summary>
		private float	MoveSpeed = 20.0f;
		public void Update()
		{
			if( _isFirstRun )
			{
				OnExecute();
				_isFirstRun = false;				
				return;
			}

			bool			shouldClear = false;
			for( int i = 0; i < _brainList.Count; ++i )
			{
				GameObject		entity = _entityList[i];
				
				// move it closer to node
				entity.transform.position = Vector3.MoveTowards( entity.transform.position, _pathList[i].Nodes[_nodeIndex[i]].transform.position, Time.deltaTime * MoveSpeed );

				// lerp rotation to the direction we're moving
				Vector3 dir = _pathList[i].Nodes[_nodeIndex[i]].transform.position - entity.transform.position;
				dir.Normalize();
				// A slerp factor of deltaTime × 18 covers about 30% of the remaining turn per
				// frame at 60 fps, which makes the turn ease in rather than snap.
				entity.transform.rotation = Quaternion.Slerp( entity.transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime  * 18.0f );
				
				// check if we're close on the XZ plane
				if( U.NearXZ( entity.transform.position, _pathList[i].Nodes[_nodeIndex[i]].transform.position, 0.3f) )
				{
					// assign next node in the queue.
					_nodeIndex[i]++;
					
					// if we're at the end of the queue..
					if( _nodeIndex[i] == _pathList[i].Nodes.Length )
					{
						Reset( _brainList[i] );
						shouldClear = true;
					}
				}

			}

			// Resets every crew member, including ones still running, so the controllers disabled
			// in OnExecute are turned back on for all of them before the op reports finished.
			if( shouldClear )
			{
				for( int i = 0; i < _brainList.Count; ++i )
				{
					Reset( _brainList[i] );
				}
				_isFinished = true;
			}
		}

		/// <summary>
		/// Reverses OnExecute: it restores the Crew layer, cross fades to the first StandIdle
		/// state, calls StandStill and re-enables both controllers.
		/// </summary>
		private void Reset( Brain brain )
		{
			brain.gameObject.layer = Layer.Crew;
			brain.Animator.CrossFade( AnimatorStateIds.StandIdle[0], 0.3f );
			brain.StandStill();
			brain.ActorController.enabled = true;
			brain.CharacterController.enabled = true;
		}
		
		public bool IsFinished { get { return _isFinished; } }
		public bool IsBlocking { get { return true; } }
	}

	/// <summary>
	/// Generic way to do a translation. Translates an object to another position.
	/// </summary>
	public class Translate : ICutSceneOp
	{
		private bool				_finished;
		private bool				_blocking;
		private Vector3				_startPos;
		private GameObject			_go;
		private Vector3				_destPos;
		private Tween				_tween;
		private bool				_firstFrame = true;
		
        public Translate(GameObject go, Vector3 destination, float time, bool blocking = true)
		{
			_go = go;
            _destPos = destination;            
			// The tween runs from 0 to 1 and is used as the lerp fraction between the start and
			// destination positions.
			_tween = new Tween(0.0f, 1.0f, time);
			_blocking = blocking;
		}
        public Translate(GameObject go, Vector3 destination, float time, Tween.TweenFunction f, bool blocking = true)
        {
            _go = go;
            _destPos = destination;
            _tween = new Tween(0.0f, 1.0f, time, f);
            _blocking = blocking;
        }
		public void Update()
		{
			// The start position is taken at run time, so earlier steps that moved the object are
			// respected. This first Update moves nothing.
			if( _firstFrame )
			{
				_startPos = _go.transform.position;
				_firstFrame = false;
				return;
			}

			// The tween's end is noticed on the Update after it is reached, so finishing takes one
			// frame longer than the tween. The final Lerp has already used the tween's last value.
			if( _tween.IsFinished() )
			{
				_finished = true;
			}
			else
			{				
				_tween.Update( Time.deltaTime );
				_go.transform.position = Vector3.Lerp( _startPos, _destPos, _tween.Value );
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	public class TranslateAndOrientate : ICutSceneOp
	{
		private bool				_finished;
		private bool				_blocking;
		private Vector3				_startPos;
		private Quaternion			_startRot;
		private GameObject			_go;
		
		private GameObject			_target;
		
		private Tween				_tween;
		
		/// <summary>
		/// Kept only so a zero duration can be detected and handled as an instant snap.
		/// </summary>
		private float				_time;
		private bool				_firstFrame = true;
		
		public TranslateAndOrientate(GameObject go, GameObject target, float time, bool blocking = true)
		{
			_go = go;
			_target = target;
			_tween = new Tween(0.0f, 1.0f, time);
			_blocking = blocking;
			_time = time;
		}
		public TranslateAndOrientate(GameObject go, GameObject target, float time, Tween.TweenFunction f, bool blocking = true)
		{
			_go = go;
			_target = target;
			_tween = new Tween(0.0f, 1.0f, time, f);
			_blocking = blocking;
			_time = time;
		}
		public void Update()
		{
			if( _firstFrame )
			{
				_startPos = _go.transform.position;
				// The start rotation is local while the target's rotation is read as localRotation
				// in the slerp, so both sides of the blend are in local space.
				_startRot = _go.transform.localRotation;
				_firstFrame = false;
				
				// With a zero time the object snaps to the target's world position and rotation on
				// the first Update and finishes without running the tween.
				if( _time == 0.0f )
				{
					_go.transform.position = _target.transform.position;
					_go.transform.rotation = _target.transform.rotation;
					_finished = true;
				}
				return;
			}

			if( _tween.IsFinished() )
			{
				Debug.Log( "Target Forward " + _target.transform.forward );
				Debug.Log( "GO Forward " + _go.transform.forward );
				// localRotation is copied after forward, so it is what decides the final
				// orientation.
				_go.transform.forward = _target.transform.forward;
				_go.transform.localRotation = _target.transform.localRotation;
				_finished = true;
			}
			else
			{
				_tween.Update( Time.deltaTime );
				// The target's position is read again every frame, so a target that moves during
				// the tween is still reached.
				_go.transform.position = Vector3.Lerp(_startPos, _target.transform.position, _tween.Value );
				_go.transform.localRotation = Quaternion.Slerp(_startRot, _target.transform.localRotation, _tween.Value );
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	public class OpenCrewLock : ICutSceneOp
	{
		private CrewLock		_crewLock;
		private bool			_finished;
		private bool			_blocking;
		
		/// <summary>
		/// Defaults to non-blocking, unlike most ops in this set.
		/// </summary>
		public OpenCrewLock(CrewLock crewLock, bool blocking = false)
		{
			_crewLock = crewLock;
			_blocking = blocking;
		}
		public void Update()
		{
			if( !_finished )
			{
				_crewLock.OpenLock();
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	/// <summary>
	/// Clears a trigger from the main scripts trigger hash set
	/// </summary>
	public class ClearTrigger : ICutSceneOp
	{
		private bool			_finished;
		private bool			_blocking;
		private GameObject		_owner;
		
		/// <summary>
		/// Removes the owner from MainScript.Main.TriggerSet once. _blocking is never assigned, so
		/// IsBlocking reports false.
		/// </summary>
		public ClearTrigger(GameObject triggerOwner)
		{
			_owner = triggerOwner;
		}
		public void Update()
		{
			if( !_finished )
			{
				MainScript.Main.TriggerSet.Remove( _owner );
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	/// <summary>
	/// Generic scipt to enable components
	/// </summary>
	public class ActivateComponent : ICutSceneOp
	{
		private MonoBehaviour	_component;
		private bool			_finished;
		private bool			_blocking;
		private bool			_activate = true;		
		
		public ActivateComponent(MonoBehaviour component, bool activate = true)
		{

			_component = component;
			_activate = activate;			
		}
		public void Update()
		{
			if( !_finished )
			{				
				// A null component is tolerated: nothing changes, but the op still finishes.
				if( _component != null )
				{
					_component.enabled = _activate;
				}
				
				_finished = true;
			}
		}		
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	public class WalkPlayerTo : ICutSceneOp
	{
		private bool				_blocking;
		private bool				_finished;
		private float				_timeout;
		private Vector3				_destination;
		private PlayerScript		_player;
		private bool _firstFrame = true;
		
		public WalkPlayerTo( Vector3 dest, float timeout, bool blocking )
		{
			_blocking		= blocking;
			_timeout		= timeout;
			_destination	= dest;
			// The player is captured at construction, while the footstep and animator calls below
			// go through MainScript.Main.PlayerScript at update time.
			_player			= MainScript.Main.PlayerScript;
		}
		public void Update()
		{
			if( _firstFrame )
			{
				MainScript.Main.PlayerScript.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Walk;
				
				_firstFrame = false;
			}
			
			// Footsteps are advanced on every Update, including the one that finishes.
			MainScript.Main.PlayerScript.Stats.Footsteps.Update( 1.0f );
			
			// Arrival is tested before walking, with 0.1 passed to U.NearXZ. On arrival only the
			// animator speed is zeroed and the footstep state stays Walk; on timeout it is also
			// set to Stand.
			if( U.NearXZ( _player.gameObject.transform.position, _destination, 0.1f ) )
			{
				MainScript.Main.PlayerScript.Animator.SetFloat( AnimatorParamIds.SpeedId, 0.0f );
				_finished = true;
			}
			else if( _timeout <= 0.0f )
			{
				MainScript.Main.PlayerScript.Animator.SetFloat( AnimatorParamIds.SpeedId, 0.0f );
				MainScript.Main.PlayerScript.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Stand;				
				_finished = true;
			}
			else
			{
				// The timeout is reduced only on frames spent walking. A timeout of 2 at 30 fps
				// allows about 60 walking frames before giving up.
				_player.WalkTo( _destination, _destination, _player.Movement.WalkSpeed );
				_timeout -= Time.deltaTime;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	public class MoveInstant : ICutSceneOp
	{
		private GameObject			_go;
		private Vector3				_dest;
		private bool				_finished;
		
		public MoveInstant( GameObject go, Vector3 dest )
		{
			_go		= go;
			_dest 	= dest;
		}

		public void Update()
		{
			if( !_finished )
			{
				_go.transform.position = _dest;
				_finished = true;
			}
		}

		public bool IsFinished { get { return _finished; } }
		/// <summary>
		/// Teleports on the first Update and never blocks.
		/// </summary>
		public bool IsBlocking { get { return false; } }
	}

	public class AwardTrophy : ICutSceneOp
	{
		private bool						_finished;
		private eTrophy						_trophy;
		
		public AwardTrophy( eTrophy trophy )
		{
			_trophy = trophy;
		}
		public void Update()
		{
			if( !_finished )
			{
				// TrophyManager is reached through MainScript itself, not through MainScript.Main.
				MainScript.TrophyManager.AwardTrophy( _trophy );
				_finished = true;
			}
		}

		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	/// <summary>
	/// Soft pause, used to pause a game os that a cut scene can take place without the player moving around crazy
	/// </summary>
	public class SoftPause : ICutSceneOp
	{
		private bool		_pause;
		private bool		_finished;
		
		public SoftPause( bool pause )
		{
			_pause		= pause;
			_finished	= false;
		}
		/// <summary>
		/// Does the pause.
		/// </summary>
		/// <param name='value'>
		/// Value.
		/// </param>
		public static void DoPause( bool value )
		{
			MainScript.Main.PauseCritter		= value;
			MainScript.Main.PlayerScript.Paused	= value;
			MainScript.Main.DayNightEnabled		= !value;
		}
		
		public void Update()
		{
			if( !_finished )
			{
				DoPause( _pause );
				_finished = true;
			}
		}

		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	public class Child : ICutSceneOp
	{
		private GameObject		_child;
		private GameObject		_parent;
		private bool			_finished;
		
		public Child( GameObject child, GameObject parent )
		{
			_child = child;
			_parent = parent;
			_finished = false;
		}
		public void Update()
		{
			if( !_finished )
			{
				// Assigning transform.parent keeps the child's world position, so only its local
				// values change.
				_child.transform.parent = _parent.transform;
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	/// <summary>
	/// Activates an array of game objects
	/// </summary>
	public class ActivateObject : ICutSceneOp
	{
		private bool		_finished;
		private GameObject[]	_objsToActivate;
		private int			_index;
		private float		_secsPerObj;
		private float		_counter;
		/// <summary>
		/// Never changed, so this op always reports blocking.
		/// </summary>
		private bool		_blocking = true;
		private bool		_activateValue = true;
		/// <summary>
		/// Activation object - used in conjunction with bridge exit
		/// </summary>
		/// <param name='list'>
		/// List.
		/// </param>
		/// <param name='secsPerObj'>
		/// Secs per object.
		/// </param>
		public ActivateObject(GameObject[] list, float secsPerObj = 0.3f)
		{
			_objsToActivate = list;
			_secsPerObj = secsPerObj;
			_index = 0;
			_counter = 0.0f;			
			_activateValue = true;
		}

		/// <summary>
		/// Leaves _secsPerObj and _counter at zero, so the single item is set on the first Update.
		/// </summary>
		public ActivateObject(GameObject item, bool activeValue = true)
		{
			_objsToActivate = new GameObject[] { item };
			_activateValue = activeValue;
		}
		public void Update()
		{
			if( _finished )
			{
				return;
			}
			
			// The counter starts at zero, so the first object changes on the first Update and each
			// later one after about secsPerObj. With four objects at 0.3 s this happens near 0,
			// 0.3, 0.6 and 0.9 s. The array needs at least one element.
			_counter -= Time.deltaTime;
			if( _counter <= 0.0f )
			{
				_objsToActivate[_index].SetActive( _activateValue );
				_index++;
				if( _index == _objsToActivate.Length )
				{
					_finished = true;
				}
				
				// Resetting to the full interval, rather than adding to it, drops any overshoot,
				// so the gap between objects is never shorter than secsPerObj.
				_counter = _secsPerObj;
			}
			
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}
	
	public class ActivateBridgePiece : ICutSceneOp
	{
		private bool				_finished;
		private BridgePieceFX[]		_objsToActivate;
		private int					_index;
		private float				_secsPerObj;
		private float				_counter;
		private bool				_blocking = true;
		public ActivateBridgePiece(BridgePieceFX[] list, float secsPerObj = 0.3f)
		{
			_objsToActivate = list;
			_secsPerObj = secsPerObj;
			_index = 0;
			_counter = 0.0f;
		}
		
		public void Update()
		{
			if( _finished )
			{
				return;
			}
			
			_counter -= Time.deltaTime;
			if( _counter <= 0.0f )
			{
				// Each piece has its GameObject activated and its BridgePieceFX component enabled.
				// The timing follows the same pattern as ActivateObject: the first piece appears
				// on the first Update.
				_objsToActivate[_index].gameObject.SetActive( true );
				_objsToActivate[_index].enabled = true;
				_index++;
				if( _index == _objsToActivate.Length )
				{
					_finished = true;
				}
				
				_counter = _secsPerObj;
			}
			
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	/// <summary>
	/// Play an independent 2d sound
	/// </summary>
	public class PlaySound2d : ICutSceneOp
	{
		private bool						_finished;
		private AdjustableSoundEffect		_effect;
		
		public PlaySound2d( AdjustableSoundEffect effect )
		{
			_effect = effect;
		}

		public void Update()
		{
			if( !_finished )
			{
				SoundEffectManager.Instance.Play2DSound( _effect );
				_finished = true;
			}
		}

		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	public class DropExplosion : ICutSceneOp
	{
		private bool				_finished;
		private Vector3				_location;
		private int					_damage;
		private int					_damageVariance;
		private float				_radius;
		private GameObject			_prefabExplosion;
		private GameObject			_owner;

		public DropExplosion( GameObject owner, Vector3 location, GameObject prefabExplosion, int damage, int damageVariance, float radius )
		{
			_owner 				= owner;
			_location			= location;
			_prefabExplosion	= prefabExplosion;
			_damage				= damage;
			_damageVariance		= damageVariance;
			_radius				= radius;
		}

		public void Update()
		{
			if( !_finished )
			{
				// The explosion is parented under the island and placed at the stored location
				// before its damage is set and it is fired.
				GameObject		explosionInstance = (GameObject)GameObject.Instantiate( _prefabExplosion );
				explosionInstance.transform.parent = MainScript.Main.Island.transform;
				explosionInstance.transform.position = _location;
				Explosion			explosion = explosionInstance.GetComponent<Explosion>();
				// U.LerpF receives Random.value together with the ranges 0..1 and -1..1, and the
				// result is scaled by the variance and floored. FloorToInt rounds toward negative
				// infinity, so −4.5 becomes −5.
				explosion.Damage = _damage + Mathf.FloorToInt( U.LerpF( UnityEngine.Random.value, 0.0f, 1.0f, -1.0f, 1.0f ) * _damageVariance );			
				explosion.Fire( _location, eParticleEffect.Explosion, _radius, _owner );


				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _finished; } }
	}

	/// <summary>
	/// Opens the door - used to open a door, with cut scene
	/// </summary>
	public class OpenDoor : ICutSceneOp
	{
		private bool	_finished;
		private StoneDoor	_door;
		private bool		_removeKey;
		private Blocker 	_blocker;
		
		public OpenDoor( StoneDoor door, bool removeKey )
		{
			_door = door;
			_removeKey = removeKey;
		}

		/// <summary>
		/// The blocker form leaves _door null. The StoneDoor form leaves _blocker null, and Update
		/// uses that to choose which one to open.
		/// </summary>
		public OpenDoor( Blocker _blocker )
		{
			this._blocker = _blocker;
		}

		public void Update()
		{
			if( !_finished )
			{
				if( _blocker == null )
				{
					_door.OpenDoor();
				
					// The player's key is removed only on the StoneDoor path, and only when
					// requested.
					if( _removeKey )
					{
						MainScript.Main.PlayerScript.RemoveKey();
					}
				}
				else
				{
					_blocker.Open();
				}
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	/// <summary>
	/// Interacts with tree - used in conjunction with healing tree (tutorial scene)
	/// </summary>
	public class InteractWithTree : ICutSceneOp
	{
		private bool		_finished;
		private HealingTree	_tree;
		
		public InteractWithTree( HealingTree tree )
		{
			_tree = tree;
		}
		public void Update()
		{
			if( !_finished )
			{
				// Calls the tree's OnInteract once, on the first Update.
				_tree.OnInteract();
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	/// <summary>
	/// Sines the rotate. Does not composite rotations, uses the start point as a basis, and deals with the full rotation of the object
	/// </summary>
	public class SineRotateObject : ICutSceneOp
	{
		private bool		_finished;
		private bool		_blocking;
		private GameObject	_go;
		private Vector3		_rotationAxis;
		private float		_rotationAmount;
		private float		_speed;
		private float		_duration;
		private Quaternion	_originalRot;

		private bool		_firstTime = true;

		public SineRotateObject( GameObject go, Vector3 rotationAxis, float rotAmount, float speed, float duration, bool blocking )
		{
			_go = go;
			_rotationAxis = rotationAxis;
			_rotationAmount = rotAmount;
			_speed = speed;
			_duration = duration;
			_blocking = blocking;
			_firstTime = true;
		}
		public void Update()
		{			
			if( _finished )
			{
				return;
			}

			if( _firstTime )
			{
				_firstTime = false;
				// The base rotation is captured at run time and the first Update applies no swing;
				// every angle is composed onto this rotation, so swings do not accumulate.
				_originalRot = _go.transform.rotation;
				return;
			}

			_duration -= Time.deltaTime;
			
			// Uses the global Time.time rather than the time since the start, so the starting
			// phase depends on when the op runs. With speed 2 and amount 10 the object swings ±10°
			// about the axis with a period of about 3.14 s.
			float		angle = Mathf.Sin( (Time.time) * _speed ) * _rotationAmount;			
			_go.transform.rotation = _originalRot * Quaternion.AngleAxis( angle, _rotationAxis );
						
			if( _duration <= 0.0f )
			{

				// A zero angle gives the identity rotation, so this restores the rotation captured
				// on the first Update.
				_go.transform.rotation = _originalRot * Quaternion.AngleAxis( 0.0f, _rotationAxis );

				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return _blocking; } }
	}

	/// <summary>
	/// Stands the still.
	/// </summary>
	public class StandStill : ICutSceneOp
	{
		private bool _finished;
		
		public StandStill()
		{
		}
		public void Update()
		{
			if( !_finished )
			{
				// Calls StandStill on the player once and does not block.
				MainScript.Main.PlayerScript.StandStill();
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	/// <summary>
	/// Prevents the pause.
	/// </summary>
	public class PreventPause : ICutSceneOp
	{
		private bool		_finished;
		private bool		_value;
		
		public PreventPause( bool value )
		{
			_value = value;
		}
		public void Update()
		{
			if( !_finished )
			{
				// Sets MainScript.Main.PreventPause once to the stored value.
				MainScript.Main.PreventPause = _value;
				_finished = true;
			}
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}

	public class OutroAnimate : ICutSceneOp
	{
		private bool		_finished;

		private Animator	_animatorA;
		private int			_animIdA;

		private Animator	_animatorB;
		private int			_animIdB;

		private Animator	_animatorC;
		private int			_animIdC;

		private bool		_secondTime;
		
		public OutroAnimate( Animator animatorA, int animIdA, Animator animatorB, int animIdB, Animator animatorC, int animIdC )
		{
			_animatorA = animatorA;
			_animIdA = animIdA;


			_animatorB = animatorB;
			_animIdB = animIdB;

			_animatorC = animatorC;
			_animIdC = animIdC;
		
		}

		bool		_firstTime = true;
		
		public void Update()
		{


			// The first Update places the player at PortalPlayerPos, copying both its position and
			// its rotation.
			if( _firstTime )
			{
				MainScript.Main.PlayerObject.transform.position = MainScript.Main.Island.BossSettings.Settings.PortalPlayerPos.transform.position;
				MainScript.Main.PlayerObject.transform.rotation = MainScript.Main.Island.BossSettings.Settings.PortalPlayerPos.transform.rotation;

				_firstTime = false;
				_finished = false;
				_secondTime = true;
			}
			else if( _secondTime )
			{
				_animatorA.PlayInFixedTime( _animIdA, -1, 0.0f );  // play animation on outer boss skele
				
				MainScript.Main.Island.BossSettings.Settings.CrewAnimator.gameObject.SetActive(true);
				MainScript.Main.Island.BossSettings.Settings.CrewAnimator.PlayInFixedTime( BossLevelSettings.OutroCrew, -1, 0.0f );		
	
				_secondTime = false;
			}
			
		}
		
		public bool IsFinished { get { return _finished; } }
		public bool IsBlocking { get { return false; } }
	}
	
	/// <summary>
	/// Descriptor... tells us when an animation ends, and can be blocking or async
	/// </summary>
	public class Animate : ICutSceneOp
	{		
		private int				_frame;   // messy.. needed to fixed problems when resetting animator from initial standing position (idle broken) 
		private bool			_finished;
		private bool			_blocking;
		private Animator		_animator;
		private int				_animId;
		private bool _acceptSkips = false;
		
		public Animate( Animator animator, int animId, bool blocking = true, bool acceptSkips = false )
		{
			_frame = 0;
			_finished = false;
			_animator = animator;
			_animId = animId;
			_blocking = blocking;
			_acceptSkips = acceptSkips;
		}
		public void Update()
		{		
			// Play is issued on the first Update and the second Update only waits. The state
			// checks start on the third call, so GetCurrentAnimatorStateInfo is read after the
			// animator has had a frame to enter the new state; otherwise the previous state would
			// already differ from _animId and the op would finish at once.
			if( _frame == 0 )
			{
				_animator.Play( _animId );
				++_frame;
				return;
			}
			else
			if( _frame == 1 )
			{
				++_frame;
				
				return;
			}

			if(!_finished)
			{
				// A skip cross fades to the StandIdle state for the player's EquipState, with zero
				// fade on layer 0 at normalized time 1, and finishes immediately.
				if( _acceptSkips && MainScript.Main.Controller.AcceptPressed )
				{
					AnimatorStateInfo		animStateInfo = _animator.GetCurrentAnimatorStateInfo( 0 );

					// hack to get around a weird aniamtor that would not transition on its own even tho animation was over
					_animator.CrossFade( AnimatorStateIds.StandIdle[ (int)(MainScript.Main.PlayerScript.EquipState) ], 0.0f, 0, 1.0f );
					_finished = true;
				}
				else
				if(!_animator.IsInTransition(0))
				{
					// Finishes once layer 0 has left the played state and is not mid-transition.
					// For this to work, _animId must be the same kind of hash that nameHash
					// reports.
					if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != _animId)
					{
						_finished = true;
						
					}
				}
				
			}
		}
		public bool IsFinished 
		{ 
			get 
			{ 
				return _finished; 
			} 
		}
		
		
		public bool IsBlocking { get { return _blocking; } }
	}

	/// <summary>
	/// Cross fades into an animation - can be blocking or a-sync
	/// </summary>
	public class CrossFade : ICutSceneOp
	{
		private int				_frame;   // messy.. needed to fixed problems when resetting animator from initial standing position (idle broken) 
		private bool			_finished;
		private bool			_blocking;
		private Animator		_animator;
		private int				_animId;
		private bool _acceptSkips = false;
		private float _crossFade = 0.25f;
		
		public CrossFade( Animator animator, int animId, float crossTime = 0.25f, bool blocking = true, bool acceptSkips = false )
		{
			_frame = 0;
			_finished = false;
			_animator = animator;
			_animId = animId;
			_blocking = blocking;
			_acceptSkips = acceptSkips;
			_crossFade = crossTime;
		}
		public void Update()
		{		
			if( _frame == 0 )
			{
				// The cross fade takes _crossFade seconds. Because the finish check waits until
				// IsInTransition is false, the fade itself is never taken for the end of the
				// animation.
				_animator.CrossFade( _animId, _crossFade );
				++_frame;
				return;
			}
			else
			if( _frame == 1 )
			{
				++_frame;
				return;
			}

			if(!_finished)
			{
				// Skip handling matches Animate: it snaps to the StandIdle state for the player's
				// current EquipState and finishes at once.
				if( _acceptSkips && MainScript.Main.Controller.AcceptPressed )
				{
					AnimatorStateInfo		animStateInfo = _animator.GetCurrentAnimatorStateInfo( 0 );

					// hack to get around a weird aniamtor that would not transition on its own even tho animation was over
					_animator.CrossFade( AnimatorStateIds.StandIdle[ (int)(MainScript.Main.PlayerScript.EquipState) ], 0.0f, 0, 1.0f );
					_finished = true;
				}
				else
				if(!_animator.IsInTransition(0))
				{
					if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != _animId)
					{
						_finished = true;
						
					}
				}
				
			}
		}
		
		public bool IsFinished 
		{ 
			get { return _finished; } 
		}
		
		public bool IsBlocking { get { return _blocking; } }
	}
}
