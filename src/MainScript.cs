/*
 * Acts as the scene-wide hub: it stores itself in the static Main, then owns the state stack,
 * pause and warp handling, and shared scene services that other scripts reach through Main. Awake
 * finds the scene services, loads any continue save, and pushes the play state with a generate
 * state on top of it. Start builds the message, talk and cutscene states, then picks a startup
 * path from StartUp: start menu, island choice, or generation for a chosen zone and position. Each
 * frame, Update handles pause and warp input, holds everything back until the splash finishes,
 * then updates the state stack. The rest is language-dependent font and layout values, actor
 * spawning, and camera shake paired with controller vibration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MainScript : MonoBehaviour
{
	/// <summary>
	/// Combined flag mask that matches any player, crew or critter actor.
	/// </summary>
	public const eActorFlag eActorEverything = eActorFlag.Player | eActorFlag.Crew | eActorFlag.Critter;

	public bool DebugMessagesForControllers = true;
	public bool DebugWarpScreen = true;
	public bool DebugTrophyMessagesOnScreen = true;
	//==============================
	//	Debug Data
	//==============================
	public eDebugMemoryOption DebugMemoryOption;
	public bool DebugNoUpdate;
	public bool DebugNoControlUpdatePartial;
	public bool DebugAllIslandsUnlocked;

	[ShowFor("USER-PROGRAMMER")]
	public bool DebugFullLeadership;
	public bool DebugRunInBackground;
	public bool DebugBossIslandUnlockedInEditor;
	public bool DebugEverythingCostsOne;
	public bool DebugPhysics = true;

	public float CoinsPerTablet = 100f;
	public float XPPerTablet = 50f;
	public eLanguage Language = eLanguage.EN_US;
	public float HardCodedBossCamStartRotation = 265.5f;
	public Color CritterDeathColor = new Color32(91, 91, 91, 255);
	public bool CombatTelegraphFlash = true;
	public Color EnemyAttackFlash = Color.white;
	public Color NumbersPlayerDamage = Color.red;
	public Color NumbersCrewDamage = Color.yellow;
	public Color NumbersEnemyDamage = Color.green;
	public Color NumbersHeal = Color.Lerp(Color.white, Color.red, 0.5f);
	public float ActorGravity = 9.8f;
	public int ScreenShotRenderMultiplier = 1;
	private static int ScreenShotIndex;

	[ShowFor("USER-PROGRAMMER")]
	public bool AlwaysMaxRoomsForPS4 = true;

	[ShowFor("USER-PROGRAMMER")]
	public Controller Controller = new Controller();

	public static TrophyManager TrophyManager;
	public DebugClosestTabletLabel ClosestTablet;
	/// <summary>
	/// Static, so it keeps its value when Reset reloads the scene, and Start creates the splash
	/// state only on the first run.
	/// </summary>
	public static bool HasPlayedSplash = false;

	// cached reference to local island manager
	public Island Island { get; set; }

	// cached reference to local item pool
	public PoolScript Pool { get; set; }

	public bool PauseCritter { get; set; }
	public StatTracking StatTracking { get; set; }

	public dfAtlas FontAtlasEuro = null;
	public dfAtlas FontAtlasChinaSimple = null;
	public dfAtlas FontAtlasChinaTraditional = null;
	public dfAtlas FontAtlasJapan = null;
	public dfAtlas FontAtlasKorean = null;
	public dfAtlas FontAtlasRussian = null;
	
	public dfFontBase FontEuro = null;
	public dfFontBase FontChinaSimple = null;
	public dfFontBase FontChinaTraditional = null;
	public dfFontBase FontJapan = null;
	public dfFontBase FontKorean = null;
	public dfFontBase FontRussian = null;
	
	public TextAsset KeyboardSettings;
	public TextAsset KeyboardSettingsMac;

	private ContinueData _continueData;
	public DayNightChanger DayNight { get; set; }

	public ContinueData ContinueData { 
		get { return _continueData;}
		set { _continueData = value;}
	}

	/// <summary>
	/// yield return 0 waits one frame, so Init runs after the other scene objects have had their
	/// Awake and Start calls. Awake must assign _pem before starting this coroutine.
	/// </summary>
	public IEnumerator DelayParticleEffectManagerInit()
	{
		yield return 0;
		_pem.Init();
	}

	/// <summary>
	/// Picks the atlas for the current Language. Any language not listed, EN_US for example, gets
	/// FontAtlasEuro. Keep this mapping in step with Font below.
	/// </summary>
	public dfAtlas FontAtlas
	{
		get
		{
			switch(Language)
			{
				case eLanguage.ZH_TW:
					return FontAtlasChinaTraditional;
				case eLanguage.ZH_CH:
					return FontAtlasChinaSimple;
				case eLanguage.JA_JP:
					return FontAtlasJapan;
				case eLanguage.KO_KR:
					return FontAtlasKorean;
				case eLanguage.RU_RU:
					return FontAtlasRussian;
				default:
					return FontAtlasEuro;
			}
		}
	}

	public TrophyCounter TrophySettings;
	public UserSettings UserSettings;
	/// <summary>
	/// Same language mapping as FontAtlas, applied to the font assets. A language added to one
	/// switch needs adding to the other.
	/// </summary>
	public dfFontBase Font
	{
		get { 
			switch(Language)
			{
				case eLanguage.ZH_CH:
					return FontChinaSimple;
				case eLanguage.ZH_TW:
					return FontChinaTraditional;
				case eLanguage.JA_JP:
					return FontJapan;
				case eLanguage.KO_KR:
					return FontKorean;
				case eLanguage.RU_RU:
					return FontRussian;
				default:
					return FontEuro;
			}
		}
	}
	
	public GameObject PrefabCrewMaster;
	public Color ButtonLabelFocus;
	public Color ButtonLabelDefault;
	public Color ButtonLabelDefaultInv;
	public Color ButtonLabelDisabled;
	public Color ButtonDefault;
	public Color ButtonDisabled;

	public bool CritterRespawn;

	[ShowFor("USER-PROGRAMMER")]
	public bool DayNightEnabled;
	public ScreenShakeSettings ScreenShakeSettings;
	public GameObject CloudProjector;
	
	// a reference to the instance of the main script
	public static MainScript Main;
	public IslandChooseSettings ChooseIslandSettings;
	public IslandDescription TutorialIsland;
	
	//==============================
	//	Map Data
	//==============================
	[ShowFor("USER-PROGRAMMER")] public MapGenerator MapGenerator;
	// the time in seconds to wait before marking a critter as off-screen
	public float CritterOffscreenShutdownTime = 3f;
	
	//==============================
	//	Camera Data
	//==============================
	[ShowFor("USER-PROGRAMMER")] public CameraControlScript CameraController;
	
	//==============================
	//	Player Data
	//==============================
	public GameObject BoatPrefab;
	public GameObject WorkbenchPrefab;
	
	[ShowFor("USER-PROGRAMMER")] public GameObject PlayerObject;
	
	public GameObject PrefabStump;

	// a reference to the localisation file
	public TextAsset LocalisationFile;
	
	[ShowFor("USER-PROGRAMMER")] public Menus Menus;
	
	//==============================
	//	Particle Effect Data
	//==============================
	[ShowFor("USER-PROGRAMMER")] public GameObject PrefabDodgeTrail;
	
	//==============================
	//	Raycast Data
	//==============================
	[ShowFor("USER-PROGRAMMER")] public LayerMask ShootMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask SightMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask PartyMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask CrewMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask PlayerSlamMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask SlamMask;
	
	[ShowFor("USER-PROGRAMMER")] public LayerMask SteerMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask DashMask;
	
	[ShowFor("USER-PROGRAMMER")] public LayerMask PlayerLocationMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask TabletPlaceMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask JumpHitMask;
	[ShowFor("USER-PROGRAMMER")] public LayerMask JumpHitMaskDodo;
	[ShowFor("USER-PROGRAMMER")] public LayerMask LockedItemsMask;
	
	public ItemSettings ItemSettings { get; set; }
	
	//==============================
	//	Progression Data
	//==============================
	public CrewTraitSettings CrewTraitSettings;
	
	public bool VSyncSmoothPlayerMovement;

	public enum eToughnessMode
	{
		Interrupt = 0,
		DontInterrupt,
	};
	

	/// <summary>
	/// The initializer picks DontInterrupt, even though Interrupt is the zero value of the enum.
	/// </summary>
	public eToughnessMode ToughnessMode = eToughnessMode.DontInterrupt;
	
	#region StartUp
	public eStartUp StartUp;
	#endregion // startUp
	
	#region Cache
	[ShowFor("USER-PROGRAMMER")] public GameObject PrefabHuddler;
	[System.NonSerialized]
	public PlayerScript PlayerScript = null;
	
	[System.NonSerialized]
	public CrewStats PlayerStats = null;
	#endregion // cache
	
	#region Notification
	public Color ColorXPSmall;
	public Color ColorXPMedium;
	public Color ColorXPLarge;
	#endregion // notification
	
	#region Lighting

	public Light Sun;
	public Light Moon;
	public Light Clouds;
	/// <summary>
	/// Rotation rate for the cloud projector in degrees per second, used by UpdateClouds.
	/// </summary>
	private const float _cloudSpeed = .05f;

	
	#endregion // lighting

	public ParticleEffectManager ParticleEffectManager { 
		get { 
			return _pem;
		}
	}
	// used to manage a stack of states
	public StateStack States { 
		get { 
			return _states;
		}
	}

	/// <summary>
	/// Created at field initialisation, so the stack already exists when Awake pushes the first
	/// states.
	/// </summary>
	private StateStack _states = new StateStack();
	private StatePlay _statePlay;

	public StatePlay PlayState
	{
		get { return _statePlay; }
		set { _statePlay = value; }
	}

	public DayNightUIScript DayNightUIElement;

	private ParticleEffectManager _pem;

	private NavManager _navManager;

	public NavManager NavManager { 
		get { return _navManager; }
	}
	
	public CritterPoolScript CritterPool { get; set; }
	public LocationMonitor LocationMonitor { get; set; }
	public ActorPoolScript ActorPool { get; set; }
	public BulletManager BulletManager { get; set; }
	public TreasureTracker TreasureTracker { get; set; }
	
	public StateMessageBox MessageBox { 
		get { return _messageBoxState; } 
	}

	public StateTalkBox TalkBox { 
		get { return _talkBox; } 
	}

	public StateRunCutscene Cutscene { 
		get { return _cutSceneState;} 
	}

	public TriggerSet TriggerSet {
		get { return _triggerSet; }
	}

	public bool IsPaused {
		get { return _isPaused; }
	}

	public float DefaultBlastRadius = 3f;
	
	#region Private Things
	private StatePause _statePause;
	private StateWarp _stateWarp;
	private StateMessageBox _messageBoxState;
	private StateTalkBox _talkBox;
	private StateRunCutscene _cutSceneState;
	#endregion // private things
	
	//==============================
	//	Progression Data
	//==============================
	public JourneyData JourneyData;
	public bool GenerationFinished { get; set; }
	
	//==============================
	//	Loot Stuff
	//==============================
	
	// How many seconds it takes for loot to fall out of containers etc
	public float LootFallTime = 0.25f;
	
	public float ResourceDropEjectForce = 15.0f;
	
	private StateGenerate _generate;
	private StateSplash _splash;

	//==============================
	//	Private Variables
	//==============================
	private TriggerSet _triggerSet;
	private bool _isPaused;
	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool DebugCrewFollowChanges
	{
		get {return true;}
	}
	
	#region Track Data
	
		public float GameTimeDuration { get; set; }
		public int TrackSessionTablets 
		{
			get {return _trackSessionTablets;}
			set {_trackSessionTablets=value;}
		}
		#endregion 
	
	#region Main Menu Skip/Up/Down
	/// <summary>
	/// Awake works in a fixed order. It registers the static instance, loads the save, finds the
	/// scene services, and then builds the initial state stack.
	/// </summary>
	public void Awake()
	{
		// Assigned first, so every later step and any script that reads the static sees this
		// instance, including after a scene reload.
		Main = this;
		TryLoadContinueData();

		// Static, so the desktop resolution is captured only once per run, and before
		// ApplySettings below can change the screen mode.
		if( ResolutionResolver.DesktopRes == null )
		{
			ResolutionResolver.DesktopRes = new ESResolution(Screen.currentResolution);
		}
		
		StopRainForBoss = false;
		
		// Sets the default contact offset to the smallest positive float.
		if (DebugPhysics)
			Physics.defaultContactOffset = float.Epsilon;
		
		// Pause sets Time.timeScale to 0 and the value survives scene loads, so it is forced back
		// to 1 at startup.
		if( Time.timeScale != 1.0f )
		{
			Debug.Log("Warning TimeScale not set to 1.0f on loadup. Forcing to 1.0f now");
			Time.timeScale = 1.0f;
		}

		// Detection replaces ZH_TW and KO_KR by EN_US, here and in the later call in Start.
		DetectAndSetupLanguage();

		// The trophy manager is static, so it is created and initialised only once per run and
		// reused after scene reloads.
		if (TrophyManager == null)
		{
			TrophyManager = new TrophyManager();
			TrophyManager.Init();
		}

		ClosestTablet = GameObject.FindObjectOfType<DebugClosestTabletLabel>();
		this.TreasureTracker = new TreasureTracker();
		DodgeTrail = Instantiate(PrefabDodgeTrail).GetComponent<FlatTrail>();
		ActorPool = GameObject.FindObjectOfType<ActorPoolScript>();
		// The bullet manager sits on the same GameObject as the actor pool, so ActorPool must be
		// found before this line.
		BulletManager = ActorPool.gameObject.GetComponent<BulletManager>();
		CritterPool = GameObject.FindObjectOfType<CritterPoolScript>();
		LocationMonitor =  GameObject.FindObjectOfType<LocationMonitor>();
		CrewTraitSettings = GetComponent<CrewTraitSettings>();
		ItemSettings = GetComponent<ItemSettings>();
		// Treasure limits come from the map generation settings. They are copied before the
		// tracker is passed into JourneyData.
		TreasureTracker.MaxTreasurePerZone = MapGenerator.GenerationSettings.MaxTreasurePerZone;
		TreasureTracker.TreasureChancePerZone = MapGenerator.GenerationSettings.TreasureChancePerZone;
		
		JourneyData = new JourneyData(TreasureTracker);
		
		Cursor.visible = false;
		GenerationFinished = false;
		
		// start up controller
		Controller.Init();
		
		// setup layers
		Layer.Init();
		
		// flag if game should run in background when lost minimised
		Application.runInBackground = DebugRunInBackground;

		// Applies the saved resolution settings, then anti-aliasing.
		ResolutionResolver.ApplySettings(ResolutionResolver.LoadSettings());
		ResolutionResolver.ApplyAA();
		
        Pool = FindObjectOfType<PoolScript>();
		_navManager = FindObjectOfType<NavManager>();
		_pem = FindObjectOfType<ParticleEffectManager>();
		StartCoroutine(DelayParticleEffectManagerInit());
		Island = MapGenerator.IslandObject;
		PlayerScript = PlayerObject.GetComponent<PlayerScript>();
		PlayerStats = PlayerObject.GetComponent<CrewStats>();
		
		// Localisation takes the detected language before the file loads, so the strings load for
		// that language.
		Localisation.Language = this.Language;
		Localisation.Load(LocalisationFile);
		
		// The HUD starts invisible. PopMenus sets its opacity back to 1.
		Menus.HUD.Opacity = 0.0f;

		// add play state
		_statePlay = new StatePlay(this);
		// Play goes in first and generate on top of it, so generation runs over play. PopMenus
		// later stops at the play state.
		_states.Push(_statePlay);
		
		// add generate state
		_generate = new StateGenerate(this);
		_states.Push(_generate);
		
		// start pause
		_statePause = new StatePause(Menus.ScreenPause);
		
		// The warp state gets the shared stack and controller so it can push and pop states
		// itself.
		_stateWarp = new StateWarp(_states, Menus.ScreenWarp, Controller);
		
		DayNight = new DayNightChanger();
		
		// The day/night UI listens to the changer created on the line above, so that order
		// matters.
		DayNightUIElement.Listener = DayNight;
		
		// One huddler is instantiated per scene and handed to the player script.
		GameObject huddlerObj = GameObject.Instantiate(PrefabHuddler) as GameObject;
		Huddle huddle = huddlerObj.GetComponent<Huddle>();
		huddlerObj.name = "huddler";
		PlayerScript.Huddler = huddle;
		
		// The debug option grants all three leadership tiers at once.
		if (DebugFullLeadership)
		{
			PlayerScript.EnableUpgrade(eUpgrade.Player_Leadership_I);
			PlayerScript.EnableUpgrade(eUpgrade.Player_Leadership_II);
			PlayerScript.EnableUpgrade(eUpgrade.Player_Leadership_III);
		}
		StatTracking = new StatTracking();
		
		ResolutionResolver.SetupOutline();

	}

	/// <summary>
	/// Clears any previous data and loads only when the save file exists in the persistent data
	/// folder. ClearContinueData deletes that same file name.
	/// </summary>
	private void TryLoadContinueData()
	{
		_continueData = null;

		string path = Path.Combine(Application.persistentDataPath, "continue.sav");
		Debug.LogFormat("Checking for continue path at {0}", path);
		if (File.Exists(path))
		{
			_continueData = new ContinueData();
			_continueData.Load(path);
		}
	}

	/// <summary>
	/// The language comes from the controller singleton. Fonts, atlases and every layout offset
	/// below read this field.
	/// </summary>
	private void DetectAndSetupLanguage()
	{
		Language = EASSteamController.Instance.Language;
		if (Language == eLanguage.ZH_TW || Language == eLanguage.KO_KR)
		{
			Language = eLanguage.EN_US;
		}
	}

	/// <summary>
	/// Runs after every Awake. The states created here need the menus and services that Awake set
	/// up.
	/// </summary>
	void Start()
	{
		DetectAndSetupLanguage();
		UserSettings.Load();
		
		// will do better when we get crew set up
		if (CameraController.gameObject.activeInHierarchy)
		{
			// disable raining
			CameraController.IsoCamera.RainParticle.Stop();
		}

		PlayerScript = PlayerObject.GetComponent<PlayerScript>();
		
		// create extended states (needed for internal config)
		_messageBoxState = new StateMessageBox(this);
		_talkBox = new StateTalkBox(this);
		_cutSceneState = new StateRunCutscene(this);
		
		Menus.HUD.DayNightUI.gameObject.SetActive(false);
		
		//### ADD ANY ADDITIONAL MAIN MENU BAR CALLS IN AS NEW FUNCTIONS TO THE Menus.HUD class###
		Menus.HUD.SetDefaultStatusBars();
		
		// The StartUp setting picks a path. Full and IslandChoose push another state over
		// generate. The SkipTo cases and CombatTest initialise the generate state that Awake
		// pushed.
		switch (StartUp)
		{
			case eStartUp.Full:
				// The splash is created only once per run, and Update holds back all state updates
				// until it finishes.
				if (!HasPlayedSplash)
				{
					HasPlayedSplash = true;
					_splash = new StateSplash(Menus.Splash);
				}
				_states.Push(new StateStart(_states, Menus.StartMenu, Controller));
				Main.Menus.StartMenu.Trigger();
				break;
			case eStartUp.IslandChoose:
				Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);
				Main.Menus.StartMenu.Backing.SetActive(false);
				// Island choice always starts from the Jungle zone at journey position 1.
				JourneyData.Zone = eZone.Jungle;
				JourneyData.Position = 1;

				StateChooseIsland chooseIsland = new StateChooseIsland(ChooseIslandSettings);
				_states.Push(chooseIsland);
				chooseIsland.TurnOn();
				break;
			case eStartUp.SkipToFirstIsland:
				SkipToFirstIsland(eZone.Jungle);
				break;
			case eStartUp.SkipToFirstIslandSnow:
				SkipToFirstIsland(eZone.Snow);
				break;
			case eStartUp.SkipToFirstIslandDesert:
				SkipToFirstIsland(eZone.Desert);
				break;
			case eStartUp.SkipToFirstIslandSwamp:
				SkipToFirstIsland(eZone.Swamp);
				break;
			case eStartUp.SkipToFirstIslandAtlantis:
				SkipToFirstIsland(eZone.Atlantis);
				break;
			case eStartUp.SkipToJungleBoss:
				SkipToBoss(eZone.Jungle);
				break;
			case eStartUp.SkipToSwampBoss:
				SkipToBoss(eZone.Swamp);
				break;
			case eStartUp.SkipToDesertBoss:
				SkipToBoss(eZone.Desert);
				break;
			case eStartUp.SkipToSnowBoss:
				SkipToBoss(eZone.Snow);
				break;
			case eStartUp.SkipToAtlantisBoss:
				SkipToBoss(eZone.Atlantis);
				break;
			case eStartUp.CombatTest:
				// destroy all brains in scene
				Brain[] brains = GameObject.FindObjectsOfType<Brain>();
				
				for (int i = 0; i < brains.Length; ++i)
				{
					Destroy(brains[i].gameObject);
				}
				
				_generate.Init(JourneyData.Current);
				break;
		}
		// Only this reference is dropped; the generate state stays on the stack. SkipToFirstIsland
		// and SkipToBoss use _generate, so they work only during Start.
		_generate = null;
		
		// The trigger set is built from the navbar menu.
		_triggerSet = new TriggerSet(Main.Menus.Navbar);
	}

	/// <summary>
	/// Hides the menu backing scenery, sets the zone at journey position 1, and initialises
	/// generation for that journey step.
	/// </summary>
	private void SkipToFirstIsland(eZone zone)
	{
		Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);
		Main.Menus.StartMenu.Backing.SetActive(false);
		JourneyData.Zone = zone;
		JourneyData.Position = 1;
		_generate.Init(JourneyData.Current);
	}
	
	/// <summary>
	/// Same as SkipToFirstIsland, except that it sets journey position 14.
	/// </summary>
	private void SkipToBoss(eZone zone)
	{
		Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);
		Main.Menus.StartMenu.Backing.SetActive(false);
		JourneyData.Zone = zone;
		JourneyData.Position = 14;
		_generate.Init(JourneyData.Current);
	}
	#endregion // main menu skip/up/down

	/// <summary>
	/// True when the top state's id is one of the listed menu ids. The play state and any other
	/// state give false. This needs a top state to exist.
	/// </summary>
	public bool InMenu
	{
		get
		{
			return _states.Top.IdForCompare == "controls" || 
					_states.Top.IdForCompare == "menu_settings" || 
					_states.Top.IdForCompare == StateTreasureFound.Id || 
					_states.Top.IdForCompare == "slash" ||
					_states.Top.IdForCompare == "t_msg_box" ||
					_states.Top.IdForCompare == "hire_crew" ||
					_states.Top.IdForCompare == "map" ||
					_states.Top.IdForCompare == "hire_crew" ||
					_states.Top.IdForCompare == "menu_settings_graphics";
		}
	}
	
				
	/// <summary>
	/// True when the top state is a screen that must not be paused (start, credits, generation,
	/// island choice, sailing and so on), when the vault was opened from the start screen, or when
	/// PreventPause is set. Update checks this before pausing or opening warp.
	/// </summary>
	public bool ShouldIgnorePause()
	{
		bool ret = _states.Top.IdForCompare == "start" || 
					_states.Top.IdForCompare == "credits" ||
					_states.Top.IdForCompare == "controls" || 
					_states.Top.IdForCompare == "menu_settings" || 
					InVaultOnMainMenu() ||
					_states.Top.IdForCompare == StateTreasureFound.Id || 
					_states.Top.IdForCompare == "credits" ||
					_states.Top.IdForCompare == "generate" || 
					_states.Top.IdForCompare == "choose_island" ||
					_states.Top.IdForCompare == "game_over" ||
					_states.Top.IdForCompare == "view_stats" ||
					_states.Top.IdForCompare == "new_z" ||
					_states.Top.IdForCompare == "sail" ||
					_states.Top.IdForCompare == "menu_settings_graphics" ||
					PreventPause;
		return ret;
	}
	
	private bool _preventPause;
	public bool PreventPause
	{
		get { return _preventPause; }
		set { _preventPause = value; }
	}
	
	public bool EverHiredCrew;
	public bool EverBoughtUpgrade;
	public bool EverUsedItem;
	public bool EverRevived;
	
	/// <summary>
	/// Clears the game duration and the four Ever flags. The session tablet count is not reset
	/// here.
	/// </summary>
	public void ResetCompleteTrackData()
	{
		GameTimeDuration = 0;
		EverHiredCrew = false;
		EverBoughtUpgrade = false;
		EverUsedItem = false;
		EverRevived = false;
	}

	private int _trackSessionTablets = 0;
	
	public bool StopRainForBoss { get; set; }

	private bool _wasInBackground;

	/// <summary>
	/// Per-frame order: trophies, controller, pause and warp input, location monitor, splash gate,
	/// state stack, clouds, bonus message, current hex.
	/// </summary>
	void Update()
	{
		bool isControllerPause = false;
		bool anyHeldPause = false;

		// With this debug flag set, nothing below runs, including trophies and input.
		if (DebugNoUpdate)
		{
			return;
		}
		
		TrophyManager.Update();
		
		// get the time delta
		float m = Time.deltaTime;
		if (m == 0.0f)
		{
			m = 0.3f; // what the hell did you do with your computer??
		}


		Controller.CheckForGamepadEngage();
		Controller.UpdateVibration(Time.deltaTime);


		// Input is skipped while the pause state is on top, so pressing pause again cannot push a
		// second pause state. The P key works only while unpaused, but the Options button is
		// checked either way.
		if( _states.Top.IdForCompare != "pause" )
		{
			// pause / open main menu
			if((!IsPaused && UnityEngine.Input.GetKeyDown(KeyCode.P)) || 
				Controller.OptionsPressed || 
				isControllerPause )
			{
				if(!ShouldIgnorePause())
				{
					Pause();
				}
			}
	
			// logic for the stack (resolve dependencies)
			if (Controller.R1Held && Controller.OptionsHeld )
			{ 				
				// we dont want to recursively call it
				// term warp is missused
				if (!(_states.Top is StateWarp))
				{
					if( DebugWarpScreen )
					{
						if(!ShouldIgnorePause())
						{
							_states.Push(_stateWarp);
						}
					}
				}
			}
		}

		// (perf) this double-checks, but we still call it when we look at the
		// current hex don't anymore this seems to be it's only use.
		if (Island != null)
		{
			// This runs before the splash check, so location monitoring continues while the splash
			// plays.
			Island.LocationMonitor.ManualUpdate();
		}

		// The opening logos play once, before the start menu takes input.
		if (_splash != null)
		{
			_splash.ManualUpdate();
			if (!_splash.IsFinished())
			{
				return;
			}
			Menus.Splash.gameObject.SetActive(false);
			_splash = null;
		}

		_states.Update();

		UpdateClouds();
		Main.Menus.BonusMessage.ManualUpdate();
		// update the current hex, if it is available
		// ideally we need to keep a reference to the players current hex
		// maintained here by scanning for hexes around the player
		if (PlayerScript != null &&
			PlayerScript.CurrentHex != null)
		{
			// Only the hex the player currently stands in gets a manual update.
			PlayerScript.CurrentHex.ManualUpdate();
		}
	}

	private float _cloudAngle = 0.0f;

	/// <summary>
	/// Turns the projector about world up by deltaTime times 0.05 degrees each frame. At 60 fps
	/// (deltaTime about 0.0167) that is about 0.00083 degrees per frame. The step scales with time,
	/// so it stops while Time.timeScale is 0.
	/// </summary>
	private void UpdateClouds()
	{
		_cloudAngle = (Time.deltaTime * _cloudSpeed) % 360.0f;
		CloudProjector.gameObject.transform.Rotate(Vector3.up, _cloudAngle);
	}

	/// <summary>
	/// The top state is cast to StateMenuVault only after its id matches "menu_vault", and the
	/// result is that state's WasOpenedFromStartScreen flag.
	/// </summary>
	private bool InVaultOnMainMenu()
	{
		bool tests = _states.Top.IdForCompare == "menu_vault";
		if (!tests)
			return false;
		
		StateMenuVault vaultState = _states.Top as StateMenuVault;
		return vaultState.WasOpenedFromStartScreen;
	}
	
	/// <summary>
	/// Does nothing if already paused. Crew, workbench and map menus are popped back to play, and
	/// the navbar is hidden, before the pause state is pushed. Time then stops at timeScale 0.
	/// </summary>
	public void Pause()
	{
		if (!_isPaused)
		{
			_isPaused = true;
			if (Main.States.Top.IdForCompare == "hire_crew" || Main.States.Top is StateManageCrew || Main.InWorkbenchMenu || Main.States.Top is StateMap )
			{
				Main.PopMenus();
				Main.Menus.Navbar.TurnOffImmediate();
			}
			_states.Push(_statePause);
			// pause game
			Time.timeScale = 0.0f;
		}
	}
	
	/// <summary>
	/// Resets only the flag and the time scale. The state stack is left as it is.
	/// </summary>
	public void Resume()
	{
		if (_isPaused)
		{
			_isPaused = false;
			// unpause game
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Takes a pooled resource object at the position, stamps it with the resource type, and pushes
	/// its rigidbody with a fixed force of 20 along the direction from CalcEjectDir.
	/// </summary>
	public void EjectResource(eResource resource, Vector3 position)
	{
		float ejectForce = 20f;
		Vector3 ejectDir = SimpleResource.CalcEjectDir(position, 0.5f);
		GameObject resourceObj = Pool.Resource(resource, position).gameObject;
		resourceObj.GetComponent<SimpleResource>().ResourceType = resource;
		Rigidbody body = resourceObj.GetComponent<Rigidbody>();
		body.AddForce(ejectDir * ejectForce);
	}

	/// <summary>
	/// Returns the nav node the nav manager finds for the player's current world position.
	/// </summary>
	internal NavNode GetPlayerNode()
	{
		Vector3 playerPos = PlayerScript.gameObject.transform.position;
		return _navManager.FindNode(playerPos, true);
	}

	[Range(0,1)]
	public float BushCoinChance = 0.05f;
	
	public bool PlayerCanRotateCamera = true;
	
	
	// chance of selecting an idle animation (gets added over time to have the effect of increasing the chance)
	[Range(0,1)]
	public float BiomeIdleChance = 0.25f;
	
	public eDebugSpawnOptions DebugSpawnOptions = eDebugSpawnOptions.SpawnNothing;
	
	// each language adds a little more width - evil eh
	// used in localisation manager
	[ShowFor("USER-PROGRAMMER")] public float LanguageHack = 0.005f;
	[ShowFor("USER-PROGRAMMER")] public float LanguageHackRU = 0.01f;

	private bool _inWBMenu = false;
	public bool InWorkbenchMenu
	{
		get { return _inWBMenu; }
		set { _inWBMenu = value; }
	}

	public bool MacheteAwaySoundEnabled = true;
	public bool LetGrassCastShadows = true;
	public bool TryNewLockPushCode = true;
	public bool FlagDoHeightSlamCheck = true;

	/// <summary>
	/// 0.03 for Russian, Japanese, both Chinese variants and Korean. Every other language gets
	/// 0.04.
	/// </summary>
	public float HackSpriteLineHeight {
		get {
			if (Language == eLanguage.RU_RU ||
				Language == eLanguage.JA_JP ||
				Language == eLanguage.ZH_CH ||
				Language == eLanguage.ZH_TW ||
				Language == eLanguage.KO_KR
				)
			{
				return 0.03f;
			}
			return 0.04f;
		}
	}

	/// <summary>
	/// 1.1 for the same five languages, 0.8 for the rest.
	/// </summary>
	public float HackSprizeSize {
		get {
			float largeHack = 1.1f;
			switch(Language)
			{
				case eLanguage.JA_JP:
					return largeHack;
				case eLanguage.ZH_CH:
					return largeHack;
				case eLanguage.ZH_TW:
					return largeHack;
				case eLanguage.RU_RU:
					return largeHack;
				case eLanguage.KO_KR:
					return largeHack;
				default:
					return 0.8f;
			}
		}
	}

	/// <summary>
	/// Static so it can be read without an instance. It returns 0.1 only for Russian during play
	/// with Main set, and 1.0 in every other case, including the editor outside play mode.
	/// </summary>
	public static float LanguageFontHack
	{
		get {
			if (Application.isPlaying && Main != null)
			{
				switch(Main.Language)
				{
					case eLanguage.RU_RU:
						return 0.1f;
					default:
						return 1.0f;
				}
			}
			return 1.0f;
		}
	}

	[ShowFor("USER-PROGRAMMER")] public float XPSoundLimit = 0.1f;

	#region main enums and methods

	
	/// <summary>
	/// All five listed languages share the LanguageHackRU value; any other language returns 0.
	/// </summary>
	internal float GetLanguageHack()
	{
		switch(Language)
		{
			case eLanguage.JA_JP:
				return LanguageHackRU;
			case eLanguage.ZH_CH:
				return LanguageHackRU;
			case eLanguage.ZH_TW:
				return LanguageHackRU;
			case eLanguage.RU_RU:
				return LanguageHackRU;
			case eLanguage.KO_KR:
				return LanguageHackRU;
			default:
				return 0.0f;
		}
	}

	/// <summary>
	/// Scale of 0.75 for the five listed languages, 1.0 otherwise.
	/// </summary>
	internal float GetHackScale ()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return 0.75f;
		}
		return 1.0f;
	}
	
	/// <summary>
	/// Navbar offset of 8 for the five listed languages, 15 otherwise. Integer literals are widened
	/// to float.
	/// </summary>
	internal float NavBarHack()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return 8;
		}
		return 15;
	}
	
	/// <summary>
	/// Heart offset of 8 for the five listed languages, 2 otherwise.
	/// </summary>
	internal float HeartHack()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return 8;
		}
		return 2;
	}
	
	/// <summary>
	/// Treasure title offset of -8 for the five listed languages, -4 otherwise.
	/// </summary>
	internal float TreasureTitleHack()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return -8;
		}
		return -4;
	}
	
	/// <summary>
	/// Island choice offset of -5 for the five listed languages, 6 otherwise, so the sign flips
	/// between the two groups.
	/// </summary>
	internal float ChooseIslandHack()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return -5;
		}
		return 6.0f;
	}
	
	/// <summary>
	/// Stat value offset of -12 for the five listed languages, 0 otherwise.
	/// </summary>
	internal float HackStatValue()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return -12;
		}
		return 0;
	}
	
	/// <summary>
	/// Stat label offset of 6 for the five listed languages, 0 otherwise.
	/// </summary>
	internal float HackStatLabel()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return 6;
		}
		return 0;
	}

	/// <summary>
	/// Tablet number offset of 6 for the five listed languages, 0 otherwise.
	/// </summary>
	public float HackTabletNumber ()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return 6;
		}
		return 0;
	}
	
	/// <summary>
	/// Upgrade position offset of -12 for the five listed languages, 0 otherwise.
	/// </summary>
	internal float HackUpgradePos()
	{
		if (Language == eLanguage.RU_RU ||
			Language == eLanguage.JA_JP ||
			Language == eLanguage.ZH_CH ||
			Language == eLanguage.ZH_TW ||
			Language == eLanguage.KO_KR
			)
		{
			return -12;
		}
		return 0;
	}

	/// <summary>
	/// Desert picks one of two idle ids with equal odds from Random.value, Snow and Swamp each have
	/// a single id, and any other zone or a null JourneyData returns 0.
	/// </summary>
	public int GetBiomeIdleAnim() 
	{	
		int toReturn = 0;
		
		if (Main.JourneyData != null)
		{
			switch(Main.JourneyData.Zone)
			{
				case eZone.Desert:
					if (UnityEngine.Random.value < 0.5f)
						toReturn = AnimatorStateIds.DesertIdle1Id;
					else
						toReturn = AnimatorStateIds.DesertIdle2Id;
					break;
					
				case eZone.Snow:
					toReturn = AnimatorStateIds.IceIdleId;
					break;
					
				case eZone.Swamp:
					toReturn = AnimatorStateIds.SwampIdleId;
					break;
			}
		}

		return toReturn;
	}
	
	
	/// <summary>
	/// Deletes the same file TryLoadContinueData reads; File.Delete does not throw when the file is
	/// absent. Then clears the in-memory copy.
	/// </summary>
	internal void ClearContinueData()
	{
		var path = Path.Combine(Application.persistentDataPath, "continue.sav");
		File.Delete(path);
		Main.ContinueData = null;
	}
	#endregion main enums and method

	/// <summary>
	/// Refused while island choice is on top. Otherwise menus are popped back to play and a sail
	/// state is pushed.
	/// </summary>
	public void WarpNext()
	{
		if (States.Top is StateChooseIsland)
		{
			Debug.Log("No.");
			return;
		}
		
		PopMenus();

		States.Push(new StateSail());
	}

	//==============================
	//	CLEAR STUFF
	//==============================
	public void Reset()
	{
		// Time scale goes back to 1 before the reload, so a paused game does not stay frozen.
		// Statics such as HasPlayedSplash and TrophyManager keep their values.
		Time.timeScale = 1.0f;
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Pops until the top state has the play state's id, or until Top is null. The HUD is then made
	/// fully visible.
	/// </summary>
	public void PopMenus()
	{
		while (States.Top != null &&
				States.Top.IdForCompare != PlayState.IdForCompare)
		{
			States.Pop();
		}
		// show my beautiful hud
		Menus.HUD.Opacity = 1.0f;
	}
	
	//==============================
	//	SAVE
	//==============================
	public void Save(SaveData data)
	{
		data.Player = PlayerScript.Save();
		
		Debug.Log("Saving progression has been broken");
		// fill island data
		data.Island = Island.Save();
	}
	
	
	//==============================
	//	WARP
	//==============================
	public void Warp(eZone zone, int stage = 1)
	{
		// pop warp state
		PopMenus();
		
		while (!(States.Top is NullState))
		{
			States.Pop();
		}
		
		// clear island
		if (Island)
		{
			Island.Clear();
		}
		
		PlayerScript.EnableUpgrade(eUpgrade.Player_Machete);
		Main.JourneyData.Position = 0;
		Main.JourneyData.Zone = zone;
		Main.JourneyData.Position = 0;
		
		StateGenerate gs = new StateGenerate(this);
		States.Push(Main.PlayState);
		States.Push(gs);
		gs.Init(Main.JourneyData.Current);
	}

	//==============================
	//	Cache method
	//==============================
	public GameObject CreateCrew(eCrewType archetype, GameObject parent, string name, Vector3 pos)
	{
		GameObject crew = CreateActor(ActorPool.PrefabMaster, parent, name, pos);
		
		CrewStats stats = crew.GetComponent<CrewStats>();
		stats.Archetype = archetype;
		stats.RefreshAvatar();
		
		return crew;
	}
	
	/// <summary>
	/// Instantiates at the origin, parents the actor, then sets its world position last, so pos
	/// stays a world position whatever the parent is. Prefabs with a Brain get linked to the nav
	/// manager.
	/// </summary>
	public GameObject CreateActor(GameObject prefab, GameObject parent, string name, Vector3 pos)
	{
		// spawn a master crew object
		// cast it into a gameObject type
		GameObject actor = Instantiate(
			prefab, 
			Vector3.zero,
			Quaternion.identity
		) as GameObject;
		
		// fetch the brain so we can update it
		Brain brain = actor.GetComponent<Brain>();
		
		if (brain != null)
		{
			// link brain to our nav manager
			brain.NavManager = _navManager;
		}
		
		// put in our crew container object
		if (parent == null)
		{
			actor.transform.parent = null;
		}
		else
		{
			actor.transform.parent = parent.transform;
		}
		actor.transform.position = pos;
		
		return actor;
	}



	//==============================
	//	Particle Effect instance
	//==============================
	public FlatTrail DodgeTrail{ get; set; }

	/// <summary>
	/// Sizes not listed fall back to white.
	/// </summary>
	internal Color XPSizeToColor(eXPSize size)
	{
		switch(size)
		{
		case eXPSize.Small:
			return ColorXPSmall;
		case eXPSize.Medium:
			return ColorXPMedium;
		case eXPSize.Large:
			return ColorXPLarge;
		}
		return Color.white;
	}

	/// <summary>
	/// Each shake helper reads its intensity and duration from ScreenShakeSettings and pairs the
	/// camera shake with a controller vibration. VibratePulse takes only a preset, while Vibrate
	/// also takes two explicit values.
	/// </summary>
	public void ContainerDestroyShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.ContainerDestroyIntensity, Main.ScreenShakeSettings.ContainerDestroyDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.High);
	}

	public void PlayerJumpLandShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.PlayerJumpLandIntensity, Main.ScreenShakeSettings.PlayerJumpLandDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.Medium);

	}
		
	public void SmashableDestroyShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.SmashableDestroyIntensity, Main.ScreenShakeSettings.SmashableDestroyDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.High);
	}

	public void PlayerLandHitScreenShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.PlayerHitsEnemyIntensity, Main.ScreenShakeSettings.PlayerHitsEnemyDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.Low);
	}

	internal void PlayerDamagedShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.PlayerDamagedIntensity, Main.ScreenShakeSettings.PlayerDamagedDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.Low);
	}

	internal void DoorOpenShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.DoorOpenIntensity, Main.ScreenShakeSettings.DoorOpenDuration);
		// Uses explicit vibration values of 1.0 and 0.5 with the medium preset instead of a pulse.
		Controller.Vibrate(1.0f, 0.5f, Controller.eVibrationPreset.Medium);
	}

	internal void ExplosionShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.ExplodeIntensity, Main.ScreenShakeSettings.ExplodeDuration);
		Controller.Vibrate(0.5f, 0.1f, Controller.eVibrationPreset.High);
	}

	internal void BulletShootShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.BulletIntensity, Main.ScreenShakeSettings.BulletDuration);
		Controller.VibratePulse(Controller.eVibrationPreset.High);
	}

	internal void BombDropShake()
	{
		CameraController.IsoCamera.Shake(Main.ScreenShakeSettings.DropBombIntensity, Main.ScreenShakeSettings.DropBombDuration);
		Controller.Vibrate(0.1f, 0.1f, Controller.eVibrationPreset.High);
	}
}
