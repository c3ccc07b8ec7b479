/*
 * Runs the main in-game state. It owns a player-action state machine that holds the player's
 * actions (free control, attacks, roll, jump, equipment changes, tutorial and door states) and
 * ticks it each frame. Update counts game time while not paused. Every 0.2 s it raycasts down from
 * the player to find the current hex, marks that hex discovered, and records when the player has
 * reached the hex's middle. It then updates the day/night cycle and the lantern light, runs queued
 * notices one at a time, turns the HUD compass toward the compass target, and starts or stops the
 * wounded panting sound from changes in movement, equipment and health.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatePlay : IState
{
	public const string Id = "play";
	/// <summary>
	/// Fraction of the hex radius that the player must be within, measured flat from the hex
	/// centre, to count as having entered that hex.
	/// </summary>
	private const float HexEnterDistance = 0.65f;
	/// <summary>
	/// Seconds between hex raycasts.
	/// </summary>
	private const float HexCheckTime = 0.2f;

	private MainScript _main;
	private CameraControlScript _cameraControlScript;
	private PlayerScript _player;
	private StateTabletCarry _tabletCarryState;
	private StateMap _stateMap;
	private StatePickUpMachete _statePickUpMachete;
	private StateOpenDoor _stateOpenDoor;
	private StateUseTree _stateUseTree;
	
	private RaycastHit _hitInfo;
	/// <summary>
	/// _prevHex is the hex found by the last check. _enteredHex is the hex whose centre region the
	/// player has reached; it is reset to null whenever the current hex changes.
	/// </summary>
	private HexMetadata _prevHex;
	private HexMetadata _enteredHex;
	/// <summary>
	/// Set once in the constructor. For example, a hex radius of 2 gives 2 × 0.65 = 1.3 units.
	/// </summary>
	private float HexEnterThreshold;
	
	/// <summary>
	/// Notice queue: only the first entry is updated, and the next is activated when that one
	/// finishes.
	/// </summary>
	private List<INotice> _notifications = new List<INotice>();
	private bool _hideNotices;
	
	private StateMachine _playerActions = new StateMachine();
	
	private Camera UICamera;
	bool _woundedPrev;
	/// <summary>
	/// Reused for every hex check. Only its origin is moved; its direction stays straight down.
	/// </summary>
	private Ray _ray = new Ray(Vector3.zero, Vector3.down);
	
	/// <summary>
	/// Edge-detection flags for the panting logic. Together with _woundedPrev they hold last
	/// frame's moving state, hands-free state and low-health state.
	/// </summary>
	bool _stationaryPrev = true;
	bool _prevHandsFree = true;
	/// <summary>
	/// Starts at float.MaxValue so the first Update runs a hex check at once.
	/// </summary>
	private float _hexCheckTimer = float.MaxValue;
	
	public StatePlay(MainScript main)
	{
		_main = main;
		_cameraControlScript = _main.CameraController;
		_player = _main.PlayerObject.GetComponent<PlayerScript>();
		_stateMap = new StateMap(_main, _player, eMapState.Default);
		
		HexEnterThreshold = _main.MapGenerator.HexRadius * HexEnterDistance;
		
		var swipe = _player.GetComponentInChildren<Swipe>();
		
		// Each action is registered under a string key that states pass to Change. Keys such as
		// "control", used by StateOpenDoor and StatePickUpMachete, must match the names added
		// here.
		_playerActions.Add("control", new StateFreeControl(this, _cameraControlScript, _main.Controller, _playerActions));
		var spinData = _player.gameObject.GetComponent<SpinAttackData>();
		var dashData = _player.gameObject.GetComponent<DashAttackData>();
		_playerActions.Add("slash", new StateSlashNew(_playerActions, _main.Controller, swipe, _cameraControlScript, _player));
		_playerActions.Add("roll", new StateRoll(_playerActions, _main.Controller, _player.gameObject.GetComponent<RollData>(), _cameraControlScript));
		_playerActions.Add("charge_up_spin", new StateChargeUp(_playerActions, _main.Controller, spinData, swipe, _cameraControlScript));
		_playerActions.Add("charge_up_dash", new StateChargeUp(_playerActions, _main.Controller, dashData, swipe, _cameraControlScript));
		_playerActions.Add("spin_attack", new StateSpinAttack(_playerActions, _main.Controller, spinData, swipe, _cameraControlScript));
		_playerActions.Add("dash_attack", new StateDashAttack(_playerActions, _main.Controller, dashData, swipe, _cameraControlScript));
		_playerActions.Add("jump", new StateJump(_playerActions, _main.Controller, _cameraControlScript));
		_playerActions.Add("balance", new StateBalance(_playerActions, _main.Controller, _cameraControlScript));
		_playerActions.Add("shoot_gun", new StateShootGun(_playerActions));
		
		_playerActions.Add("put_machete_away", new StatePutAwayMachete(_cameraControlScript, _playerActions));
		_playerActions.Add("put_lantern_away", new StatePutAwayLantern(_cameraControlScript, _playerActions));
		_playerActions.Add("take_lantern_out", new StateTakeOutLantern(_cameraControlScript, _playerActions));

		_playerActions.Add("shout", new StateShout(_cameraControlScript, _player, _playerActions));
		_playerActions.Add("whistle", new StateWhistle(MainScript.Main, _cameraControlScript, _player, _playerActions));
		_tabletCarryState = new StateTabletCarry(_cameraControlScript, _player, _playerActions);
		
		_playerActions.Add("carry", _tabletCarryState);
		_playerActions.Add("victory", new StateVictory(_main, _cameraControlScript, _player, _playerActions));
		_playerActions.Add("wait_for_anim", new StateWaitForAnim(_player.Animator, _playerActions));
		_playerActions.Add("wait", new StateWait(_playerActions));
		_playerActions.Add("t_wakeup", new StateTutorialWakeUp(_main, _playerActions));
		
		_statePickUpMachete = new StatePickUpMachete(_main, _playerActions);
		_playerActions.Add("t_machete", _statePickUpMachete);
		
		_stateOpenDoor = new StateOpenDoor(_main);
		_playerActions.Add("open_door", _stateOpenDoor);
		
		_stateUseTree = new StateUseTree(_main);
		_playerActions.Add("use_tree", _stateUseTree);
		
		// Free control is made the starting action only after every action is registered.
		_playerActions.Change("control", null);
		
		// Requires a dfGUICamera in the scene at construction; the lookup result is used without a
		// null check.
		UICamera = GameObject.FindObjectOfType<dfGUICamera>().gameObject.GetComponent<Camera>();
	}
	
	public string IdForCompare {
		get {
			return Id;
		}
	}
	
	public StatePickUpMachete StatePickUpMachete {
		get { return _statePickUpMachete; }
	}
	
	public StateOpenDoor StateOpenDoor {
		get { return _stateOpenDoor; }
	}
	
	public StateTabletCarry CarryState { get { return _tabletCarryState; } }
	public StateMachine PlayerAction { get { return _playerActions; } }
	public StateMap StateMap { get { return _stateMap; } }
	public StateUseTree StateUseTree { get { return _stateUseTree; } }
	
	/// <summary>
	/// Leaves the player in the carry state while carrying; otherwise switches to free control.
	/// </summary>
	public void GivePlayerControl()
	{
		if (_player.EquipState == ePlayerEquipState.Carrying) return;
		_playerActions.Change("control", null);
	}
	
	/// <summary>
	/// Formats the hex's axial coordinates as "x,y", so axial (3,-1) gives "3,-1". A null hex gives
	/// "?".
	/// </summary>
	public static string HexName(HexMetadata hex)
	{
		return hex == null ? "?" : string.Format("{0},{1}", hex.Axial.x, hex.Axial.y);
	}
	
	public void Update()
	{
		// Game time and stat tracking advance only while the game is not paused.
		if (!MainScript.Main.IsPaused) {
			MainScript.Main.StatTracking.TrackGameTime();
			MainScript.Main.GameTimeDuration += Time.deltaTime;
		}
		
		_player.DustStats.Update();
		_playerActions.Update();
		_main.Island.UpdateBreadcrumb();

		_hexCheckTimer += Time.deltaTime;
		// Hex detection runs at most once per HexCheckTime. The timer resets to zero, so any time
		// beyond 0.2 s is dropped.
		if (_hexCheckTimer >= HexCheckTime) {
			_hexCheckTimer = 0.0f;
			// The ray starts half a unit above the player and is cast down 10 units, hitting only
			// colliders in the player-location layer mask.
			_ray.origin = _player.gameObject.transform.position + new Vector3(0.0f, 0.5f, 0.0f);
			
			// Cleared first so the current hex stays null when the ray hits nothing.
			_player.CurrentHex = null;
			if (Physics.Raycast(_ray, out _hitInfo, 10.0f, (int)MainScript.Main.PlayerLocationMask)) {
				// The hit collider's object is expected to carry HexMetadata. PlayerDiscovered is
				// set on the first visit, so the discovery stat and the map trophy counter rise
				// once per hex.
				_player.CurrentHex = _hitInfo.collider.gameObject.GetComponent<HexMetadata>();
				if (!_player.CurrentHex.PlayerDiscovered) {
					MainScript.Main.StatTracking.TrackRoomDiscovered();
					MainScript.TrophyManager.IncrementCounter(eTrophyCount.MapAmount, 1);
					_player.CurrentHex.PlayerDiscovered = true;
				}
			}
			
			// Any change of hex, including to or from null, drops the entered mark, so the new hex
			// has to be reached near its centre again.
			bool isEnteringNewHex = _prevHex != _player.CurrentHex;
			if (isEnteringNewHex) {
				_enteredHex = null;
			}
			
			// Only set the "player has entered the current hex" when the player physically overlaps with center of the hex.
			// This ensures we only react to events in a particular hex once the player has meaningfully entered
			// the hex... otherwise the player may only just be touching the extents of the hex and still be in
			// one abandoned.
			if (_player.CurrentHex != _enteredHex) {
				// Distance is measured in the XZ plane. With a threshold of 1.3, a player 1.0 from
				// the centre enters the hex, while one at 1.6 does not yet.
				Vector3 lhv = _player.transform.position;
				lhv.y = 0.0f;
				Vector3 rhv = _player.CurrentHex.gameObject.transform.position;
				rhv.y = 0.0f;
				float hexDistance = (lhv - rhv).magnitude;
				if (hexDistance <= HexEnterThreshold) {
					_enteredHex = _player.CurrentHex;
				}
			}
			
			_prevHex = _player.CurrentHex;
		}
		
		UpdateAmbient();
		HandleNotifications();
		
		UpdateCompass();
		
		// One-frame event flags, set below and used only by the wounded-panting logic in this
		// Update.
		bool isWalking = false;
		bool isStopped = false;
		bool low = false;
		bool equipped = false;
		bool unequipped = false;
		
		// The 0.05 speed threshold and _stationaryPrev turn continuous speed into start and stop
		// events, each raised once per transition.
		if (_stationaryPrev) {
			if (_player.Controller.velocity.magnitude > 0.05f) {
				_stationaryPrev = false;
				isWalking = true;
			}
		}
		if (!_stationaryPrev) {
			if (_player.Controller.velocity.magnitude < 0.05f) {
				_stationaryPrev = true;
				isStopped = true;
			}
		}
		
		// unequipped is raised when the player goes from hands free to holding something. equipped
		// is raised when they return to hands free.
		if (_prevHandsFree && _player.EquipState != ePlayerEquipState.HandsFree) {
			unequipped = true;
			_prevHandsFree = false;
		} else if (!_prevHandsFree && _player.EquipState == ePlayerEquipState.HandsFree) {
			_prevHandsFree = true;
			equipped = true;
		}

		// Above the low-health amount, panting is stopped and the animator's low-health value is
		// set to 0 on every frame.
		if (_player.Stats.Health > _player.LowHealthAmount) {
			_woundedPrev = false;
			SoundEffectManager.Instance.StopWoundedPant();
			if (_player.Animator) {
				_player.Animator.SetFloat(AnimatorParamIds.LowHealthId, 0);	
			}
		} else {
			// low is raised only on the first frame that health is at or below the threshold.
			if (!_woundedPrev) {
				low = true;
				_woundedPrev = true;
			}
			
			// Starting to move or taking something in hand stops panting. Stopping, first becoming
			// low, or returning to hands free starts it, but only with hands free. The low and
			// hands-free cases use a 0.6 s cooloff; a plain stop uses 0.
			if (isWalking || unequipped) {
				SoundEffectManager.Instance.StopWoundedPant();
			} else if (isStopped || low || equipped) {
				if (_player.EquipState == ePlayerEquipState.HandsFree) {
					float cooloffTimeSecs = 0.0f;
					if (low || equipped) {
						cooloffTimeSecs = 0.6f;
					}
					
					SoundEffectManager.Instance.PlayWoundedPant(_player.Stats.Gender, cooloffTimeSecs);
				}
			}
			
			_player.Animator.SetFloat(AnimatorParamIds.LowHealthId, 1.0f);
		}
	}
	
	/// <summary>
	/// Turns the HUD compass toward the compass target as it appears on screen. The player and a
	/// point one unit toward the target are projected through the game camera to viewport space,
	/// then through the UI camera into UI space. The boat icon is then placed 0.18 from the compass
	/// centre. Nothing happens when there is no target.
	/// </summary>
	public void UpdateCompass()
	{
		if (!_player.CompassTarget) {
			return;
		}
	
		// Moves the misc icon to ActorController.ResetPosition on every frame that a target
		// exists.
		_main.Menus.HUD.CompassMiscIcon.transform.position = ActorController.ResetPosition;
	
		GameObject compassTarget = _player.CompassTarget.gameObject;
		GameObject compass = _main.Menus.HUD.Compass.gameObject;
		
		var playerToTarget = compassTarget.transform.position - MainScript.Main.PlayerObject.transform.position;
		// Flattening and normalising give a one-unit horizontal step toward the target, so the
		// screen angle does not depend on the target's height or distance.
		playerToTarget.y = 0.0f;
		playerToTarget.Normalize();
		
		Vector3 playerPos = MainScript.Main.CameraController.Camera.WorldToViewportPoint(_player.transform.position);
		Vector3 playerToTargetPos = MainScript.Main.CameraController.Camera.WorldToViewportPoint(_player.transform.position + playerToTarget);

		Vector3 playerScreenPos = MainScript.Main.Menus.UICamera.ViewportToWorldPoint(playerPos);
		Vector3 playerScreenToTargetPos = MainScript.Main.Menus.UICamera.ViewportToWorldPoint(playerToTargetPos);
		 
		playerScreenToTargetPos.z = 1f;
		playerScreenPos.z = 1f;
		
		// The direction is built from the player's UI-space point and the UI-space point one world
		// unit toward the target. Both are flattened to z = 1, so only the on-screen angle
		// matters.
		var playerToTargetScreenDir = playerScreenPos - playerScreenToTargetPos;
		playerToTargetScreenDir.Normalize();
		
		// up points from the target's screen point toward the player's, so offsetting by -0.18
		// along up places the boat icon on the target's side of the compass.
		compass.transform.up = playerToTargetScreenDir;
		_main.Menus.HUD.CompassBoatIcon.transform.position = compass.transform.position + (compass.transform.up * 0.18f) * -1.0f;
	}
	
	/// <summary>
	/// Uses the same projection as UpdateCompass but with the item's real position instead of a
	/// one-unit step. It returns the point 0.18 from the compass centre on the item's side and
	/// moves nothing.
	/// </summary>
	private Vector3 CalcCompassPosition(GameObject itemToTrack)
	{
		GameObject compassTarget = _player.CompassTarget.gameObject;
		GameObject compass = _main.Menus.HUD.Compass.gameObject;
		
		Vector3 playerPos = MainScript.Main.CameraController.Camera.WorldToViewportPoint(_player.transform.position);
		Vector3 playerToTargetPos = MainScript.Main.CameraController.Camera.WorldToViewportPoint(itemToTrack.transform.position);

		Vector3 playerScreenPos = MainScript.Main.Menus.UICamera.ViewportToWorldPoint(playerPos);
		Vector3 playerScreenToTargetPos = MainScript.Main.Menus.UICamera.ViewportToWorldPoint(playerToTargetPos);
		 
		playerScreenToTargetPos.z = 1f;
		playerScreenPos.z = 1f;
		
		var playerToTargetScreenDir = playerScreenPos - playerScreenToTargetPos;
		playerToTargetScreenDir.Normalize();
		
		return compass.transform.position + (playerToTargetScreenDir * 0.18f) * -1.0f;
	}

	/// <summary>
	/// Only the head notice is updated. When it finishes it is removed and the next one is
	/// activated, so every notice after the first gets Activate from here. While _hideNotices is
	/// set, the queue does not advance.
	/// </summary>
	private void HandleNotifications()
	{
		if (_hideNotices) return;

		if (_notifications.Count > 0) {
			_notifications[0].Update();
			if (_notifications[0].IsFinished()) {
				_notifications.RemoveAt(0);
				if (_notifications.Count > 0) {
					_notifications[0].Activate();
				}
			}
		}
	}
	
	public void OnEnter(object data = null)
	{
	}

	public void OnExit()
	{
		// Pauses the day/night UI element when play is left.
		_main.DayNightUIElement.Pause();
	}

	public void DrawPlayerDebugInfo()
	{
	}
	
	public string DebugInfo { get { return "state play"; }}

	public void OnTop()
	{
	}
	
	/// <summary>
	/// StateRunCutscene also calls this, so the day/night cycle and the lantern light keep updating
	/// during cutscenes.
	/// </summary>
	internal void UpdateAmbient()
	{
		MainScript.Main.DayNight.Update();
		if (MainScript.Main.PlayerScript) {
			MainScript.Main.PlayerScript.UpdateLanternLight();
		}
	}
}
