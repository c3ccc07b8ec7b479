/*
 * Default player-control state: it reads controller input each frame and either changes player
 * state or pushes other game states. Update first refreshes the camera, HUD, idle animations and
 * machete/lantern handling. It then returns early while a boss room locks the player's controls.
 * After that it handles roll, spin and dash, sprint stamina, the crew screen, items, the map,
 * breadcrumbs, trigger use and machete slashes, in that order. Several of these checks can call
 * Change in the same frame. Timers for idle animations, sheathing, sprinting and the triangle hold
 * are kept across frames in this object.
 */
using UnityEngine;

public class StateFreeControl : IState
{
	public const string Id = "control";
	public const float TrianglePressLimit = 2.5f;

	private	CameraControlScript 	_cameraControlScript;
	private	Controller				_controller;
	private	StateMachine			_playerActions;
	
	private	MainScript				_main;
	private	PlayerScript			_playerScript;
	private	CrewStats				_playerStats;
	private GameObject				_playerObject;
	private	StatePlay				_parent;
	private	Menus					_menus;
	
	private	float	_idleMax;
	private	float	_idleTimer;
	private float	_sprintStaminaCounter;
	private float	_machetePutAwayTimer;
	private	bool	_prevNightTimeValue;
	private	bool	_wasTrianglePressed;
	private	float	_trianglePressCount;

	private	RollData _roll;
	private	DashAttackData _dash;
	private SpinAttackData _spin;


	private Vector3 _prevPosCrumb;
	private	StateMap _stateMap;

	public StateFreeControl(StatePlay parent, CameraControlScript camController, Controller controller, StateMachine playerActions)
	{
		_parent = parent;
		_cameraControlScript = camController;
		_controller = controller;
		_playerActions = playerActions;

		_main = MainScript.Main;
		_menus = _main.Menus;
		_playerScript = _main.PlayerScript;
		_playerObject = _main.PlayerObject;
		_playerStats = _main.PlayerStats;
		
		// Each idle animation waits for a freshly generated time, which is regenerated after every
		// bored animation.
		_idleMax = _main.PlayerScript.GenIdleTriggertime();
		_roll = _main.PlayerObject.GetComponent<RollData>();
		_dash = _main.PlayerObject.GetComponent<DashAttackData>();
		_spin = _main.PlayerObject.GetComponent<SpinAttackData>();

		// The map state is created once and the same instance is pushed every time the touchpad is
		// pressed.
		_stateMap = new StateMap(_main, _playerScript, eMapState.Default);
	}

	public string IdForCompare{ get{ return Id; } }

	public void Update()
	{
		_cameraControlScript.UpdateCameraControls(true, true, true);
		
		MainScript.Main.Menus.HUD.UpdateHPStaminaBars();
		HandleIdleAnims();
		HandleEquipmentChanges();
		
		// The boss-room lock comes after the camera, HUD and idle updates, so those keep running
		// while input is locked.
		if (MainScript.Main.Island.IsBossRoomActive)
		{
			if (MainScript.Main.Island.BossSettings.LockPlayerControls)
			{
				return;
			}
		}

		// The cool-off counts down to 0 and never below it, because the roll check below compares
		// it with exactly 0.
		_roll.Cooloff = Mathf.Max(0, _roll.Cooloff - Time.deltaTime);
		
		// turn the player range line on and off
		_playerScript.Line.ManualUpdate();

		// The nearest trigger is looked up once per frame and shared by the triangle and accept
		// checks.
		PlayerTrigger playerTrigger = MainScript.Main.TriggerSet.CalcNearest();
		UpdateSprint();
		
		if (_controller.R3Pressed)
		{
			// A camera reset is skipped while the iso camera is overridden or the current journey
			// is a boss journey.
			if (!_cameraControlScript.IsoCamera.Override)
			{
				bool reset = true;

				if (MainScript.Main.JourneyData != null)
				{
					if (MainScript.Main.JourneyData.IsBoss)
					{
						reset = false;
					}
				}

				if (reset)
				{
					_cameraControlScript.ResetRotation();
				}
			}
		}

		if (_controller.TriangleHeld)
		{
			_wasTrianglePressed = true;
			_trianglePressCount += Time.deltaTime;
			// Holding triangle for more than 2.5 s moves the player to height 8. The destination
			// is the target hex room when CurrentHex is null, and the island spawn point
			// otherwise. The counter then restarts, so a further 2.5 s repeats the move.
			if (_trianglePressCount > TrianglePressLimit)
			{
				if (_playerScript.CurrentHex == null)
				{
					GameObject trigger = _main.Island.AxialToRoom[_main.Island.TargetHex];
					
					_playerObject.transform.position = new Vector3(trigger.transform.position.x, 8f, trigger.transform.position.z);
				}
				else
				{
					_playerObject.transform.position =
						new Vector3(
							_main.Island.PlayerSpawnPosition.x,
							8f,
							_main.Island.PlayerSpawnPosition.z
							);
				}


				_trianglePressCount = 0f;
			}
			
		}
		else
		{
			_trianglePressCount = 0f;
		}

		if (_controller.DeclinePressed)
		{
			// A roll needs stick input beyond WalkThreshold and a passing CanPerform. Otherwise,
			// with the roll upgrade, the no-stamina sound plays only while the roll is cooling off
			// or stamina is below its cost.
			bool isMoving = _controller.Left.AsVector2.magnitude > _playerScript.Movement.WalkThreshold;
			if (isMoving && _roll.CanPerform(_playerScript))
			{
				_playerActions.Change( "roll" );
			}
			else if (_playerScript.HasUpgrade(eUpgrade.Player_Roll))
			{
				if (_roll.Cooloff != 0 || _playerStats.Stamina < _roll.StaminaCostPerRoll)
				{
					SoundEffectManager.Instance.TryPlayNoStaminaDash();
				}
			}
		}
		
		
		if (_controller.L1Pressed )
		{
			if (_playerScript.HasUpgrade(eUpgrade.Player_Spin))
			{
				// Spin only checks stamina here. The dash below deducts its cost at press time,
				// before the charge state starts.
				if (_playerStats.Stamina >= _spin.StaminaCost)
				{
					_playerActions.Change (StateChargeUp.SpinId);
				}
				else
				{
					SoundEffectManager.Instance.TryPlayNoStaminaSpin();
				}
			}
		}

		if (_controller.L2Pressed)
		{
			if (_dash.CanPerform(_playerScript))
			{
				if (_playerStats.Stamina >= _dash.StaminaCost)
				{
					_playerStats.Stamina -= _dash.StaminaCost;
					_playerActions.Change (StateChargeUp.DashId);
				}
				else
				{
					SoundEffectManager.Instance.TryPlayNoStaminaDash();
				}
			}
		}
		

		
		// R1, the four item flicks and the touchpad form one else-if chain, so at most one of them
		// acts per frame, with R1 first.
		if (_controller.R1Pressed)
		{
			// The crew screen only opens on an island outside a boss room; otherwise the decline
			// sound plays.
			if (MainScript.Main.Island && !MainScript.Main.Island.IsBossRoomActive)
			{
				SoundEffectManager.Instance.OnMenuAccept();
				_main.States.Push(new StateFadeOut(new StateManageCrew(_main, _playerScript, eManageEnterMode.Normal)));
			}
			else
			{
				SoundEffectManager.Instance.OnMenuDecline();
			}
		}
		else if (_controller.Dpad.FlickLeft)
		{
			// Slots 0 to 3 map to left, up, right and down.
			_playerScript.UseItem(_playerScript.ItemSlotList[0]);
		}
		else if (_controller.Dpad.FlickUp)
		{
			_playerScript.UseItem(_playerScript.ItemSlotList[1]);
		}
		else if (_controller.Dpad.FlickRight)
		{
			_playerScript.UseItem(_playerScript.ItemSlotList[2]);
		}
		else if (_controller.Dpad.FlickDown)
		{
			_playerScript.UseItem(_playerScript.ItemSlotList[3]);
		}
		else if (_controller.TouchpadPressed && !MainScript.Main.Island.IsBossRoomActive)
		{
			_main.States.Push(_stateMap);
		}
		
		
		
		if (_controller.TrianglePressed && playerTrigger != null &&
			playerTrigger.Owner.IsTriangleUsed)
		{
			_playerScript.InstructCrewToGetTablet();
		}

		if (_controller.L3Pressed)
		{
			// Returning here also skips the accept and slash checks below for this frame.
			if (!_playerScript.HasUpgrade(eUpgrade.Player_BreadCrumbs))
				return;
			MainScript.Main.Island.CreateBreadcrumbsToShip(_playerScript.transform.position);
		}
		
		// Using a nearby trigger takes priority over slashing. A slash needs the machete upgrade
		// and a swipe cool-down of exactly 0.
		if (_controller.AcceptPressed && playerTrigger != null)
		{
			playerTrigger.Owner.OnUse();
		}
		else if (_main.PlayerScript.HasUpgrade(eUpgrade.Player_Machete))
		{
			if (_controller.SquarePressed)
			{
				if (_playerScript.Swipe.SwipeCoolCounter == 0)
				{
					_playerActions.Change( "slash" );
					_machetePutAwayTimer = 0f;
				}
			}
		}
	}

	private	void UpdateSprint()
	{
		_playerScript.Movement.Sprinting = _controller.R2Held &&
			_playerScript.HasUpgrade(eUpgrade.Player_Sprint) && _cameraControlScript.Velocity.magnitude > 0.1f;
		
		// Sprinting stops once stamina is at or below the cost minus one. For example, with a cost
		// of 5, stamina of 4 or less cancels the sprint.
		if (_playerStats.Stamina <= _playerScript.Movement.SprintStaminaCost-1)
		{
			_playerScript.Movement.Sprinting = false;
		}
		
		if (_playerScript.Movement.Sprinting)
		{
			// Each SprintStaminaPenaltySecs of sprinting removes SprintStaminaCost. The partial
			// count is kept while not sprinting.
			_sprintStaminaCounter += Time.deltaTime;
			
			if (_sprintStaminaCounter >= _playerScript.Movement.SprintStaminaPenaltySecs)
			{
				_playerScript.Stats.Stamina -= _playerScript.Movement.SprintStaminaCost;
				_sprintStaminaCounter = 0f;
			}
		}
	}

	public void HandleEquipmentChanges()
	{
		if (_playerScript.HasMacheteOut())
		{
			// The added time is capped at 0.033 s per frame, so a long hitch cannot sheath the
			// machete early. For example, a 0.1 s frame adds only 0.033.
			_machetePutAwayTimer += Mathf.Min(Time.deltaTime, 0.033f);
			float speed	= _playerScript.Animator.GetFloat(AnimatorParamIds.SpeedId);

			// The machete is only put away when the animator speed is effectively zero, meaning
			// the player is standing still.
			if (_machetePutAwayTimer >= _playerScript.MacheteStats.IdleTimeToSheath && speed < 0.0001f)
			{
				_playerActions.Change ("put_machete_away");
			}
		}
		else
		{
			_machetePutAwayTimer = 0f;
		}
		
		// The lantern check runs only when day and night flip, not every frame.
		if (_prevNightTimeValue != _main.DayNight.IsNight)
		{
			_playerScript.DoLanternOutCheck(_main.DayNight.IsNight, _parent.PlayerAction);
			_prevNightTimeValue = _main.DayNight.IsNight;
		}
	}

	public void OnEnter(object data = null)
	{
		_machetePutAwayTimer = 0f;

		if (_main.DayNight != null)
		{
			// Syncing the night flag here stops HandleEquipmentChanges from repeating the same
			// check on the first frame.
			_playerScript.DoLanternOutCheck(_main.DayNight.IsNight, _parent.PlayerAction);
			_prevNightTimeValue = _main.DayNight.IsNight;
		}
		
		if (MainScript.Main != null && MainScript.Main.TriggerSet != null)
		{
			MainScript.Main.TriggerSet.RefreshNavbar();
		}
	}

	public void OnExit()
	{
		_playerScript.Animator.speed = 1;
	}
	
	private	void	HandleIdleAnims()
	{
		// At low health the idle timer is neither advanced nor reset, so bored animations pause.
		if (_playerScript.Stats.Health <= _playerScript.LowHealthAmount)
		{
			return;
		}
		
		if (AnimatorStateIds.IsIdleState(_playerScript.Animator.GetCurrentAnimatorStateInfo(0).nameHash))
		{
			_idleTimer += Time.deltaTime;
			if (_idleTimer > _idleMax )
			{
				_idleTimer = 0f;
				_playerScript.PlayBored();
				_idleMax = _main.PlayerScript.GenIdleTriggertime();
			}
		}
		else
		{
			_idleTimer = 0;
		}
	}

	public string DebugInfo { get{ return "Player control";} }

	public void OnTop()
	{
		Debug.Log("On top");
		MainScript.Main.TriggerSet.RefreshNavbar();
	}
}
