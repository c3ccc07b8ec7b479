/*
 * Defines cut-scene operations, each exposing Update, IsFinished and IsBlocking, with all progress
 * kept in fields so that repeated Update calls carry it forward. Most ops do their work on the
 * first Update and report finished straight away. The dialog ops (MessageBox, MessageYesNoBox,
 * TalkBox) work differently: they build a UI box from a prefab, advance on button releases, and
 * finish only after the box reports it has turned off and has been destroyed. The fade and camera
 * ops step a Tween by Time.deltaTime each frame and finish when the tween does. Shared game state
 * is reached through MainScript.Main: menus, controller, camera, player, island and the state
 * stack.
 */
using System;
using UnityEngine;

namespace CutSceneOps
{
	/// <summary>
	/// Shows one or more messages in sequence in a single box, advancing on a button release, and
	/// keeps pausing disabled while the box is up.
	/// </summary>
	public class MessageBox : ICutSceneOp
	{
	/// <summary>
	/// Starts true so the first Update builds the box; cleared at the end of that setup branch.
	/// </summary>
	private bool _firstTimeFlag = true;
	/// <summary>
	/// Set once the box has turned off and been destroyed; after that, Update returns immediately.
	/// </summary>
	private bool _finished	= false;
		public enum eLocalise
		{
			Localise,
			DebugRaw
		}
		public enum eBoxType
		{
			Normal,
			PointLeft
		}
		public enum eBoxPos
		{
			Bottomish,
			Custom
		}
		
		private eLocalise		_localiseOption;
		private string[]		_messageList;
		/// <summary>
		/// Position of the shown message in _messageList; advanced on each accepted release until
		/// it reaches the last entry.
		/// </summary>
		private int				_index;
		private dfControl		_parentControl;
		private UIMessageBox	_messageBox;
		private dfControl		_boxControl;
		/// <summary>
		/// Set after the last message is accepted; from then on, Update only polls IsOff to tear
		/// the box down.
		/// </summary>
		private bool			_waitingForTurnOff;
		/// <summary>
		/// Swallows the release of a press that was already held when the box appeared, so that
		/// press does not also advance the box.
		/// </summary>
		private bool			_ignoreFirstRelease;
		private Vector3			_position;
		private eBoxType		_boxType;
		private eBoxPos			_boxPos;
		private eControlIcon	_acceptButton;
		/// <summary>
		/// The PreventPause value from before the box opened, put back during teardown.
		/// </summary>
		private bool			_oldPause;
	
		/// <summary>
		/// Custom-position constructor: the box is placed at position exactly as given, and it
		/// defaults to the left-pointing prefab.
		/// </summary>
		public MessageBox( string[] messageList, Vector3 position,eBoxType boxType = eBoxType.PointLeft, eControlIcon button = eControlIcon.Accept )
		{
			_messageList = messageList;
			_parentControl = MainScript.Main.Menus.Control;
			_localiseOption = eLocalise.Localise;
			_position = position;			
			_boxType = boxType;
			_boxPos = eBoxPos.Custom;
			_acceptButton = button;
		}
		
		/// <summary>
		/// Single-message form: the string is wrapped in a one-element array, so Update treats it
		/// like any list, and the box goes to the bottomish spot.
		/// </summary>
		public MessageBox( string message, eLocalise localiseOption = eLocalise.Localise )
		{
			_messageList = new string[]{ message };
			_parentControl = MainScript.Main.Menus.Control;
			_localiseOption = localiseOption;
			_boxType = eBoxType.Normal;
			_boxPos = eBoxPos.Bottomish;
		}
		
		public MessageBox( string[] messageList, eLocalise localiseOption = eLocalise.Localise, eControlIcon button = eControlIcon.Accept )
		{
			_messageList = messageList;
			_parentControl = MainScript.Main.Menus.Control;
			_localiseOption = localiseOption;
			_boxType = eBoxType.Normal;
			_boxPos = eBoxPos.Bottomish;
			_acceptButton = button;
		}
		
		/// <summary>
		/// Shows k as-is under DebugRaw; otherwise k is used as a localisation key. The localised
		/// path assigns the text twice, deactivating the text object before the second assignment
		/// and reactivating it after.
		/// </summary>
		private void SetText( string k )
		{
			if( _localiseOption == eLocalise.DebugRaw )
			{
				_messageBox.Text.Text = k;
			}
			else
			{
				_messageBox.Text.Text = Localisation.Get( k );
				_messageBox.Text.gameObject.SetActive(false);
				_messageBox.Text.Text = Localisation.Get( k );
				_messageBox.Text.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Per-frame state machine: the first call builds and shows the box, later calls handle
		/// accept releases, and after the last message it waits for the box to report off before
		/// cleaning up. Only one of these phases runs per call.
		/// </summary>
		public void Update()
		{
			if( _finished )
			{
				return;
			}
			
			if( _firstTimeFlag )
			{
				// Saved before PreventPause is forced on, so the teardown branch can restore
				// whatever was set before.
				_oldPause = MainScript.Main.PreventPause;
				MainScript.Main.PreventPause = true;
				
				_boxControl = _parentControl.AddPrefab( GetBoxType() );
				_boxControl.Pivot = dfPivotPoint.MiddleCenter;
				
				//If the box is of type bottomish, it will override any settings it is given and instead set itself to bottomish base on the height width of the screen.
				//If the box is of a custom type, then it will respect whatever position is given.
				if( _boxPos == eBoxPos.Bottomish )
				{
					// Centres the box horizontally and places it 96 above the parent's bottom
					// edge, with y negated. Example: a 1920x1080 parent and a 400x200 box give x =
					// 960 - 200 = 760 and y = -(1080 - 200 - 96) = -784.
					_boxControl.Position = new Vector3( _parentControl.Width / 2 - _boxControl.Width / 2, ( _parentControl.Height - _boxControl.Height - 96) * -1 );
				}
				else
				{
					_boxControl.Position = _position;
				}
				
				// The prefab must carry a UIMessageBox; every later step goes through this
				// component.
				_messageBox	= _boxControl.gameObject.GetComponent<UIMessageBox>();
				
				//Set Button then Initalise;
				if( _acceptButton != eControlIcon.Accept ) 
				{
					// Only a non-Accept icon swaps the button sprite, looked up in
					// UINavbar.ControlIconDict, so that dictionary needs an entry for the chosen
					// icon.
					_messageBox.Button.SpriteName = UINavbar.ControlIconDict[_acceptButton];
					_messageBox.Init();
				}
				
				// Requires at least one message, because index 0 is read unconditionally.
				SetText( _messageList[0] );
				_messageBox.TurnOn();
				
				//Default display in OK if only one message left, else display NEXT.
				if( _messageList.Length == 1 )
					_messageBox.NextLabel.Text = Localisation.Get( "OK" );
				else
					_messageBox.NextLabel.Text = Localisation.Get( "NEXT" );
				
				// Init runs after the label text is chosen; it is called again later when the
				// label switches to OK.
				_messageBox.Init();
				
				//Check if the accept button is still held.
				if( MainScript.Main.Controller.AcceptHeld )
				{
					_ignoreFirstRelease = true;	
				}
				
				_firstTimeFlag = false;
			}
			else if( _waitingForTurnOff )
			{
				// Teardown waits until the box reports off, so its turn-off can play out over
				// several frames before removal.
				if( _messageBox.IsOff() )
				{
					_parentControl.RemoveControl( _boxControl );			
					UnityEngine.Object.Destroy( _boxControl.gameObject );
				
					MainScript.Main.PreventPause = _oldPause;
					_finished = true;
				}
				// Returns on every frame while waiting, so no input is handled during the
				// turn-off.
				return;
			}
			
			// The Accept icon advances on a menu-accept release and the Map icon on a touchpad
			// release; other icons match neither input.
			var pressedAccept = ( MainScript.Main.Controller.MenuAcceptReleased && _acceptButton == eControlIcon.Accept )
							|| ( MainScript.Main.Controller.TouchpadReleased && _acceptButton == eControlIcon.Map );
			if( pressedAccept )
			{
				if( _ignoreFirstRelease )
				{
					// Only the first qualifying release is swallowed; the flag clears itself.
					_ignoreFirstRelease = false;
					return;
				}
				
				SoundEffectManager.Instance.OnMenuAccept();
				
				// Example with three messages: releases at index 0 and 1 call PressButton and show
				// the next text, reaching index 2 switches the label to OK, and the release at
				// index 2 turns the box off.
				if( _index == _messageList.Length - 1 )
				{
					_messageBox.TurnOff();
					_waitingForTurnOff = true;
				}
				else
				{
					_messageBox.PressButton();
					++_index;
					SetText( _messageList[_index] );
				
					if( _index == _messageList.Length - 1 )
					{
						_messageBox.NextLabel.Text = Localisation.Get( "OK" );
						_messageBox.Init();
					}
				}
			}
		}
		
		/// <summary>
		/// Maps _boxType to its prefab; a value not listed in the switch gives null.
		/// </summary>
		private GameObject GetBoxType()
		{
			switch( _boxType )
			{
			case eBoxType.Normal:
				return MainScript.Main.Menus.PrefabMessageBox.gameObject;
			case eBoxType.PointLeft:
				return MainScript.Main.Menus.PrefabMessageBoxLeft.gameObject;
			}
			return null;
		}
	
		public bool IsFinished				{ get { return _finished; } }
		public bool IsBlocking				{ get { return true;  } }
	}
	//This op has to be named after the bool it is altering as it is effectively a hack around the issue of forcing the night mode within the game as soon as that op is reached.
	//This is because IsNight is DERIVED when this is set to true.
	//It would be far better if IsNight was settable, but there is quite a lot of code already hardcoded against IsNight not being settable. :-/
	public class ForceNight : ICutSceneOp
	{
		private bool	   			_finished;
		private bool 				_blocking;
		private bool				_firstFrame = true;
		
		public ForceNight( bool blocking )
		{
			_blocking = blocking;
			_finished = false;
			_firstFrame = true;
		}
		
		/// <summary>
		/// Night is requested only on the first frame; the op then finishes on whichever frame
		/// DayNight.IsNight first reads true, which may be several frames later.
		/// </summary>
		public void Update()
		{
			//Start processing the 'Alter DayTime' script in the DayNightUI, which will force into night in x amount of seconds. and set NextNightIsSlowNight to true.
			if( _firstFrame )
			{
				_firstFrame = false;
				
				MainScript.Main.DayNightUIElement.NextNightIsSlowNight = true;
				MainScript.Main.Menus.HUD.DayNightUI.ForceNight();
			}
			
			if( MainScript.Main.DayNight.IsNight )
				_finished = true;	
		}
		
		public bool IsFinished				{ get { return _finished; } }
		public bool IsBlocking				{ get { return _blocking; } }
	}
	
	public class SetLanternLight : ICutSceneOp
	{
		private bool _onOff;
		private bool _firstFrame = true;
		
		public SetLanternLight( bool d )
		{
			_onOff = d;
		}
		
		public void Update()
		{
			if( _firstFrame )
			{
				MainScript.Main.PlayerScript.TurnLanternLight( _onOff );
				_firstFrame = false;
			}
		}
		
		/// <summary>
		/// Derived from _firstFrame, so the op reports finished right after the first Update that
		/// switched the lantern.
		/// </summary>
		public bool IsFinished				{ get { return !_firstFrame; } }
		public bool IsBlocking				{ get { return false; } }
	}
	
	/// <summary>
	/// Yes/no dialog that reports the choice through an IYesNoListener once the box has turned off.
	/// </summary>
	public class MessageYesNoBox : ICutSceneOp
	{
		private bool			_finished	= false;
		private dfControl		_parentControl;
		private dfControl		_boxControl;
		private UIYesNoBox		_yesNoBox;
		private string			_content;
		private string			_acceptLabel;
		private string			_declineLabel;
		private IYesNoListener	_listener;
		private bool			_ignorePause;
		private bool			_firstTimeFlag = true;
		private bool			_ignoreFirstRelease;
		private bool			_waitingForTurnOff;
		private bool			_pressedAccept;
	
		/// <summary>
		/// Strings are localised once, at construction; a null parent falls back to the main menu
		/// control.
		/// </summary>
		public MessageYesNoBox( string content, string acceptLabel, string declineLabel, IYesNoListener listener, bool ignorePause = false, dfControl parent = null )
		{
			_content = Localisation.Get(content);
			_acceptLabel = Localisation.Get(acceptLabel);
			_declineLabel = Localisation.Get(declineLabel);
			_listener = listener;
			if( parent == null )
				_parentControl = MainScript.Main.Menus.Control ;
			else
				_parentControl = parent;
			// Starts true, so the first accept or back release is swallowed unless DontIgnorePress
			// clears the flag before that release arrives.
			_ignoreFirstRelease = true;
			_ignorePause = ignorePause;
		}
		
		public void Update()
		{
			if( _finished )
			{
				return;
			}
			
			if( _firstTimeFlag )
			{
				//Set up the dialog box in the centre of the parent.
				_boxControl = _parentControl.AddPrefab( MainScript.Main.Menus.PrefabMessageBoxYesNo.gameObject );
				_boxControl.Pivot = dfPivotPoint.MiddleCenter;
				// Centres the box in the parent. Example: a 1920x1080 parent and a 600x300 box
				// give x = 960 - 300 = 660 and y = -(540 - 150) = -390.
				_boxControl.Position = new Vector3( _parentControl.Width / 2 - _boxControl.Width / 2, (_parentControl.Height / 2 - _boxControl.Height / 2 ) * -1 );
				
				_yesNoBox = _boxControl.gameObject.GetComponent<UIYesNoBox>();
				_yesNoBox.Text.Text = _content;
				_yesNoBox.YesLabel.Text = _acceptLabel;
				_yesNoBox.NoLabel.Text = _declineLabel;
				_yesNoBox.IgnorePause = _ignorePause;
				
				_yesNoBox.TurnOn();
				
				//Check if the accept button is still held.
				if( MainScript.Main.Controller.AcceptHeld )
				{
					// This only ever sets the flag, so it changes anything only if DontIgnorePress
					// ran before the first Update.
					_ignoreFirstRelease = true;	
				}
				
				_firstTimeFlag = false;
			}
			else if( _waitingForTurnOff )
			{
				if( _yesNoBox.IsOff() )
				{
					// The box is destroyed and the op marked finished before the listener is
					// called, so the callback runs with the dialog already gone and IsFinished
					// already true.
					KillDialogbox();
					
					_finished = true;
					
					if( _pressedAccept )
					{
						_listener.OnYes();
					}
					else
					{
						_listener.OnNo();	
					}
				}
				return;
			}
			
			if( MainScript.Main.Controller.MenuAcceptReleased )
			{
				if( _ignoreFirstRelease )
				{
					_ignoreFirstRelease = false;
					return;
				}
				
				// The sound follows the highlighted choice; the same choice is stored below as the
				// result.
				if( _yesNoBox.IsSetToYes )
				{
					SoundEffectManager.Instance.OnMenuAccept();
				}
				else
				{
					SoundEffectManager.Instance.OnMenuDecline();
				}
				
				_yesNoBox.TurnOff();
				// Read right after TurnOff and kept in _pressedAccept for the listener call once
				// the box is off.
				_pressedAccept = _yesNoBox.IsSetToYes;
				
				_waitingForTurnOff = true;
			}
			else if( MainScript.Main.Controller.MenuBackReleased )
			{
				// Back shares the same one-time release swallow as accept.
				if( _ignoreFirstRelease )
				{
					_ignoreFirstRelease = false;
					return;
				}
				
				//Always returns No on Decline
				SoundEffectManager.Instance.OnMenuDecline();
				
				// The highlighted option is ignored here.
				_pressedAccept = false;
				_yesNoBox.TurnOff();
				
				_waitingForTurnOff = true;
			}
		}
		
		/// <summary>
		/// Removes the box from its parent and destroys its GameObject. It relies on _boxControl,
		/// which is only set by the first Update.
		/// </summary>
		public void KillDialogbox()
		{
			_parentControl.RemoveControl( _boxControl );			
			UnityEngine.Object.Destroy( _boxControl.gameObject );
		}
		
		/// <summary>
		/// Clears the release swallow so the very first release counts; this must be called before
		/// that release arrives.
		/// </summary>
		public void DontIgnorePress()
		{
			_ignoreFirstRelease = false;
		}
		
		public bool IsFinished				{ get { return _finished; } }
		public bool IsBlocking				{ get { return true;  } }
	}

	/// <summary>
	/// Works like MessageBox, but uses the talk-box prefab at a fixed position, with no button
	/// override and no pause handling.
	/// </summary>
	public class TalkBox : ICutSceneOp
	{
	private bool _firstTimeFlag = true;
	private bool _finished	= false;
		public enum eLocalise
		{
			Localise,
			DebugRaw
		}
		
		private eLocalise		_localiseOption;
		private dfControl		_parentControl;
		private UIMessageBox	_messageBox;
		private dfControl		_boxControl;
		private bool			_waitingForTurnOff;
		private string[]		_content;
		private int				_index;
		private bool			_ignoreFirstRelease;

		public TalkBox( string[] content, eLocalise localiseOption = eLocalise.Localise )
		{
			_content = content;
			_parentControl = MainScript.Main.Menus.Control;
			_localiseOption = localiseOption;
		}
		
		public TalkBox( string content, eLocalise localiseOption = eLocalise.Localise )
		{
			_content = new string[]{ content };
			_parentControl = MainScript.Main.Menus.Control;
			_localiseOption = localiseOption;
		}
		
		private void SetText( string k )
		{
			if( _localiseOption == eLocalise.DebugRaw )
			{
				_messageBox.Text.Text = k;
			}
			else
			{
				_messageBox.Text.Text = Localisation.Get( k );
			}
		}

		public void Update()
		{
			// MainScript.Main.Controller.Update runs on every call, including after the op has
			// finished.
			MainScript.Main.Controller.Update();
			if( _finished )
			{
				return;
			}
			
			if( _firstTimeFlag )
			{
				_boxControl = _parentControl.AddPrefab( MainScript.Main.Menus.PrefabTalkBox.gameObject );
				
				_messageBox			= _boxControl.gameObject.GetComponent<UIMessageBox>();
				_boxControl.Pivot	= dfPivotPoint.MiddleCenter ;
				// Fixed coordinates, not derived from the parent's size.
				_boxControl.Position= new Vector3( 908, -629 );
				
				// _index is 0 here, so at least one entry is required.
				SetText( _content[_index] );

				_messageBox.TurnOn();

				//Default display in OK if only one message left, else display NEXT.
				if( _content.Length == 1 ) 
					_messageBox.NextLabel.Text = Localisation.Get( "OK" );
				else _messageBox.NextLabel.Text = Localisation.Get( "NEXT" );
				
				_messageBox.Init();
				
				//Check if the accept button is still held.
				if( MainScript.Main.Controller.AcceptHeld )
				{
					_ignoreFirstRelease = true;	
				}
				
				_firstTimeFlag = false;
			}
			else if( _waitingForTurnOff )
			{
				if( _messageBox.IsOff() )
				{
					_parentControl.RemoveControl( _boxControl );			
					UnityEngine.Object.Destroy( _boxControl.gameObject );
				
					_finished = true;
				}
				return;
			}
			
			if( MainScript.Main.Controller.MenuAcceptReleased )
			{
				if( _ignoreFirstRelease )
				{
					_ignoreFirstRelease = false;
					return;
				}
				
				SoundEffectManager.Instance.OnMenuAccept();

				// Same advance rule as MessageBox: the release on the last entry turns the box off
				// instead of advancing.
				if( _index == _content.Length - 1 )
				{
					_messageBox.TurnOff();
						
					_waitingForTurnOff = true;
				}
				else
				{
					_messageBox.PressButton();
					++_index;
					SetText( _content[_index] );
					
					if( _index == _content.Length - 1 )
					{
						_messageBox.NextLabel.Text = Localisation.Get( "OK" );
						_messageBox.Init();
					}
				}
			}
		}

		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return true; } }
	}


	public class DestroyObject : ICutSceneOp
	{
		private bool			_finished;
		private GameObject		_go;
		
		public DestroyObject( GameObject go )
		{
			_go = go;
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				// Unity's bool conversion treats a null or already destroyed object as false; the
				// op still finishes in that case.
				if( _go )
				{
					// Moved to ActorController.ResetPosition before Destroy, which Unity carries
					// out at the end of the frame rather than immediately.
					_go.transform.position = ActorController.ResetPosition;
					UnityEngine.Object.Destroy( _go );
				}
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}

	public class ParentToIsland : ICutSceneOp
	{
		private bool			_finished;
		private GameObject		_go;
		
		public ParentToIsland( GameObject go )
		{
			_go = go;
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				if( _go )
				{
					// Activated and reparented under the island; a missing object is skipped and
					// the op still finishes.
					_go.gameObject.SetActive( true );
					_go.transform.parent = MainScript.Main.Island.transform ;
				}
				_finished = true;
			}
		}

		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}
	
	public class ClearArea : ICutSceneOp
	{
		private bool	 			_finished;
		private Vector3				_location;
		
		public ClearArea( Vector3 location )
		{
			_location = location;
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				// The location takes the player's current height, so the two points passed to the
				// check below differ only horizontally; the radius passed is 2.
				_location.y = MainScript.Main.PlayerObject.transform.position.y;
				
				//Only hurt the player if they are inside the orb.
				if( U.SpherePointCollision( MainScript.Main.PlayerObject.transform.position, _location, 2f ) )
				{
					// Calls TakeDamage with an amount of 0 and the location as the source point.
					MainScript.Main.PlayerScript.TakeDamage( _location, 0, eHitType.Default );
				}
				
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}

	public class SpawnSecondaryItem : ICutSceneOp
	{
		private bool	 			_finished;
		private eItemType			_spawnType;
		private Vector3				_location;
		
		public SpawnSecondaryItem( Vector3 location )
		{
			// The item type is drawn when the op is built, not when it runs.
			_spawnType = MainScript.Main.ItemSettings.GetRandomItem();
			_location = location;
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				// Taken from the pool and placed at the stored location.
				var newItem = MainScript.Main.Pool.Item( _spawnType );
				newItem.transform.position = _location;
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}

	public class SpawnPrefab : ICutSceneOp
	{
		private bool	 			_finished;
		private GameObject			_prefab;
		private Vector3				_location;
		
		public SpawnPrefab( Vector3 location, GameObject prefab )
		{
			_prefab = prefab;
			_location = location;
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				ForceSpawn( _location, _prefab );
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
		
		/// <summary>
		/// Instantiates with identity rotation and parents the copy to the island; being internal
		/// static, it can be called without an op instance.
		/// </summary>
		internal static void ForceSpawn( Vector3 location, GameObject prefab )
		{
			//This will force the spawn into the game. RIGHT NOW!
			var temp = UnityEngine.Object.Instantiate( prefab, location, Quaternion.identity ) as GameObject;
			temp.transform.parent = MainScript.Main.Island.transform ;
		}
	}

	
	public class StopParticleEffect : ICutSceneOp
	{
		private bool	 			_finished;
		private ParticleSystem		_particle;
		
		public StopParticleEffect( ParticleSystem p )
		{
			_particle = p;
			_finished = false;
		}


		public void Update()
		{
			if( !_finished )
			{
				_particle.Stop();
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}

	public class ParticleEffect : ICutSceneOp
	{
		private bool	 			_finished;
		private eParticleEffect		_effect;
		private ParticleSystem		_particle;
		private Vector3 			_location;
		
		public ParticleEffect( eParticleEffect p, Vector3 location )
		{
			_effect = p;
			_location = location;
			_finished = false;
			_particle = null;
		}
		
		public ParticleEffect( ParticleSystem p, bool blocking = false )
		{
			_particle = p;
			// The location is taken from the system's current position, so Update replays the
			// effect where the system already is.
			_location = p.transform.position ;
			_finished = false;
		}
		
		public ParticleEffect(ParticleSystem particleSystem, Vector3 _targetPos)
		{
			_particle = particleSystem;
			// Update moves the given system to _targetPos before playing it.
			_location = _targetPos;
		}

		public void Update()
		{
			if( !_finished )
			{
				// A null _particle selects the ParticleEffectManager path, keyed by _effect;
				// otherwise the given system is moved and played.
				if( _particle == null )
					ParticleEffectManager.Instance.Play( _effect, _location, false );
				else
				{
					_particle.transform.position = _location;
					_particle.Play();
				}

				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}
	

	public class SpawnTrackedCritter : ICutSceneOp
	{
		private bool	 			_finished;
		private GameObject			_prefab;
		private Vector3				_location;
		private GameObject			_parent;
		private bool				_isBoss;
		private IBossDeathListener	_bossDeathListener;
		private Quaternion			_rotation;
		
		public SpawnTrackedCritter( GameObject prefab, GameObject parent, Vector3 location, Quaternion rotation, IBossDeathListener bdl = null )
		{
			_prefab = prefab;
			_location = location;
			_rotation = rotation;
			// Having a listener marks the critter as a boss. Boss and tracked are exclusive: a
			// boss gets the listener on its Brain, and any other critter gets
			// CritterStats.Tracked.
			_isBoss = bdl != null;
			_parent = parent;
			_finished = false;
			_bossDeathListener = bdl;
		}

		public void Update()
		{
			if( !_finished )
			{
				var spawned = MainScript.Main.CreateActor( _prefab, _parent, "spawned_critter", _location );
				var stats = spawned.GetComponent<CritterStats>();
				
				if (_isBoss)
				{
					spawned.GetComponent<Brain>().BossDeathListener = _bossDeathListener;
				}
				else
				{
					stats.Tracked = true;
				}

				// Position is set again after CreateActor, and the requested rotation is applied
				// here.
				spawned.gameObject.transform.position = _location ;
				spawned.gameObject.transform.rotation = _rotation;

			    Animator anim = spawned.GetComponent<Animator>();
				anim.enabled = true;
				// The Animator is enabled and put straight into the idle state.
				anim.Play(AnimatorCritterStateIds.IdleId);
				
				_finished = true;
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		/// <summary>
		/// Reports blocking, although all the work completes in a single Update.
		/// </summary>
		public bool IsBlocking					{ get { return true; } }
	}

	public class LockControls : ICutSceneOp
	{
		private bool	 			_lockControls;
		private bool	 			_finished;
		private IsoCamera			_isoCam;
		
		public LockControls( bool enable )
		{
			_lockControls = enable;
			_finished = false;
			_isoCam = MainScript.Main.CameraController.IsoCamera;
		}

		public void Update()
		{
			if( !_finished )
			{
				// Stored on the island's BossSettings; passing false releases the lock.
				MainScript.Main.Island.BossSettings.LockPlayerControls = _lockControls ;
				_finished = true;
			}
		}

		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}
	
	public class OverrideCamera : ICutSceneOp
	{
		private bool	 			_enable;
		private bool	 			_finished;
		private IsoCamera			_isoCam;
		
		public OverrideCamera( bool enable )
		{
			_enable = enable;
			_finished = false;
			_isoCam = MainScript.Main.CameraController.IsoCamera;
		}

		public void Update()
		{
			if( !_finished )
			{
				_isoCam.Override = _enable;
				_finished = true;
				
				// Only when enabling: the offset is zeroed and the focus snapped to the desired
				// focus. Disabling just clears Override.
				if( _isoCam.Override )
				{
					_isoCam.Offset = Vector3.zero;
					_isoCam.SetFocusToDesiredFocus();
				}
			}
		}

		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}


	//This eliminates the need for an Activate state for 'receiver' when dealing with boss sequences, as now you can just trigger invincibility without having to change
	//the current state (possibly losing control of the intended flow of the boss door receiver.)
	public class TriggerInvincibility : ICutSceneOp
	{
		private bool _finished;

		public TriggerInvincibility()
		{
			_finished = false;
		}

		public void Update()
		{
			if( !_finished )
			{
				_finished = true;
				MainScript.Main.PlayerScript.TriggerInvincible( 3f );
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}
	
	public class SwapState : ICutSceneOp
	{
		private bool	 			_finished;
		private IState _s;
		
		public SwapState( IState s )
		{
			_finished = false;
			_s	= s;
		}

		public void Update()
		{
			if( !_finished )
			{
				// Marked finished before the swap, so the swap runs at most once.
				_finished = true;
				
				// Replaces the top of the state stack: the current top is popped and _s is pushed
				// in its place.
				MainScript.Main.States.Pop();
				
				UnityEngine.Debug.Log( "Popping " + _s.DebugInfo );
				UnityEngine.Debug.Log( "Pushing " + _s.DebugInfo );
				
				MainScript.Main.States.Push( _s );
			}
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return false; } }
	}
	

	public class FadeSpriteRenderer : ICutSceneOp
	{
		private Tween	 			_tween;
		private SpriteRenderer		_control;
		private bool				_isBlocked;
		
		public FadeSpriteRenderer( SpriteRenderer control, float from, float to, float duration, Tween.TweenFunction f, bool isBlocked = true )
		{
			_control = control;
			_tween = new Tween( from, to, duration, f );
			
			_isBlocked = isBlocked;
		}

		public void Update()
		{			
			// Each frame the tween advances by Time.deltaTime, and its value replaces only the
			// alpha of the colour, keeping RGB.
			_tween.Update( Time.deltaTime );
			float value = _tween.Value;
			Color c = _control.color;
			c.a = value;
			_control.color = c;
		}
		
		public bool IsFinished					{ get { return _tween.IsFinished(); } }
		public bool IsBlocking					{ get { return _isBlocked; } }
	}
	
	public class FadeTextMesh : ICutSceneOp
	{
		private Tween		_tween;
		private TextMesh	_control;
		private bool		_isBlocked;
		
		public FadeTextMesh( TextMesh control, eFadeType type, bool isBlocked = true, float duration = 1f )
		{
			_control = control;
			
			// ToOne fades in from 0 to 1 with EaseOutCirc; any other type fades out from 1 to 0
			// with EaseInCirc.
			if( type == eFadeType.ToOne )
			{
				_tween = new Tween( 0f, 1f, duration, Tween.EaseOutCirc );
			}
			else
			{
				_tween = new Tween( 1f, 0f, duration, Tween.EaseInCirc );
			}
			
			_isBlocked = isBlocked;
		}

		public void Update()
		{			
			_tween.Update( Time.deltaTime );
			float value = _tween.Value;
			Color c = _control.color;
			c.a = value;
			_control.color = c;
		}
		
		public bool IsFinished					{ get { return _tween.IsFinished(); } }
		public bool IsBlocking					{ get { return _isBlocked; } }
	}
	
	public class FadeControl : ICutSceneOp
	{
		private Tween	 	_tween;
		private dfControl 	_control;
		private bool		_isBlocking;
		
		public FadeControl( dfControl control, eFadeType type, bool isBlocked = true, float duration = 1f )
		{
			_control = control;
			
			if( type == eFadeType.ToOne )
			{
				_tween = new Tween( 0f, 1f, duration, Tween.EaseOutCirc );
			}
			else
			{
				_tween = new Tween( 1f, 0f, duration, Tween.EaseInCirc );
			}
			_isBlocking = isBlocked;
		}

		public void Update()
		{			
			_tween.Update( Time.deltaTime );
			float value = _tween.Value;
			// Writes the tween value to the control's Opacity.
			_control.Opacity = value;
		}
		
		public bool IsFinished					{ get { return _tween.IsFinished(); } }
		public bool IsBlocking					{ get { return _isBlocking; } }
	}
	
	public class FadeHud : ICutSceneOp
	{
		private Tween	 	_tween;
		private bool		_isBlocking;
		
		public FadeHud( eFadeType type, bool isBlocked = true, float duration = 1f )
		{
			if( type == eFadeType.ToOne )
			{
				_tween = new Tween( 0f, 1f, duration, Tween.EaseOutCirc );
			}
			else
			{
				_tween = new Tween( 1f, 0f, duration, Tween.EaseInCirc );
			}
			_isBlocking = isBlocked;
		}

		public void Update()
		{
			// Stops writing HUD opacity once the tween is done.
			if( _tween.IsFinished() )
				return;
			
			_tween.Update( Time.deltaTime );
			float value = _tween.Value;
			MainScript.Main.Menus.HUD.Opacity = value;
		}
		
		public bool IsFinished					{ get { return _tween.IsFinished(); } }
		public bool IsBlocking					{ get { return _isBlocking; } }
	}
	
	
	public class RestoreCamera : ICutSceneOp
	{
		private Tween	 		_tween;
		private bool			_isBlocking;
		private Vector3			_originalPosition;
		private Quaternion		_originalRotation;
		private eCamMoveType	_moveType;
		
		private Camera			_camera;
		private IsoCamera		_isoCam;
		private bool			_isoCamEnabled;
		
		/// <summary>
		/// Stays false until the first Update: the reverse of the other ops' first-time flags.
		/// </summary>
		private bool			_firstTimeFlag;
		
		public RestoreCamera( float duration = 2f, bool blocking = true )
		{
			_isBlocking = blocking;
			_firstTimeFlag = false;
			_tween = new Tween ( 0f, 1f, duration, Tween.EaseOutCirc );
			
			_camera = MainScript.Main.CameraController.Camera;
			_isoCam = MainScript.Main.CameraController.IsoCamera;
		}

		public void Update()
		{
			if ( !_firstTimeFlag )
			{
				_firstTimeFlag = true;
				// The starting pose is captured on the first Update rather than at construction,
				// so it is the camera pose at the moment the op actually runs.
				_originalRotation	= _isoCam.transform.rotation ;
				_originalPosition	= _isoCam.transform.position ;
				
				_isoCamEnabled		= _isoCam.Override;
				// Override is forced on for the blend, and the previous value is kept in
				// _isoCamEnabled for restoring at the end.
				_isoCam.Override	= true;
			}
			
			_tween.Update( Time.deltaTime );
			float value = _tween.Value;
			
			// The target pose is re-read each frame, so the blend follows the player-control
			// transform if it moves. Example: at value 0.5 the camera sits halfway between the
			// captured pose and the target.
			Transform playerControl = MainScript.Main.CameraController.TransformForPlayerControl();
			_isoCam.transform.position = Vector3.Lerp( _originalPosition, playerControl.transform.position, value );
			_isoCam.transform.rotation = Quaternion.Slerp( _originalRotation, playerControl.transform.rotation, value );
			
			if( _tween.IsFinished() )
			{
				// Restored on the frame the tween finishes.
				_isoCam.Override	= _isoCamEnabled;
			}
		}
		
		public bool IsFinished					{ get { return _tween.IsFinished(); } }
		public bool IsBlocking					{ get { return _isBlocking; } }
	}
	
	public class MoveCameraOutro : ICutSceneOp
	{
		private Tween	 		_moveTween;
		private GameObject		_target;
		private bool			_finished;
		private float			_duration;
		private Vector3			_originalPos;
		private Quaternion		_originalRot;
		private bool			_firstTime = true;
		private bool			_isBlocking = true;
		
		public MoveCameraOutro( GameObject target, float duration, bool isBlocking = true )
		{
			_target	 = target;
			_duration = duration;
			_isBlocking = isBlocking;
		}

		public void Update()
		{
			GameObject isoCam =  MainScript.Main.CameraController.IsoCamera.gameObject;
			if( _firstTime )
			{
				_originalPos = isoCam.transform.position ;
				_originalRot = isoCam.transform.rotation ;
				// The start pose and tween are set up on the first Update, not at construction.
				_moveTween = new Tween( 0f, 1f, _duration, Tween.EaseOutSine );
				_firstTime = false;
				
				// A zero duration snaps straight to the target and finishes without stepping the
				// tween.
				if( _duration == 0 )
				{
					isoCam.transform.position = _target.transform.position ;
					isoCam.transform.rotation = _target.transform.rotation ;
					_finished = true;
					return;
				}
			}
			
			_moveTween.Update( Time.deltaTime );
			float value = _moveTween.Value;
			 
			// The target's position and rotation are re-read each frame.
			isoCam.transform.position = Vector3.Lerp( _originalPos, _target.transform.position, value );
			isoCam.transform.rotation = Quaternion.Slerp( _originalRot, _target.transform.rotation, value );
			
			if( _moveTween.IsFinished() ) 
			{ 
				_finished = true;
            }
		}
		
		public bool IsFinished					{ get { return _finished; } }
		public bool IsBlocking					{ get { return _isBlocking; } }
	}
}
