/*
 * Runs a boss fight as one state of the main state stack. The constructor collects the attack
 * cycles from the settings object, registers them in a nested state machine and picks a cycle
 * order by zone. It also builds the pools of mines, cannonballs, explosions and shooter critters.
 * OnEnter spawns the boss and starts the intro. Each frame, Update drives a top-level phase
 * switch: in the fight phases it ticks the current cycle and moves to the next entry of CycleOrder
 * when that cycle reports it is finished. The cycles and cutscene ops call back through
 * SendMessage and the Prepare methods, and the death and outro paths build cutscenes that Update
 * plays in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Owns the mines it pools (each mine gets this as Parent and comes back through OnMineDestroyed).
/// It is the spawner of the pooled shooter critters, whose OnDeath clears their drop-zone slot. It
/// also receives the boss messages sent by cutscene ops and cycles.
/// </summary>
public class StateBossRoom : IBossDeathListener, ISpawner, IMineOwner, IState, IBossMessageListener {
	/// <summary>
	/// Top-level phase read by the switch in Update; finer attack behaviour lives in the cycle
	/// states held by _stateCycle.
	/// </summary>
	private enum eBossState
	{
		IntroState,
		AtlantisRunMine,
		RunCycle,
		CameraToCanon,
		BossJumpOutofArena,
		BossCanonLand,
		BossDie,
		Outro,
		PSXFadeOut,
        WaitForGameOverTrigger,
	};

	/// <summary>
	/// Entries of CycleOrder; CycleIdToStateId turns each value into the Id string under which that
	/// cycle is registered in _stateCycle.
	/// </summary>
	public enum eCycleId
	{
		Bomb,
		Slam,
		Charge,
		Spin,
        Gun,
        Mine
	};

	/// <summary>
	/// Returned by both IdForCompare and DebugInfo.
	/// </summary>
	public readonly string Id = "StateBossRoom";

    /// <summary>
    /// Camera position captured when EnterCameraToCanon builds its cutscene.
    /// </summary>
    Vector3 _originalCamPos = Vector3.zero;

	StateBossRoom.eBossState _bossState;
	ScreenAnnounceBoss _screen;
	MainScript _main;
	BossLevelSettings _settings;
	HexMetadata _meta;
	/// <summary>
	/// Handed to the boss Brain on spawn, and told OnDeath from the BossDie phase outside Atlantis.
	/// </summary>
	IBossDeathListener _bossDeathListener;

	/// <summary>
	/// Seconds used by PrepareForJumpUp for both the HUD fade back in and the camera restore.
	/// </summary>
	public float CamToPlayerDuration = 0.5f;

	/// <summary>
	/// Cutscene fields are filled by the Enter, Prepare and outro builders and ticked by Update.
	/// _bossJump is ticked in the jump phases, _bossDieCutscene in BossDie, Outro and PSXFadeOut,
	/// and the two outro cutscenes run back to back in Outro.
	/// </summary>
	CutSceneOps.CutScene _toPlayerCutscene;
	CutSceneOps.CutScene _toCanonCutscene;
	CutSceneOps.CutScene _bossJump;
	CutSceneOps.CutScene _bossDieCutscene;
	CutSceneOps.CutScene _outroCutscene;
    CutSceneOps.CutScene _outroCutscene2;

    Animator CanonAnimatior;

	/// <summary>
	/// Parallel arrays with one cannonball and one explosion per bomb, sized by the bomb cycle's
	/// Amount and parked off-field until placed.
	/// </summary>
	Canonball[] _canonBallList;
	Explosion[] _explosionList;
	/// <summary>
	/// A permutation of the drop-zone indices, reshuffled before bombs, mines or critters are
	/// placed so that zones are picked at random without repeats.
	/// </summary>
	int[] _dropZoneIndices;

	/// <summary>
	/// Set from the settings in EnterIntroState; read and written by others through BossHealth.
	/// </summary>
	int _bossHealth;

	/// <summary>
	/// Pool of shooter critters that SpawnCritters places on free drop zones.
	/// </summary>
	GameObjectPool CannonPool = new GameObjectPool();

	/// <summary>
	/// Holds the postState passed to EnterCameraToCanon.
	/// </summary>
	StateBossRoom.eBossState _nextState;

	/// <summary>
	/// Hit gating: after the boss is hit, _canTakeHit stays false until Update sees the square
	/// button released.
	/// </summary>
	bool _bossHasBeenHitThisTurn;
	bool _canTakeHit = true;
	DizzyEffect _dizzyEffect;
	CritterStats _pirateStats;
	Animator _pirateAnimator;
	PirateSettings _pirateBoss;
	Brain _pirateBrain;
    /// <summary>
    /// Set by the MovePlayerWithJoint message; while true, Outro copies the joint transform onto
    /// the player every frame.
    /// </summary>
    bool _movePlayerWithJoint;

    float _debugOut;
    Blocker _blocker;

	/// <summary>
	/// Holds the intro and every present cycle, keyed by their Id strings. Update and OnHit cast
	/// Current to ICycle, so every registered state must implement it.
	/// </summary>
	StateMachine _stateCycle = new StateMachine();

    BossIntro _bossIntro;
    BombCycle _bombCycle;
    SlamCycle _slamCycle;
    ChargeCycle _chargeCycle;
    SpinCycle _spinCycle;
    GunCycle _gunCycle;
    MineCycle _mineCycle;

    /// <summary>
    /// Default order, kept only for zones the constructor does not match; Desert, Swamp, Snow and
    /// Atlantis replace it.
    /// </summary>
    public StateBossRoom.eCycleId[] CycleOrder = new eCycleId[] { eCycleId.Bomb, eCycleId.Slam };
	/// <summary>
	/// Index of the next CycleOrder entry AdvanceCycle will start; wraps to 0 at the end of the
	/// array.
	/// </summary>
	int _cycleIndex;
    bool _bossIsVunerable;

    /// <summary>
    /// The flash colour and alpha drive the "_FlashColor" fade on the boss meshes during BossDie;
    /// the alpha starts at 1 and decays toward 0.
    /// </summary>
    Color _flashColor = Color.white;
    float _alpha = 1.0f;
    /// <summary>
    /// Round-robin position in the boss shoot sounds; OnShoot advances it modulo the array length.
    /// </summary>
    int _shootIndex;

	/// <summary>
	/// BossIntro, BombCycle and SlamCycle are fetched and initialised without a check, so the
	/// settings object must carry them. Charge, Spin, Gun and Mine cycles are registered only when
	/// their component exists, so a zone's CycleOrder can only name cycles whose component is on
	/// that object.
	/// </summary>
	public StateBossRoom(MainScript main, BossLevelSettings settings, ScreenAnnounceBoss screen, IBossDeathListener bsl, Blocker blocker)
	{
        // Starts unlocked; only OnOutroTriggerEntered sets it true.
        LockPlayerControls = false;
        _bossIntro = settings.gameObject.GetComponent<BossIntro>();
        _bombCycle = settings.gameObject.GetComponent<BombCycle>();
        _slamCycle = settings.gameObject.GetComponent<SlamCycle>();

        // Each cycle gets the settings and this room, which it uses to call back into SendMessage
        // and the Prepare methods.
        _bossIntro.Init(settings, this);
        _bombCycle.Init(settings, this);
        _slamCycle.Init(settings, this);

        _stateCycle.Add(BombCycle.Id, _bombCycle);
        _stateCycle.Add(SlamCycle.Id, _slamCycle);
        _stateCycle.Add(BossIntro.Id, _bossIntro);

        _chargeCycle = settings.gameObject.GetComponent<ChargeCycle>();
        if (_chargeCycle)
        {
            _chargeCycle.Init(settings, this);
            _stateCycle.Add(ChargeCycle.Id, _chargeCycle);
        }

        _spinCycle = settings.gameObject.GetComponent<SpinCycle>();
        if (_spinCycle)
        {
            _spinCycle.Init(settings, this);
            _stateCycle.Add(SpinCycle.Id, _spinCycle);
        }

        _gunCycle = settings.gameObject.GetComponent<GunCycle>();
        if (_gunCycle)
        {
            _gunCycle.Init(settings, this);
            _stateCycle.Add(GunCycle.Id, _gunCycle);
        }

        _mineCycle = settings.gameObject.GetComponent<MineCycle>();
        if (_mineCycle)
        {
            _mineCycle.Init(settings, this);
            _stateCycle.Add(MineCycle.Id, _mineCycle);
        }
        
        _main = main;
		_screen = screen;
		_bossDeathListener = bsl;
		_settings = settings;

		_bossState = StateBossRoom.eBossState.IntroState;
        
        _blocker = blocker;

        // The zone picks the order of attack cycles, and each of the first three zones has a debug
        // option that cuts the order to its single special cycle. For example, Desert without the
        // debug option gives {Bomb, Charge}, and AdvanceCycle then alternates Bomb, Charge, Bomb,
        // and so on.
        eZone zone = MainScript.Main.JourneyData.Zone;

        if(zone == eZone.Desert)
        {
            if(_settings.DebugOptions == BossLevelSettings.eBossDebug.InDesertSkipToCharge)
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Charge };
            }
            else
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Bomb, eCycleId.Charge };
            }
        }
        else if (zone == eZone.Swamp)
        {
            if (_settings.DebugOptions == BossLevelSettings.eBossDebug.InSwampSkipToSpin)
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Spin };
            }
            else
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Bomb, eCycleId.Spin };
            }
        }
        else if (zone == eZone.Snow)
        {
            if (_settings.DebugOptions == BossLevelSettings.eBossDebug.InSnowSkipToGun)
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Gun };
            }
            else
            {
                CycleOrder = new StateBossRoom.eCycleId[] { eCycleId.Bomb, eCycleId.Gun };
            }
        }
        else if (zone == eZone.Atlantis)
        {
            // Atlantis uses four cycles, shuffled in Update and on every wrap in AdvanceCycle,
            // with the MineCycle run between each of them.
            CycleOrder = new eCycleId[] { eCycleId.Gun,  eCycleId.Charge, eCycleId.Slam, eCycleId.Spin };
        }

        Debug.Log("Bomb cycle amount " + _bombCycle.Amount);

        // The shooter pool uses the prefab and pool size from the critter spawn settings, and its
        // objects are parented under the island.
        CannonPool.Init(_settings.CritterSpawnSettings.PrefabShooter, _settings.CritterSpawnSettings.PoolSize, MainScript.Main.Island.gameObject);

        // Mines are preallocated only when a MineCycle exists; otherwise both mine lists stay
        // null. All MaxNumberOfMines mines start inactive, parked at the reset position, in the
        // store list.
        if(_mineCycle != null)
        {
            _storeMineList = new List<SporeScript>(_mineCycle.MaxNumberOfMines);
            _activeMineList = new List<SporeScript>(_mineCycle.MaxNumberOfMines);

		    for(int i = 0; i < _mineCycle.MaxNumberOfMines; i++)
            {
			    GameObject mineGO = (GameObject)GameObject.Instantiate(_mineCycle.PrefabMine);
			    mineGO.transform.position = ActorController.ResetPosition;
                mineGO.transform.parent = MainScript.Main.Island.transform;
			    SporeScript mine = mineGO.GetComponent<SporeScript>();
			    // Giving each mine this as Parent is what routes it back into OnMineDestroyed
			    // later.
			    mine.Parent = this;
			    mine.gameObject.SetActive(false);
                _storeMineList.Add(mine);
            }
        }

        // Cannonballs and explosions are built once here and reused every bombing round; the
        // explosions are made quiet.
        _canonBallList = new Canonball[_bombCycle.Amount];
		_explosionList = new Explosion[_bombCycle.Amount];

		for(int i = 0;i < _canonBallList.Length;i++)
		{
			GameObject bulletGo = (GameObject)GameObject.Instantiate(_bombCycle.PrefabBomb);
			bulletGo.transform.position = ActorController.ResetPosition;
			bulletGo.transform.parent = MainScript.Main.Island.transform;
			_canonBallList[i] = bulletGo.GetComponent<Canonball>();

			GameObject explodeGo = (GameObject)GameObject.Instantiate(_bombCycle.PrefabExplosion);
			explodeGo.transform.position = ActorController.ResetPosition;
			explodeGo.transform.parent = MainScript.Main.Island.transform;
			_explosionList[i] = explodeGo.GetComponent<Explosion>();
			_explosionList[i].IsQuiet = true;
		}

		// The indices start as the identity, for example a DropZoneCount of 5 gives {0,1,2,3,4};
		// later shuffles reorder them but keep each zone exactly once.
		int dropZoneCount = _bombCycle.DropZoneCount;
        Debug.Log("Drop Zone Count " + dropZoneCount);

		_dropZoneIndices = new int[dropZoneCount];
		for(int i = 0;i < _dropZoneIndices.Length;i++)
		{
			_dropZoneIndices[i] = i;
		}

        CanonAnimatior = _settings.Canon.GetComponent<Animator>();
        // One slot per drop zone; a slot holds the shooter critter standing there, or null when
        // the zone is free.
        CannonPositions = new GameObject[_bombCycle.DropZoneCount];
    }

	public string IdForCompare { get { return Id; } }
	public List<CrewStats> CrewList { get; set; }
	public Canonball[] CanonballList { get { return _canonBallList; } }
	public Explosion[] ExplosionList { get { return _explosionList; } }
	public int BossHealth { get { return _bossHealth; } set { _bossHealth = value; } }
	public DizzyEffect DizzyEffect { get { return _dizzyEffect; } set { _dizzyEffect = value; } }
	public Animator Animator { get { return _pirateAnimator; } }
	public PirateSettings Boss { get { return _pirateBoss; } }
	public Brain BossBrain { get { return _pirateBrain; } }
	public BossLevelSettings Settings { get { return _settings; } }
	public GameObject[] CannonPositions { get; set; }

	public bool CanTakeHit { get { return _canTakeHit; } set { _canTakeHit = value; } }
	public bool HasBossBeenHitThisTurn { get { return _bossHasBeenHitThisTurn; } set { _bossHasBeenHitThisTurn = value; } }

	public Blocker Blocker { get { return _blocker; } }
    /// <summary>
    /// Reads the GunCycle component, so it needs that component to be present.
    /// </summary>
    public float BossBulletSpeed { get { return _gunCycle.BulletSpeed; } }
    /// <summary>
    /// True only while the current cycle state is the SpinCycle and that cycle reports it is
    /// spinning; in every other cycle it is false.
    /// </summary>
    public bool IsBossSpinning
    {
        get
        {
            if(_stateCycle.Current is SpinCycle)
            {
                return _spinCycle.IsSpinning;
            }

            return false;
        }
    }

    /// <summary>
    /// Returns at once unless the top of the main state stack is play, player damage or player
    /// death, so every phase, cutscene and effect below freezes under any other state on top.
    /// </summary>
    public void Update()
	{
        if (!(
            MainScript.Main.States.Top is StatePlay ||
            MainScript.Main.States.Top is StatePlayerTakeDamage ||
            MainScript.Main.States.Top is StatePlayerDeath))
        {
            return;
        }

		// The dizzy effect is created in EnterIntroState, which OnEnter calls before the first
		// Update.
		_dizzyEffect.Update();
		
		// Re-arms hit-taking only when the boss was hit this turn and the square button has just
		// been released.
		if(MainScript.Main.Controller.SquareReleased && _canTakeHit == false && _bossHasBeenHitThisTurn == true)
		{
			_canTakeHit = true;
		}

		switch(_bossState)
		{
		// The player is held still while the intro cycle runs. When it finishes, Atlantis shuffles
		// its order and runs the MineCycle first; every other zone starts the first CycleOrder
		// entry. Both pass true, as AdvanceCycle does for its fromIntro argument.
		case eBossState.IntroState:
        {
                _main.PlayerScript.StandStill();
                _stateCycle.Update();
                ICycle currentCycle = (ICycle)_stateCycle.Current;
                if(currentCycle.IsFinished())
                {	
				    if(MainScript.Main.JourneyData.Zone == eZone.Atlantis)
				    {	
					    U.Shuffle(CycleOrder);
					    _stateCycle.Change(MineCycle.Id, true);
					    _bossState = eBossState.AtlantisRunMine;
				    }
				    else
				    {
					    AdvanceCycle(true);
				    }					
                }
		        break;
        }
        // In Atlantis the mine cycle sits between attack cycles; when it finishes, the next entry
        // of CycleOrder starts.
        case eBossState.AtlantisRunMine:
			{
				_stateCycle.Update();
				ICycle currentCycle = (ICycle)_stateCycle.Current;
				if(currentCycle.IsFinished())
				{
					AdvanceCycle(false);
				}
				break;
			}

		// When the current attack finishes, Atlantis returns to the MineCycle and other zones go
		// straight to the next entry. An Atlantis fight therefore runs Mine, X, Mine, Y, and so
		// on, while a Desert fight runs Bomb, Charge, Bomb, Charge.
		case eBossState.RunCycle:
			{
				_stateCycle.Update();
				ICycle currentCycle = (ICycle)_stateCycle.Current;

				if(currentCycle.IsFinished())
				{
                    if (MainScript.Main.JourneyData.Zone == eZone.Atlantis)
                    {
                        _stateCycle.Change(MineCycle.Id);
                        _bossState = eBossState.AtlantisRunMine;
                    }
                    else
                    {
                        AdvanceCycle(false);
                    }

				}
			}
			break;

		// Once the jump-out cutscene is done, the landing cutscene replaces it in _bossJump and
		// the phase moves to BossCanonLand.
		case eBossState.BossJumpOutofArena:
			{
				_bossJump.Update();
				if(_bossJump.IsFinished)
				{
					EnterBossCanonLand();
				}
			}
			break;

		// After landing, the state machine is changed to SlamCycle and then at once to BombCycle,
		// so BombCycle is the current cycle when RunCycle resumes.
		case eBossState.BossCanonLand:
			{
				_bossJump.Update();
				if(_bossJump.IsFinished)
				{
					_stateCycle.Change(SlamCycle.Id);
                    _stateCycle.Change(BombCycle.Id);
                    _bossState = StateBossRoom.eBossState.RunCycle;
				}
			}
			break;

		// Each frame the alpha moves 5·deltaTime of the way toward 0, a decay rather than a linear
		// fade. At 60 fps the factor is about 0.083, so the alpha goes 1, 0.917, 0.84 over the
		// first frames.
		case eBossState.BossDie:
			{
				_bossDieCutscene.Update();

                _alpha = Mathf.Lerp(_alpha, 0.0f, Time.deltaTime * 5.0f);
                _flashColor.a = _alpha;
                BossBrain.Mesh.material.SetColor("_FlashColor", _flashColor);

                // Only the secondary mesh is checked for null before it is tinted.
                if(BossBrain.SecondaryMesh != null)
                {
                    BossBrain.SecondaryMesh.material.SetColor("_FlashColor", _flashColor);
                }

                // Runs once: the switch to WaitForGameOverTrigger stops this block from repeating,
                // and nothing happens while the player is dying on top of this state.
                if (_bossDieCutscene.IsFinished && !((MainScript.Main.States.Top is StatePlayerDeath)))
				{
					// ** TROPHY
					MainScript.TrophyManager.IncrementCounter(eTrophyCount.BossKillAmount, 1);
					MainScript.TrophyManager.AwardTrophy(eTrophy.BossKill);

                    Debug.Log("Boss die cutscene.");

                    _bossState = eBossState.WaitForGameOverTrigger;

                    // Outside Atlantis the boss door is told here: it marks the zone complete and
                    // shuts the room down; in Atlantis the room stays up for the portal outro,
                    // which deactivates it after the second outro cutscene.
                    if (MainScript.Main.JourneyData.Zone != eZone.Atlantis)
                    {
                        _bossDeathListener.OnDeath();
                    }

				}
			}
			break;

        // Idle phase; it stays here until OnOutroTriggerEntered moves the fight to Outro.
        case eBossState.WaitForGameOverTrigger:
        {
				break;
            }

        // Any unfinished part of the death cutscene keeps ticking alongside the outro. The first
        // outro cutscene plays in full before the second one starts, and the room is only torn
        // down and handed to GameOverTransOut when the second finishes.
        case eBossState.Outro:
			{
				if(!_bossDieCutscene.IsFinished)
				{
					_bossDieCutscene.Update();
				}

				if(_movePlayerWithJoint)
				{
					// Copies the joint transform onto the player each frame so the player follows
					// the animated joint.
					U.CopyTransform(_settings.ChildPlayerToThisObject.transform, MainScript.Main.PlayerObject.transform);
				}

				if(_outroCutscene.IsFinished)
				{

					_outroCutscene2.Update();
					if(_outroCutscene2.IsFinished)
					{
						_main.Island.DeactivateBossRoom();
						MainScript.Main.PlayerScript.EndOfGameHidePlayer();
						MainScript.Main.PlayerScript.GetCrewReadyToMoveIsland();
						MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
						
						GameOverTransOut transOut = MainScript.Main.Island.gameObject.AddComponent<GameOverTransOut>();

						// The transition is told to deactivate the portal close-up object, which
						// the second outro cutscene switched on.
						transOut.GoToDeactivate = Settings.PortalCloseUp;
						transOut.Init();
					}
					else
					{
						// Ticks the player's footsteps while the second outro cutscene is still
						// running.
						MainScript.Main.PlayerScript.Stats.Footsteps.Update(1.0f);
					}
				}
				else
				{
					_outroCutscene.Update();
				}
			}
			break;

        // When the death cutscene finishes here, the scene at build index 1 is loaded.
        case eBossState.PSXFadeOut:
		{
            _bossDieCutscene.Update();
            if (_bossDieCutscene.IsFinished)
            {
                Application.LoadLevel(1);
            }
        }
            break;
		}
	}

	/// <summary>
	/// Starts the cycle at _cycleIndex and then moves the index on, wrapping to 0. For example,
	/// with {Bomb, Spin} and an index of 1, Spin starts, the index becomes 2, which is not below
	/// the length 2, and it resets to 0. Atlantis reshuffles on each wrap, so every pass visits
	/// each cycle once in a new order. CycleOrder must not be empty.
	/// </summary>
	void AdvanceCycle(bool fromIntro)
	{
		StateBossRoom.eCycleId cycleId = CycleOrder[_cycleIndex];
		_stateCycle.Change(CycleIdToStateId(cycleId), fromIntro);
		_bossState = StateBossRoom.eBossState.RunCycle;

        _cycleIndex++;
		if(_cycleIndex >= CycleOrder.Length)
		{
			if(MainScript.Main.JourneyData.Zone == eZone.Atlantis)
			{
				U.Shuffle(CycleOrder);
			}

			_cycleIndex = 0;
		}
	}

	/// <summary>
	/// Maps each enum value to the cycle's registered Id; a value outside the enum falls through to
	/// an empty string.
	/// </summary>
	string CycleIdToStateId(StateBossRoom.eCycleId id)
	{
		switch(id)
		{
            case StateBossRoom.eCycleId.Bomb: 
            {
                return BombCycle.Id;
            }
            case StateBossRoom.eCycleId.Slam: 
            {
                return SlamCycle.Id; 
            }

            case StateBossRoom.eCycleId.Charge: return ChargeCycle.Id;
			case StateBossRoom.eCycleId.Spin: return SpinCycle.Id;
			case StateBossRoom.eCycleId.Gun: return GunCycle.Id;
			case StateBossRoom.eCycleId.Mine: return MineCycle.Id;
		}

		return string.Empty;
	}

	/// <summary>
	/// Moves the boss across the XZ plane toward the player and turns it to face them. When the
	/// player moves faster than 0.22, the target is led 3 units along the player's facing. The step
	/// is ShadowTrackSpeed·deltaTime: for example, a boss at (0,0) with a target at (3,4)
	/// normalises to (0.6,0.8), and a speed of 2 with a dt of 0.5 moves it by (0.6,0.8).
	/// </summary>
	public void TrackPlayer()
	{
		Vector2 playerPos = new Vector2(
			MainScript.Main.PlayerScript.transform.position.x,
			MainScript.Main.PlayerScript.transform.position.z
		);

		if(MainScript.Main.PlayerScript.Controller.velocity.magnitude > 0.22f)
		{
			Vector3 trackFwd = MainScript.Main.PlayerScript.transform.forward * 3.0f;
			playerPos.x += trackFwd.x;
			playerPos.y += trackFwd.z;
		}
		
		Vector2 pirateBossPos = new Vector2(
			_pirateBoss.gameObject.transform.position.x,
			_pirateBoss.gameObject.transform.position.z
		);

		Vector2 forward = playerPos - pirateBossPos;
		// Skips the move when the target is within 0.001, where normalising the offset would be
		// meaningless.
		if(forward.magnitude > 0.001f)
		{
			forward.Normalize();

			Vector2 forwardScaled = forward * (_settings.PirateBossSettings.ShadowTrackSpeed * Time.deltaTime);
			Vector3 piratePos = _pirateBoss.transform.position + new Vector3(forwardScaled.x,0.0f,forwardScaled.y);

			// Each arena limit is a plane whose normal is the limiter's forward, raised to the
			// boss's height. A positive distance means the new position lies on the normal side,
			// and subtracting normal·distance projects it back onto the plane. For example, 0.5
			// past the plane moves it 0.5 back.
			for(int planeIndex = 0;planeIndex < _settings.PirateBossSettings.ArenaLimits.Length;planeIndex++)
			{
				GameObject limiter = _settings.PirateBossSettings.ArenaLimits[planeIndex];

				Vector3 planeP = limiter.transform.position;
				planeP.y = piratePos.y;

				Plane limiterPlane = new Plane(limiter.transform.forward,planeP);

				float distance = limiterPlane.GetDistanceToPoint(piratePos);
				if(distance > 0.0f)
				{
					// outside of plate
					piratePos += limiterPlane.normal * (distance * -1.0f);
				}
			}

			_pirateBoss.transform.position = piratePos;
		}

		// The look target keeps the boss's own height, so the boss only turns about the vertical
		// axis.
		_pirateBrain.gameObject.transform.LookAt(
			new Vector3(playerPos.x,_pirateBrain.gameObject.transform.position.y,playerPos.y)
		);
	}

	/// <summary>
	/// Builds the landing cutscene. The boss snaps to face a point 2 units in front of the canon
	/// locator, starts its jump animation, drops onto the locator with EaseInExpo over
	/// JumpToOnScreenDuration, then plays the land animation. PrepareCanonLand builds the same
	/// steps for the cycles.
	/// </summary>
	void EnterBossCanonLand()
	{
		_bossJump = new CutSceneOps.CutScene(new ICutSceneOp[]
		{
			new CutSceneOps.SnapToRotateXZ(
				_pirateBoss.gameObject,
				_settings.LocatorBehindCanon.transform.position +  (_settings.LocatorBehindCanon.transform.forward * 2.0f)
			),

			new CutSceneOps.Animate(
				_pirateAnimator,
				AnimatorParamIds.BossIntoNormalJumpId,
				false,
				false
			),

			new CutSceneOps.Translate(
				_pirateBoss.gameObject,
				_settings.LocatorBehindCanon.transform.position,
				_settings.PirateBossSettings.JumpToOnScreenDuration,
				Tween.EaseInExpo,
                true
			),

			new CutSceneOps.Animate(
				_pirateAnimator,
				AnimatorParamIds.BossNormalLandId,
				false,
				false
			),
		},false);

		_bossState = StateBossRoom.eBossState.BossCanonLand;
	}

	/// <summary>
	/// Mines move between the two lists: the store holds idle mines ready to place, the active list
	/// holds mines in the field. RequestMines moves them from store to active, and OnMineDestroyed
	/// moves them back.
	/// </summary>
	List<SporeScript> _storeMineList;
	List<SporeScript> _activeMineList;

	/// <summary>
	/// Hands out up to requestAmount mines from the store, each placed at a distinct shuffled drop
	/// zone with a random offset inside DropZoneRadius and lifted BombYOffset above the current
	/// hex. The count placed must not exceed DropZoneCount, since each mine takes its own entry of
	/// _dropZoneIndices.
	/// </summary>
	public List<SporeScript> RequestMines(int requestAmount)
	{
		List<SporeScript> giveToSpawner = new List<SporeScript>();

		U.Shuffle(_dropZoneIndices);

		int availableMines = Mathf.Min(requestAmount,_storeMineList.Count);
		// With an empty store, the oldest active mines (from the front of the list) are pulled
		// back for reuse, up to requestAmount of them. For example, a request of 3 with 0 stored
		// and 5 active recycles the first 3 active mines and then places 3.
		if(availableMines == 0)
		{
			for(int i = 0;i < requestAmount;i++)
			{
				if(_activeMineList.Count > 0)
				{
					SporeScript mineGO = _activeMineList[0];
					_activeMineList.RemoveAt(0);

					// The Contains check keeps a mine from being listed twice in the store.
					if(!_storeMineList.Contains(mineGO))
					{
						_storeMineList.Add(mineGO);
					}
				}
				else
				{
					break;
				}
			}

			availableMines = Mathf.Min(requestAmount,_storeMineList.Count);
		}

		Debug.Log("Mines to retrieve " + availableMines + "/" + requestAmount + " ACTIVE LIST " + _activeMineList.Count + "STORE LIST " + _storeMineList.Count);

		for(int i = 0;i < availableMines;i++)
		{
			Vector3 pos = _bombCycle.IndexToPosDropZone(_dropZoneIndices[i]);
			// insideUnitCircle gives a point in the unit disc, so each axis offset is scaled by
			// DropZoneRadius to stay within that radius of the zone centre.
			Vector2 posTwo = Random.insideUnitCircle;
            pos.y = _meta.transform.position.y + _bombCycle.BombYOffset;
			pos.x += posTwo.x * _bombCycle.DropZoneRadius;
			pos.z += posTwo.y * _bombCycle.DropZoneRadius;

			// Mines are taken from the front of the store, moved to the active list, returned to
			// the caller, then shown and reset at their new position.
			SporeScript mine = _storeMineList[0];
			_storeMineList.RemoveAt(0);
			_activeMineList.Add(mine);
            giveToSpawner.Add(mine);

			mine.gameObject.transform.position = pos;
			mine.gameObject.SetActive(true);
			mine.Reset();
		}

		return giveToSpawner;
	}

	public System.Collections.Generic.List<SporeScript> StoreMineList { get { return _storeMineList; } }
    public bool LockPlayerControls { get; set; }

    public System.Collections.Generic.List<SporeScript> ActiveMineList { get { return _activeMineList; } }

	/// <summary>
	/// Places each cannonball for a bombing round. Ball 0 drops on the player's current position;
	/// the rest take shuffled drop zones with a random offset inside DropZoneRadius. The bomb
	/// Amount must not exceed DropZoneCount, since ball i reads _dropZoneIndices[i].
	/// </summary>
	public void PrimeBombLocations()
	{
		U.Shuffle(_dropZoneIndices);

		for(int i = 0;i < _canonBallList.Length;i++)
		{
			if(i == 0)
			{
				Vector3 bossPos = MainScript.Main.PlayerScript.transform.position;
				bossPos.y = _meta.transform.position.y + _bombCycle.BombYOffset;
				_canonBallList[i].transform.position = bossPos;

				// Each ball's projector shadow starts almost zero-sized.
				_canonBallList[i].Projector.orthographicSize = 0.001f;
			}
			else
			{
				Vector3 pos = _bombCycle.IndexToPosDropZone(_dropZoneIndices[i]);
				Vector2 posTwo = Random.insideUnitCircle;
                pos.y = _meta.transform.position.y + _bombCycle.BombYOffset;
				pos.x += posTwo.x * _bombCycle.DropZoneRadius;
				pos.z += posTwo.y * _bombCycle.DropZoneRadius;

				// Any other ball landing within DropZoneRadius of ball 0 on the XZ plane is parked
				// at the reset position instead. For example, with a radius of 2, a ball 1.5 from
				// the player is parked.
				if(U.DistanceXZ(pos,_canonBallList[0].transform.position) < _bombCycle.DropZoneRadius)
				{
					pos = ActorController.ResetPosition;
				}

				_canonBallList[i].transform.position = pos;
				_canonBallList[i].Projector.orthographicSize = 0.001f;
			}
		}
	}

	/// <summary>
	/// The player's current hex becomes _meta, whose height sets where bombs and mines sit. The
	/// announce screen is shown fully transparent, the player is held still and marked as fighting
	/// the boss, and living crew members not on a player layer are gathered into CrewList.
	/// </summary>
	public void OnEnter(object data = null)
	{
		_meta = _main.PlayerScript.CurrentHex;
		_screen.BossName.Text = "BOSS NAME";
		_screen.gameObject.SetActive(true);
		_screen.Backing.Opacity = 0.0f;
		_screen.BossName.Color = new Color(1.0f,1.0f,1.0f,0.0f);
		_main.PlayerScript.StandStill();

		_main.PlayerScript.RoomActivity = eRoomActivity.FightingBoss;
		
		CrewStats[] crewInScene = GameObject.FindObjectsOfType<CrewStats>();
		CrewList = new List<CrewStats>();
		for(int i = 0;i < crewInScene.Length;i++)
		{
			int layer = crewInScene[i].gameObject.layer;
            if (layer != Layer.Player && layer != Layer.PlayerKnockback && crewInScene[i].IsDead() == false)
            {
				CrewList.Add(crewInScene[i]);
			}
		}

		// Resets the Atlantis outro set: the portal and its close-up are hidden, and the crew
		// animator is switched on just long enough to rewind its outro clip to time 0, then
		// switched off again.
		if(MainScript.Main.JourneyData.Zone == eZone.Atlantis)
		{
			_settings.Portal.gameObject.SetActive(false);
			_settings.CrewAnimator.gameObject.SetActive(true);
			_settings.CrewAnimator.PlayInFixedTime(BossLevelSettings.OutroCrew,-1,0.0f);
			_settings.CrewAnimator.gameObject.SetActive(false);
			_settings.PortalCloseUp.gameObject.SetActive(false);
		}

		EnterIntroState();
	}

	/// <summary>
	/// Remembers the camera position, then builds a cutscene that hides the HUD, takes the camera,
	/// clears bullets, pauses the critters and moves the camera to the canon. It then waits, with
	/// the angry sound and animation placed halfway through the hold time. The postState is kept in
	/// _nextState.
	/// </summary>
	void EnterCameraToCanon(StateBossRoom.eBossState postState)
	{
		_originalCamPos = MainScript.Main.CameraController.Camera.transform.position;

		_toCanonCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]{
			new CutSceneOps.Wait(_bombCycle.PostLastBombDropWait),

			new  CutSceneOps.FadeHud(
				CutSceneOps.eFadeType.ToZero,
				false,
				1.0f
			),

			new CutSceneOps.OverrideCamera(true),

			new CutSceneOps.SendBossMessage(
				this,
				eBossMessage.ClearBullets
			),

			new CutSceneOps.SendBossMessage(
				this,
				eBossMessage.PauseCritters
			),

			new CutSceneOps.MoveCamera(
				_settings.LocatorBehindCanon.transform.position,
				Tween.EaseOutSine,
				false,
				CutSceneOps.eCamMoveType.Target,
				_bossIntro.CamToBossDuration
			),

			new CutSceneOps.Wait(_bossIntro.CamToBossDuration),
			new CutSceneOps.Wait(_bombCycle.CamHoldBossBeforeFireCanon * 0.5f),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Angry01),
			new CutSceneOps.CrossFade(_pirateAnimator, AnimatorParamIds.BossAngry01, 0.3f, false, false), 
			new CutSceneOps.Wait(_bombCycle.CamHoldBossBeforeFireCanon * 0.5f),

		},false);

		_nextState = postState;
		_bossState = StateBossRoom.eBossState.CameraToCanon;
	}

	/// <summary>
	/// Spawns the boss under the current hex at the canon locator and wires its components.
	/// </summary>
	void EnterIntroState()
	{
		GameObject piratePrefab = MainScript.Main.CreateActor(_settings.PrefabPirate, _meta.gameObject,"spawned_critter", _settings.LocatorBehindCanon.transform.position);

        _pirateBoss = piratePrefab.GetComponent<PirateSettings>();
        // The material array is indexed by the zone's enum value, so MaterialsByZone needs an
        // entry at that index.
        _pirateBoss.SkinnedMeshRenderer.material = _pirateBoss.MaterialsByZone[(int)MainScript.Main.JourneyData.Zone];

        if(MainScript.Main.JourneyData.Zone == eZone.Atlantis)
        {
            _pirateBoss.PirateHatMetal.SetActive(true);
        }
        else
        {
            _pirateBoss.PirateHatMetal.SetActive(false);
        }

        _pirateAnimator = piratePrefab.GetComponent<Animator>();
		_pirateStats = piratePrefab.GetComponent<CritterStats>();
		_pirateBrain = piratePrefab.GetComponent<Brain>();
        // Both hit zones report to the boss Brain.
        _pirateBoss.HitMetaForSit.HitListener = _pirateBrain;
        _pirateBoss.HitMetaForSlam.HitListener = _pirateBrain;


        _pirateStats.SetAsBoss(this);
		piratePrefab.GetComponent<Brain>().BossDeathListener = _bossDeathListener;
		piratePrefab.gameObject.transform.position = _settings.LocatorBehindCanon.transform.position;
		piratePrefab.gameObject.transform.rotation = _settings.LocatorBehindCanon.transform.rotation;
		_pirateAnimator.enabled = true;

		SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.Idle);
		_pirateAnimator.Play(AnimatorCritterStateIds.IdleId);

		// The boss starts unhittable, with its controllers off and no shadow or projector; the
		// VunerableOn message turns the controllers and hits back on.
		_pirateBrain.CharacterController.enabled = false;
		_pirateBrain.ActorController.enabled = false;
		_pirateBoss.Projector.gameObject.SetActive(false);
		_pirateBrain.HitMeta.CanBeHit = false;
		_pirateBrain.Mesh.castShadows = false;
        _pirateBoss.PirateHatMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;	

		_dizzyEffect = new DizzyEffect(_pirateBrain);
		// Fresh dizzy effect and full health from the settings for each fight.
		_bossHealth = _settings.BossHealth;

		MainScript.Main.PlayerScript.Paused = true;

        _stateCycle.Change(BossIntro.Id);

        // At least one bombing round; for example, BombingRounds of 0 gives 1.
        _bombCycle.BombRoundCount = Mathf.Max(1, _bombCycle.BombingRounds);
	
		_bossState = eBossState.IntroState;

    }

	/// <summary>
	/// Destroys the cannonballs and explosions made in the constructor, puts the player back on the
	/// player layer and tells the charge cycle, when present, that the boss state is over.
	/// </summary>
	public void OnExit()
	{
		_screen.gameObject.SetActive(false);
		for(int i = 0;i < _canonBallList.Length;i++)
		{
			// Unity's object check skips entries whose GameObject is already destroyed.
			if(_canonBallList[i].gameObject)
			{
				GameObject.Destroy(_canonBallList[i].gameObject);
			}
			if(_explosionList[i].gameObject)
			{
				GameObject.Destroy(_explosionList[i].gameObject);
			}
		}

		MainScript.Main.PlayerObject.layer = Layer.Player;

        if (_chargeCycle)
        {
            _chargeCycle.OnBossStateFinished();
        }
    }

	public void OnTop()
	{
	}

	public string DebugInfo { get { return Id; } }

	/// <summary>
	/// Only logs.
	/// </summary>
	public void OnDeath()
	{
		Debug.Log("Boss is dead");
	}

	/// <summary>
	/// Hits are forwarded to whichever cycle is current, so each cycle decides what a hit does.
	/// </summary>
	public void OnHit(GameObject attacker, int damage, eHitType type)
	{
		ICycle stateCycle = (ICycle)_stateCycle.Current;
		stateCycle.OnHit(attacker,damage,type);
	}

	/// <summary>
	/// Places shooter critters on free drop zones. The target count is floor(zones × Amount), for
	/// example 8 zones × 0.5 = 4. Candidates are all zone indices except those already holding a
	/// critter, shuffled. Zones within SafetyRadius of the player are skipped. Each placement
	/// decrements vipsToPlace, and the loop breaks when it reaches zero or otherwise ends when the
	/// candidates run out.
	/// </summary>
	void SpawnCritters()
	{

        int dropZoneCount = _bombCycle.DropZoneCount;
		int availableZones = dropZoneCount;

        int desiredCount = Mathf.FloorToInt(dropZoneCount * _settings.CritterSpawnSettings.Amount);

        List<int> randomOrder = new List<int>(_dropZoneIndices);

        // remove dropzones that have CANNONS
        for (int i = 0; i < CannonPositions.Length; i++)
        {
            if (CannonPositions[i] != null)
            {
                // Remove(i) removes the value i, which _dropZoneIndices holds exactly once, so the
                // occupied zone leaves the candidate list.
                randomOrder.Remove(i);
            }
        }

        U.Shuffle(randomOrder);
        int vipsToPlace = desiredCount;
		for(int piIndex = 0;piIndex < randomOrder.Count;piIndex++)
		{
			Vector3 pos = _bombCycle.IndexToPosDropZone(randomOrder[piIndex]);

			if(U.CirclePointCheckXZ(MainScript.Main.PlayerObject.transform.position,pos,_settings.CritterSpawnSettings.SafetyRadius))
			{
				// too close to player
			}
			else
			{
				GameObject go = CannonPool.Get();
				go.transform.position = pos;
                // Recording the critter in its zone slot marks that zone as taken until OnDeath
                // clears it.
                CannonPositions[randomOrder[piIndex]] = go;

				go.transform.LookAt(MainScript.Main.PlayerObject.transform.position);

				// The appear effect is offset by OctoAppearEffectOffsetY on all three axes, since
				// it scales Vector3.one.
				ParticleEffectManager.Instance.Play(eParticleEffect.Appear, (go.transform.position + (Vector3.one * _settings.OctoAppearEffectOffsetY)), false);

				Brain brain = go.GetComponent<Brain>();
				// OnSpawn gets this room as spawner before the critter is activated and set to
				// chase the player.
				brain.OnSpawn(this);
				go.SetActive(true);
				brain.AggroPlayer();

				vipsToPlace -= 1;
				if(vipsToPlace == 0)
				{
					break;
				}

				availableZones--;
			}
		}
	}

    /// <summary>
    /// Rebuilds _bossDieCutscene while the first death cutscene is still running, since its last op
    /// sends the message that calls here, so BossDie keeps ticking the new one. The boss lands
    /// behind the canon, taunts, leaps off again, drops XP and sets off the canon explosion. The
    /// camera is then restored, the door blocker opened and the boss hidden.
    /// </summary>
    void DoSecondPartOfBossDeath()
    {
        _bossDieCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
        {
            new CutSceneOps.OverrideCamera(true),
            new CutSceneOps.MoveCamera(_settings.LocatorBehindCanon.transform.position,
            Tween.EaseOutSine,
            false,
            CutSceneOps.eCamMoveType.Target,
            _bossIntro.CamToBossDuration),

            new CutSceneOps.Translate(
                _pirateBoss.gameObject,
                new Vector3(_settings.LocatorBehindCanon.transform.position.x,_settings.BossJumpOffscreenLocator.transform.position.y,_settings.LocatorBehindCanon.transform.position.z),
                _settings.PirateBossSettings.JumpToOffsceenDuration,
                Tween.EaseOutExpo,
                false
            ),
            new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration),
            new CutSceneOps.SnapToRotateXZ(
                _pirateBoss.gameObject,
                _settings.LocatorBehindCanon.transform.position+(_settings.LocatorBehindCanon.transform.forward * 2.0f)
                ),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),

            new CutSceneOps.Animate(
                _pirateAnimator,
                AnimatorParamIds.BossIntoNormalJumpId,
                false,
                false
                ),


            new CutSceneOps.Translate(
                _pirateBoss.gameObject,
                _settings.LocatorBehindCanon.transform.position,
                _settings.PirateBossSettings.JumpToOnScreenDuration,
                Tween.EaseInExpo,
                false
                ),

             new CutSceneOps.Animate(
                _pirateAnimator,
                AnimatorParamIds.BossNormalLandId,
                false,
                false
                ),


             new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration),
            
             new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Taunt),

             new CutSceneOps.Animate(
                _pirateAnimator,
                AnimatorParamIds.BossTaunt,
                false,
                false
                ),

            new CutSceneOps.Wait(3.1f),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),


             new CutSceneOps.CrossFade(
                _pirateAnimator,
                AnimatorParamIds.BossJumpReadyId,
                0.25f,
                true,
                false
                ),

            new CutSceneOps.Translate(
            _pirateBoss.gameObject,
            new Vector3(_settings.LocatorBehindCanon.transform.position.x,_settings.BossJumpOffscreenLocator.transform.position.y,_settings.LocatorBehindCanon.transform.position.z),
            _settings.PirateBossSettings.JumpToOffsceenDuration,
            Tween.EaseOutExpo,
            false
            ),

            new CutSceneOps.ActivateObject(Boss.Projector.gameObject,false),
            new CutSceneOps.SendBossMessage(this, eBossMessage.DropXP),

            new CutSceneOps.ParticleEffect(_settings.ExplodeParticle, false),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.OnCanonExplode),
            new CutSceneOps.ActivateObject(_settings.DestroyWhenBossDies, false),
            new CutSceneOps.Wait(0.2f),

            new CutSceneOps.RestoreCamera(2.0f,false),
            new CutSceneOps.Wait(2.0f),
            new CutSceneOps.OverrideCamera(false),
            new CutSceneOps.Wait(3.0f),
            new CutSceneOps.OpenDoor(_blocker),
            new CutSceneOps.ActivateObject(_pirateBoss.gameObject,false),

        },false);
    }



    /// <summary>
    /// Starts the boss death. Atlantis plays a single death cutscene in place and returns early.
    /// Other zones first play a get-up that depends on how the boss went down, then leap out of the
    /// arena, with DoSecondPartOfBossDeath taking over afterwards. Both paths set the tablet flag,
    /// report the zone boss defeated and enter BossDie.
    /// </summary>
    void EnterBossDeath(eDeathOut deathOut)
	{
		if(MainScript.Main.JourneyData.Zone == eZone.Atlantis)
		{
			// Atlantis freezes the boss, tints both meshes with the critter death colour and drops
			// XP at the boss's own position.
			SoundEffectManager.Instance.MusicController.FadeIn(
				eMusicTrack.Victory,
				0.5f,
				0.5f
			);

			MainScript.Main.JourneyData.BossTablet = true;
			_pirateBrain.Mesh.castShadows = false;
			MainScript.Main.JourneyData.OnZoneBossDefeated();

			_pirateBrain.CharacterController.enabled = false;
			_pirateBrain.ActorController.enabled = false;
			_pirateBoss.Projector.gameObject.SetActive(false);
			_pirateBrain.HitMeta.CanBeHit = false;

			// SecondaryMesh is used here without a null check, so this branch needs it.
			_pirateBrain.Mesh.material.SetColor("_Color", MainScript.Main.CritterDeathColor);
			_pirateBrain.SecondaryMesh.material.SetColor("_Color",MainScript.Main.CritterDeathColor);

			_bossDieCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
			{
				new CutSceneOps.SendBossMessage(this, eBossMessage.KillCritters),

				new CutSceneOps.ActivateObject(Boss.Projector.gameObject,false),

				new CutSceneOps.Animate(
					_pirateAnimator,
					AnimatorParamIds.BossDieId,
					false,
					false
				),

				new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Death),

				new CutSceneOps.Wait(1.0f),

				new CutSceneOps.DropXP(_pirateBrain.gameObject.transform.position, _settings.PirateBossSettings.XPDrop),

				new CutSceneOps.ParticleEffect(_settings.ExplodeParticle,false),
				new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.OnCanonExplode),
				new CutSceneOps.ActivateObject(_settings.DestroyWhenBossDies,false)
			},false);

			_bossState = StateBossRoom.eBossState.BossDie;

			return;
		}

		ICutSceneOp[] gettingUp;

		// A default hit gets up with daze-to-up, a sit-dizzy loop with dizzy-to-idle, and any
		// other value cross-fades to idle over 0.25 s.
		if(deathOut == eDeathOut.FromDefaultHit)
        {
			gettingUp = new ICutSceneOp[]
			{
				new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Getup),

				new CutSceneOps.Animate(
					_pirateAnimator,
					AnimatorParamIds.BossDazeToUpId,
					true,
					false
				),
			};
		}
		else if(deathOut == eDeathOut.FromSitDizzyLoop)
		{
			gettingUp  = new ICutSceneOp[]
			{
				new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Getup),

				new CutSceneOps.Animate(
					_pirateAnimator,
					AnimatorParamIds.BossDizzyToIdleId,
					true,
					false
				),
			};
		}
		else
		{
			gettingUp = new ICutSceneOp[]
			{
				new CutSceneOps.CrossFade(
					_pirateAnimator,
					AnimatorParamIds.BossIdle,
					0.25f,
					false,
					false
				),

				new CutSceneOps.Wait(0.25f),
			};
		}

        _pirateBrain.Mesh.castShadows = false;
		MainScript.Main.JourneyData.OnZoneBossDefeated();
		_pirateBrain.ActorController.enabled = false;
		_pirateBrain.ActorController.CharacterController.enabled = false;
        // The get-up ops run as a nested cutscene first. Then critters die, the boss jumps to the
        // off-screen height above its current spot, and the last op sends the message that builds
        // the second part.
        _bossDieCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]{
			new CutSceneOps.CutScene(gettingUp,true),

			new CutSceneOps.SendBossMessage(this, eBossMessage.KillCritters),

            new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.JumpUpArena, _pirateBoss.transform.position),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),

            new CutSceneOps.Animate(
                _pirateAnimator,
                AnimatorParamIds.BossJumpReadyId,
                true,
                false
                ),
            new CutSceneOps.Translate(
            _pirateBoss.gameObject,
            new Vector3(_pirateBoss.gameObject.transform.position.x, _settings.BossJumpOffscreenLocator.transform.position.y, _pirateBoss.gameObject.transform.position.z),
            _settings.PirateBossSettings.JumpToOffsceenDuration,
            Tween.EaseOutExpo,
            true
            ),
            new CutSceneOps.SendBossMessage(this, eBossMessage.DoSecondPartOfBossDeath)
        },false);
		
		MainScript.Main.JourneyData.BossTablet = true;
		_bossState = StateBossRoom.eBossState.BossDie;
    }

	/// <summary>
	/// Forwards the canon animation event to the canon in the settings.
	/// </summary>
	public void OnCanonFire()
	{
		_settings.Canon.OnAnimCallback();
    }

	public void Go() {}

	public void TriggerGo()	{}

    #region ISpawner

    /// <summary>
    /// The spawner has no home nav node; spawned critters report the island object as their spawner
    /// GameObject.
    /// </summary>
    public NavNode HomeNavNode { get { return null; } }
	public GameObject GameObject { get { return MainScript.Main.Island.gameObject; } }

	/// <summary>
	/// Frees the drop-zone slot of a dead critter so SpawnCritters can reuse that zone; it stops at
	/// the first match and does nothing when the object is in no slot.
	/// </summary>
	public void OnDeath(GameObject go)
	{
        for (int i = 0; i < CannonPositions.Length; i++)
        {
            if(CannonPositions[i] == go)
            {
                CannonPositions[i] = null;
                return;
            }
        }
	}

    #endregion

    public bool BossIsVunerable { get { return _bossIsVunerable; } set { _bossIsVunerable = value; } }
    
    /// <summary>
    /// Single entry point for boss messages from cutscene ops and cycles; message values with no
    /// case here are ignored.
    /// </summary>
    public void SendMessage(eBossMessage m)
	{
		switch(m)
		{
			case eBossMessage.ClearBullets:
				MainScript.Main.BulletManager.ClearBullets();
			break;

			case eBossMessage.PauseCritters:
				// Pausing switches each present critter's AI to its "pause" state; unpausing sets
				// each back to chasing the player.
				for(int i =0;i < CannonPositions.Length;i++)
				{
					if(CannonPositions[i] != null)
					{
						CannonPositions[i].GetComponent<Brain>().Tracker.AIStates.Change("pause",null);
					}
				}
			break;

			case eBossMessage.UnpauseCritters:
                for (int i = 0; i < CannonPositions.Length; i++)
                {
					if(CannonPositions[i] != null)
					{
						CannonPositions[i].GetComponent<Brain>().AggroPlayer();
					}
				}
			break;

			case eBossMessage.DropXP:
            Debug.Log("DROPPING XP");
			// Drops the boss XP 2 units above the canon locator.
			BSKO.DropXP(
				(_settings.LocatorBehindCanon.transform.position + (Vector3.up * 2.0f)),
				_settings.PirateBossSettings.XPDrop
			);
			break;

			// Kills every shooter critter and clears its slot, destroys all mines with an appear
			// effect on active ones, nulls both mine lists and clears bullets. The null checks
			// mean a repeated message skips the mine work.
			case eBossMessage.KillCritters:
            {
				for(int i = 0;i < CannonPositions.Length;i++)
				{
					if(CannonPositions[i] != null)
					{
						CannonPositions[i].GetComponent<Brain>().Stats.Health = 0;
                        CannonPositions[i] = null;
					}
				}

				if(_activeMineList != null)
				{
					for(int i = 0;i < ActiveMineList.Count;i++)
					{
						if(_activeMineList[i])
						{
							ParticleEffectManager.Instance.Play(eParticleEffect.Appear,_activeMineList[i].transform.position,false);
							GameObject.Destroy(_activeMineList[i].gameObject);
						}
					}

					_activeMineList = null;
				}
				if(_storeMineList != null)
				{
					for(int i = 0;i < _storeMineList.Count;i++)
					{
						if(_storeMineList[i])
						{
							GameObject.Destroy(_storeMineList[i].gameObject);
						}
					}

					_storeMineList = null;
				}

				MainScript.Main.BulletManager.ClearBullets();
                break;
            }
			case eBossMessage.SpawnCritters:
				SpawnCritters();
			break;

			case eBossMessage.BossHasDoneAttackDrop:
				// The drop shake uses half the slam intensity for a quarter of its duration, and
				// the canon explosion uses half intensity for half the duration. For example,
				// intensity 1 and duration 0.8 give 0.5 for 0.2 s and 0.5 for 0.4 s. Both use the
				// slam cycle's vibration settings.
				MainScript.Main.CameraController.IsoCamera.Shake(
					MainScript.Main.ScreenShakeSettings.SlamIntensity * 0.5f,
					MainScript.Main.ScreenShakeSettings.SlamDuration * 0.25f
				);

				MainScript.Main.Controller.Vibrate(
					_slamCycle.BossDropVibrateDuration,
					_slamCycle.BossDropVibrateFalloff,
					_slamCycle.BossDropVibrateSmall,
					_slamCycle.BossDropVibrateBig
				);
			break;

			case eBossMessage.CanonExplodes:
				MainScript.Main.CameraController.IsoCamera.Shake(
					MainScript.Main.ScreenShakeSettings.SlamIntensity * 0.5f,
					MainScript.Main.ScreenShakeSettings.SlamDuration * 0.5f
				);

				MainScript.Main.Controller.Vibrate(
					_slamCycle.BossDropVibrateDuration,
					_slamCycle.BossDropVibrateFalloff,
					_slamCycle.BossDropVibrateSmall,
					_slamCycle.BossDropVibrateBig
				);

			break;

			// Opens the boss to hits: dizzy effect on, movement controllers on, stone skin off.
			// VunerableOff reverses each step.
			case eBossMessage.VunerableOn:
                DizzyEffect.TurnOn(0.5f);
				BossBrain.CharacterController.enabled = true;
				BossBrain.ActorController.enabled = true;
                BossIsVunerable = true;
                BossBrain.HitMeta.StoneSkinOff();
                BossBrain.HitMeta.CanBeHit = true;
			break;

			case eBossMessage.VunerableOff:
                DizzyEffect.TurnOff(0.0f);
                BossBrain.ActorController.enabled = false;
				BossBrain.CharacterController.enabled = false;
                BossIsVunerable = false;
                BossBrain.HitMeta.StoneSkinOn();
                BossBrain.HitMeta.CanBeHit = false;
            break;

			// Sent by the second outro cutscene; besides switching effects, day-night and rain
			// off, it sets the flag that makes Outro drag the player along with the joint.
			case eBossMessage.MovePlayerWithJoint:
				MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
				MainScript.Main.DayNightUIElement.Pause();
				MainScript.Main.StopRainForBoss = true;
				_movePlayerWithJoint = true;
			break;

            case eBossMessage.DoSecondPartOfBossDeath:
                DoSecondPartOfBossDeath();
            break;

            // Builds the bomb cycle's camera-to-canon cutscene and hands it to that cycle to run.
            // The camera moves to the canon, and the angry sound and animation fall halfway
            // through the hold time.
            case eBossMessage.FinishCameraToCanonForBombCyc:
                _bombCycle.ToCanonCutScene = new CutSceneOps.CutScene(new ICutSceneOp[]
                {

                    new CutSceneOps.MoveCamera(
                    _settings.LocatorBehindCanon.transform.position,
                    Tween.EaseOutSine,
                    false,
                    CutSceneOps.eCamMoveType.Target,
                    _bombCycle.CamToBossDuration),

                    new CutSceneOps.Wait(_bombCycle.CamToBossDuration),
                    new CutSceneOps.Wait(_bombCycle.CamHoldBossBeforeFireCanon * 0.5f),
                    new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Angry01),
                    new CutSceneOps.CrossFade(
                        Animator,
                        AnimatorParamIds.BossAngry01,
                        0.3f,
                        false,
                        false),
                    new CutSceneOps.Wait(_bombCycle.CamHoldBossBeforeFireCanon * 0.5f),

                });

                
            break;
		}
	}

	#region Shooter
	/// <summary>
	/// Places the angry-jump effect at the boss and plays it.
	/// </summary>
	internal void OnAngryJump()
	{
        _settings.PirateBossSettings.AngryUp.transform.position = _pirateBoss.transform.position;
        _settings.PirateBossSettings.AngryUp.Play();
    }

    /// <summary>
    /// The muzzle flash and fire animation always play; a bullet, a shoot sound and direct damage
    /// follow only while the GunCycle is current.
    /// </summary>
    public void OnShoot()
	{
        _pirateBoss.PirateMuzzleFlash.Play();

        Animator.Play(AnimatorParamIds.BossFireInId);
		// The bullet direction is the locator's forward flattened onto the XZ plane.
		Vector3 dir = _pirateBoss.PirateBulletLocator.transform.forward;
		dir.y = 0.0f;
		dir.Normalize();

		if(_stateCycle.IsCurrent(GunCycle.Id))
        {
            SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.Shoot[_shootIndex]);

            // Cycles through the shoot sounds; with 3 sounds the index goes 0, 1, 2, 0.
            _shootIndex = (_shootIndex + 1) % SoundEffectManager.Instance.BossSFX.Shoot.Length;

            MainScript.Main.BulletManager.CreateBullet(
                _pirateBoss.PirateBulletLocator.transform.position,
                dir,
                _pirateBoss.gameObject,
                eBulletType.Boss,
                _gunCycle.BulletDamage
            );

            // Besides the bullet, a player within GunDanagerZone on the XZ plane who passes the
            // 180-degree facing check also takes the gun damage at once.
            if(
                U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, _pirateBoss.transform.position) < _pirateBoss.GunDanagerZone &&
                U.IsFacingXZ(_pirateBoss.gameObject, MainScript.Main.PlayerObject.transform.position, 180.0f)
            )
            {
                MainScript.Main.PlayerScript.TakeDamage(_pirateBoss.transform.position, _gunCycle.BulletDamage);
            }
        }
    }

    #endregion

    /// <summary>
    /// Plays the boss win sound when the player dies.
    /// </summary>
    public void OnPlayerDie()
    {
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.Win);
    }

    /// <summary>
    /// Called when the boss goes down; deathOut picks the get-up animation in EnterBossDeath.
    /// </summary>
    public void OnBossKilled(eDeathOut deathOut)
    {
        EnterBossDeath(deathOut);
    }

    /// <summary>
    /// Shows the boss shadow at its minimum radius and makes the boss unhittable, then returns a
    /// cutscene for the caller to run. The boss grows angry, jumps off-screen, and the HUD and
    /// camera return to the player. Soft pause lifts, critters spawn and resume, and the boss moves
    /// to the off-screen locator.
    /// </summary>
    public CutSceneOps.CutScene PrepareForJumpUp()
    {

        Brain brain = BossBrain;

        _pirateBoss.Projector.gameObject.SetActive(true);
        _pirateBoss.Projector.orthographicSize = _settings.PirateBossSettings.ShadowMinRadius;
        brain.HitMeta.CanBeHit = false;
        brain.Mesh.castShadows = false;
        brain.SecondaryMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        return  new CutSceneOps.CutScene(new ICutSceneOp[]
        {

            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Angry02),

            new CutSceneOps.CrossFade(
                Animator,
                AnimatorParamIds.BossAngry02,
                0.2f,
                false,
                false
                ),

            new CutSceneOps.Wait(1.2f),

            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),
            new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.JumpUp, _settings.LocatorBehindCanon.transform.position),

             new CutSceneOps.Animate(
                Animator,
                AnimatorParamIds.BossJumpReadyId,
                true,
                false
                ),

            new CutSceneOps.Translate(
            _pirateBoss.gameObject,
            new Vector3(_pirateBoss.gameObject.transform.position.x, _settings.BossJumpOffscreenLocator.transform.position.y, _pirateBoss.gameObject.transform.position.z),
            _settings.PirateBossSettings.JumpToOffsceenDuration,
            Tween.EaseOutExpo,
            false
            ),

            new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration),

            new  CutSceneOps.FadeHud(
                CutSceneOps.eFadeType.ToOne,
                false,
                CamToPlayerDuration
            ),

            new CutSceneOps.RestoreCamera(CamToPlayerDuration,false),

            new CutSceneOps.SoftPause(false),

            new CutSceneOps.SendBossMessage(
                this,
                eBossMessage.SpawnCritters
            ),

            new CutSceneOps.SendBossMessage(
                this,
                eBossMessage.UnpauseCritters
            ),

            new CutSceneOps.Translate(
            _pirateBoss.gameObject,
            _settings.BossJumpOffscreenLocator.transform.position,
            _settings.PirateBossSettings.JumpToOffsceenDuration,
            Tween.EaseOutExpo,
            true
            ),

            new CutSceneOps.OverrideCamera(false)
        });
    }

    /// <summary>
    /// Returns the jump-out cutscene: jump, vulnerability off, rise to off-screen height, then
    /// slide above the canon locator at that height. A default hit first plays the get-up sound and
    /// daze-to-up animation and sends VunerableOff before the jump animation; otherwise it is sent
    /// after.
    /// </summary>
    internal CutSceneOps.CutScene PrepareForJumpOut(eJumpOut jumpOut)
    {
        Brain brain = BossBrain;

        _pirateBoss.Projector.gameObject.SetActive(true);

        brain.Mesh.castShadows = false;
        _pirateBoss.PirateHatMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        if (jumpOut == eJumpOut.FromDefaultHit)
        {
            return new CutSceneOps.CutScene(new ICutSceneOp[]
            {
                    new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Getup),

                    new CutSceneOps.Animate(
                        Animator,
                        AnimatorParamIds.BossDazeToUpId,
                        true,
                        false
                        ),

               new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),
               new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.JumpUpArena, _pirateBoss.transform.position),
               new CutSceneOps.SendBossMessage(this, eBossMessage.VunerableOff),
               new CutSceneOps.Animate(
                   Animator,
                   AnimatorParamIds.BossJumpReadyId,
                   true,
                   false
                   ),

               new CutSceneOps.Translate(
                _pirateBoss.gameObject,
                new Vector3(_pirateBoss.gameObject.transform.position.x, _settings.BossJumpOffscreenLocator.transform.position.y, _pirateBoss.gameObject.transform.position.z),
                _settings.PirateBossSettings.JumpToOffsceenDuration,
                Tween.EaseOutExpo,
                false
                ),

               new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpOutOfArena),

               new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration),

               new CutSceneOps.Translate(
                    _pirateBoss.gameObject,
                    new Vector3(
                        _settings.LocatorBehindCanon.transform.position.x,
                        _settings.BossJumpOffscreenLocator.transform.position.y,
                        _settings.LocatorBehindCanon.transform.position.z
                    ),
                    _settings.PirateBossSettings.JumpToOffsceenDuration,
                    Tween.EaseOutExpo,
                    true
                    )
            });
        }

        return new CutSceneOps.CutScene(new ICutSceneOp[]
        {

                   new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),
                   new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.JumpUpArena, _pirateBoss.transform.position),
                   new CutSceneOps.Animate(
                       Animator,
                       AnimatorParamIds.BossJumpReadyId,
                       true,
                       false
                       ),

                    new CutSceneOps.SendBossMessage(this, eBossMessage.VunerableOff),

                   new CutSceneOps.Translate(
                    _pirateBoss.gameObject,
                    new Vector3(_pirateBoss.gameObject.transform.position.x, _settings.BossJumpOffscreenLocator.transform.position.y, _pirateBoss.gameObject.transform.position.z),
                    _settings.PirateBossSettings.JumpToOffsceenDuration,
                    Tween.EaseOutExpo,
                    false
                    ),

                   new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpOutOfArena),


                   new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration),

                   new CutSceneOps.Translate(
                    _pirateBoss.gameObject,
                    new Vector3(_settings.LocatorBehindCanon.transform.position.x, _settings.BossJumpOffscreenLocator.transform.position.y, _settings.LocatorBehindCanon.transform.position.z),
                    _settings.PirateBossSettings.JumpToOffsceenDuration,
                    Tween.EaseOutExpo,
                    true
                    )
        });

    }

    /// <summary>
    /// Returns the same landing cutscene as EnterBossCanonLand for a cycle to run itself.
    /// </summary>
    internal CutSceneOps.CutScene PrepareCanonLand()
    {
        return new CutSceneOps.CutScene(new ICutSceneOp[]
                {
                    new CutSceneOps.SnapToRotateXZ(
                _pirateBoss.gameObject,
                _settings.LocatorBehindCanon.transform.position + (_settings.LocatorBehindCanon.transform.forward * 2.0f)),

                new CutSceneOps.Animate(
                    Animator,
                    AnimatorParamIds.BossIntoNormalJumpId,
                    false,
                    false
                    ),

                new CutSceneOps.Translate(
                    _pirateBoss.gameObject,
                    _settings.LocatorBehindCanon.transform.position,
                    _settings.PirateBossSettings.JumpToOnScreenDuration,
                    Tween.EaseInExpo,
                    true
                    ),

                new CutSceneOps.Animate(
                    Animator,
                    AnimatorParamIds.BossNormalLandId,
                    false,
                    false
                    ),

        });
    }

    /// <summary>
    /// Camera-to-canon cutscene timed by the slam cycle, with separate holds before the angry
    /// animation and before the jump.
    /// </summary>
    internal CutSceneOps.CutScene PrepareCameraToCanon()
    {
        return new CutSceneOps.CutScene(new ICutSceneOp[]{
            new  CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero,false,1.0f),
			new CutSceneOps.OverrideCamera(true),
			new CutSceneOps.SendBossMessage(this,eBossMessage.ClearBullets),
			new CutSceneOps.SendBossMessage(this,eBossMessage.PauseCritters),
			new CutSceneOps.MoveCamera(_settings.LocatorBehindCanon.transform.position,Tween.EaseOutSine,false,CutSceneOps.eCamMoveType.Target,_slamCycle.CamToBossDuration),

			new CutSceneOps.Wait(_slamCycle.CamToBossDuration),
			new CutSceneOps.Wait(_slamCycle.CamHoldBossBeforeAngry),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Angry01),
            new CutSceneOps.CrossFade(
                Animator,
                AnimatorParamIds.BossAngry01,
                0.3f,
                false,
                false),

			new CutSceneOps.Wait(_slamCycle.CamHoldBossBeforeJump)
		});
    }

    /// <summary>
    /// Reports false for every mine this room owns.
    /// </summary>
    public bool DestroyOnExplode
    {
        get { return false; }
    }

    /// <summary>
    /// Resets the mine and returns it from the active list to the store; both checks keep a
    /// repeated call from duplicating it.
    /// </summary>
    public void OnMineDestroyed(SporeScript b)
    {
        b.Reset();

        if(_activeMineList.Contains(b))
        {
            _activeMineList.Remove(b);
        }

        if(!_storeMineList.Contains(b))
        {
            _storeMineList.Add(b);
        }
    }

    /// <summary>
    /// Locks controls and pause, shuts off player and camera effects, builds both outro cutscenes
    /// and enters Outro. The first cutscene takes the camera, soft-pauses, hides the HUD and walks
    /// the player to the portal position to face it. The second plays the crew, stone and player
    /// outro, then switches to the portal close-up with the player riding the spiral joint.
    /// </summary>
    internal void OnOutroTriggerEntered()
    {
        LockPlayerControls = true;
        MainScript.Main.PreventPause = true;
        MainScript.Main.PlayerScript.DisableDust();
        MainScript.Main.CameraController.IsoCamera.DustParticleAtlantis.gameObject.SetActive(false);
        MainScript.Main.PlayerScript.TurnLanternLight(false);
        MainScript.Main.BulletManager.ClearBullets();
        MainScript.Main.MacheteAwaySoundEnabled = false;
        _outroCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]{
            new CutSceneOps.OverrideCamera(true),
            new CutSceneOps.SoftPause(true),
            new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero,false,0.5f),
            new CutSceneOps.MoveCameraOutro(_settings.OutroCamera, 3.0f,false),
            new CutSceneOps.Animate(MainScript.Main.PlayerScript.Animator, AnimatorStateIds.StandIdle[0], false, false),
	        new CutSceneOps.Wait(0.0f),
			new CutSceneOps.WalkPlayerTo(_settings.PortalPlayerPos.transform.position, 60.0f, true),
            new CutSceneOps.CrossFade(MainScript.Main.PlayerScript.Animator, AnimatorStateIds.StandIdle[0], 0.5f, false,false ),
            new CutSceneOps.Translate(MainScript.Main.PlayerObject,_settings.PortalPlayerPos.transform.position,0.001f,true),
            new CutSceneOps.SnapToRotateXZ(MainScript.Main.PlayerObject,_settings.PortalPlayerPos.transform.position+_settings.PortalPlayerPos.transform.forward),
			new CutSceneOps.Wait(0.8f),
		});

		_outroCutscene2 = new CutSceneOps.CutScene(new ICutSceneOp[]{
			new CutSceneOps.ActivateObject(_settings.CrewAnimator.gameObject,true),
			new CutSceneOps.Wait(0.01f),
            new CutSceneOps.OutroAnimate(MainScript.Main.PlayerScript.Animator, AnimatorStateIds.OutroBruce, _settings.CrewAnimator, BossLevelSettings.OutroCrew, _settings.StoneAnimator, BossLevelSettings.OutroStone),
			new CutSceneOps.Wait(20.0f),
			new CutSceneOps.ActivateObject(_settings.PortalCloseUp.gameObject,true),

			new CutSceneOps.SendBossMessage(this,eBossMessage.MovePlayerWithJoint),
			new CutSceneOps.MoveCameraOutro(_settings.PortalCloseUpCam, 0.0f,false),
			new CutSceneOps.Animate(_settings.SpriralJoint, BossLevelSettings.OutoSpiral, false, false),
            new CutSceneOps.Animate(MainScript.Main.PlayerScript.Animator, AnimatorStateIds.SpinBruce,false, false),
			new CutSceneOps.Wait(6.5f),
		});

		_bossState = StateBossRoom.eBossState.Outro;
	}

	/// <summary>
	/// Shows the portal and shakes as for a door opening.
	/// </summary>
	internal void ActivatePortal()
	{
		_settings.Portal.gameObject.SetActive(true);
        MainScript.Main.DoorOpenShake();
    }

    /// <summary>
    /// Plays the portal and rock-kick sounds and starts the stone's outro clip from time 0.
    /// </summary>
    internal void MoveRock()
    {
        SoundEffectManager.Instance.Play2DSoundDelay(SoundEffectManager.Instance.BossSFX.PortalOn, 0.05f, 1.0f);
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.RockKick);

        _settings.StoneAnimator.PlayInFixedTime(BossLevelSettings.OutroStone, -1, 0.0f);
    }

    /// <summary>
    /// Starts the player's knocked-down clip from time 0.
    /// </summary>
    internal void KnockdownPlayer()
    {
        MainScript.Main.PlayerScript.Animator.PlayInFixedTime(BossLevelSettings.BruceDown, -1, 0.0f);
    }
}
