using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part of loading the game scene: the objects that MainScript and the managers it
/// looks up read, and the prefabs the code copies and then looks up components on. Art is a blank
/// placeholder; a serialized reference set by nothing here is filled by the engine stand-in
/// (EngineLoop.FillMissingReferences) before its owner's Awake.
/// </summary>
public static partial class GameScene
{
	/// <summary>The folder the game's data files are read from (the host's output Data/ folder).</summary>
	public static string DefaultDataFolder
	{
		get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
	}

	/// <summary>Clears the engine, then loads the scene for startUp (Awake has run on return).</summary>
	public static MainScript Build(eStartUp startUp, string dataFolder = null)
	{
		EngineLoop.Reset();
		return Create(startUp, dataFolder);
	}

	/// <summary>Loads the scene into the engine as it stands (used again by Application.LoadLevel).</summary>
	public static MainScript Create(eStartUp startUp, string dataFolder)
	{
		string data = dataFolder ?? DefaultDataFolder;
		s_LeftNull.Clear();

		// Everything is built under an inactive root, then the root is activated so that Awake runs
		// as in a scene load. Objects wake in the order they are made here: the services and the
		// menus before MainScript (its Awake reads them), the camera after it (its Awake reads
		// MainScript.Main).
		GameObject root = new GameObject("Scene");
		root.SetActive(false);

		// ---- Services ----
		GameObject steam = Child(root, "Steam");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<EASSteamController>();

		BuildSoundEffectManager(Child(root, "SoundEffectManager"));
		Child(root, "ParticleEffectManager").AddComponent<ParticleEffectManager>();
		Child(root, "DebugClosestTabletLabel").AddComponent<DebugClosestTabletLabel>();
		Child(root, "LocationMonitor").AddComponent<LocationMonitor>();
		NavManager nav = Child(root, "NavManager").AddComponent<NavManager>();
		PoolScript pool = Child(root, "Pool").AddComponent<PoolScript>();
		BuildPool(pool);
		AddPoolPrefabs(pool);
		CritterPoolScript critterPool = Child(root, "CritterPool").AddComponent<CritterPoolScript>();
		BuildCritterPrefabs(critterPool);
		AddCritterSounds(critterPool);

		// The actor pool and the bullets are on the pool's object: MainScript looks up the bullets on
		// the actor pool's object, the turrets and mines on the pool's.
		GameObject actorPoolObj = pool.gameObject;
		GameObject crewPrefab = BuildCrewPrefab();
		actorPoolObj.AddComponent<ActorPoolScript>().PrefabMaster = crewPrefab;
		actorPoolObj.AddComponent<BulletManager>().PrefabBullet = BuildBulletPrefab();

		// ---- The island and its generator ----
		Island island = Child(root, "Island").AddComponent<Island>();
		MapGenerator generator = Child(root, "MapGenerator").AddComponent<MapGenerator>();
		generator.IslandObject = island;
		generator.NavManager = nav;
		BuildGeneratorPrefabs(generator);
		AddTabletParts(generator.PrefabTablet);
		AddRoomParts(generator);
		BuildBossIslands(generator);
		BuildTutorialIsland(generator);
		// The tutorial's assistant is the crew member its spawner makes.
		LeaveNull(island, "Assistant", Prefab("NoAssistant", typeof(CrewStats)).GetComponent<CrewStats>());
		// The ship is made when the first island is (StateGenerate reuses it after).
		LeaveNull(island, "Ship", Prefab("NoShip", typeof(DockScript)).GetComponent<DockScript>());

		// ---- The menus ----
		GameObject ui = Child(root, "UI");
		Camera uiCamera = ui.AddComponent<Camera>();
		ui.AddComponent<dfGUICamera>();
		Menus menus = Child(ui, "Menus").AddComponent<Menus>();
		menus.UICamera = uiCamera;
		menus.Navbar = BuildNavbar(ui);
		// The game's bar slides itself on and off the screen, hidden while off. (The screens' own bars
		// show and hide with their screens: their screens start hidden, so a slide-in's first Start,
		// which hides its bar, would come after their state had turned the bar on.)
		menus.Navbar.SlideIn = menus.Navbar.gameObject.AddComponent<UISlideIn>();
		menus.HUD = BuildHUD(ui);
		AddResourceIcons(menus.HUD);
		menus.PrefabFloater = BuildFloaterPrefab();
		menus.ScreenAnnounceBoss = BuildAnnounceBossScreen(ui);
		menus.ScreenCrewHire = BuildCrewHireScreen(ui);
		menus.ScreenManageCrew = BuildManageCrewScreen(ui);
		menus.ScreenStats = BuildStatsScreen(ui);
		menus.ScreenWarp = BuildWarpScreen(ui);
		menus.StartMenu = BuildStartScreen(ui);
		menus.ScreenCharacterSelect = BuildCharacterSelect(ui);
		menus.ScreenSettings = BuildSettingsScreen(ui);
		menus.ScreenCredits = BuildCreditsScreen(ui);
		menus.ScreenPause = Child(ui, "Pause").AddComponent<ScreenPause>();
		menus.ScreenPause.PauseOptions = Labels(menus.ScreenPause.gameObject, "PauseOption", 4);
		// The yes/no box of leaving for the start menu is centred on the pause screen.
		menus.ScreenPause.Control = menus.ScreenPause.gameObject.AddComponent<dfControl>();
		menus.ScreenPause.Control.Size = GuiScreen;
		menus.ScreenMap = BuildMapScreen(ui);
		menus.ScreenWorkbench = Child(ui, "Workbench").AddComponent<ScreenWorkbench>();
		menus.ScreenWorkbench.Navbar = BuildNavbar(menus.ScreenWorkbench.gameObject);
		// The workbench's options are under its elements' parent, which the upgrade lists fade out.
		menus.ScreenWorkbench.WorkbenchElementsParent = Child(menus.ScreenWorkbench.gameObject, "Elements").AddComponent<dfControl>();
		menus.ScreenWorkbench.MenuOptions = Child(menus.ScreenWorkbench.WorkbenchElementsParent.gameObject, "MenuOptions").AddComponent<dfPanel>();
		menus.ScreenUpgrade = BuildUpgradeScreen(ui);
		menus.ScreenSettingsGraphicsWin = BuildGraphicsScreen(ui);
		menus.ScreenVault = BuildVaultScreen(ui);
		menus.ScreenTreasureFound = BuildTreasureFoundScreen(ui);
		menus.ScreenChooseIsland = BuildChooseIslandScreen(ui);
		menus.ScreenControls = BuildControlsScreen(ui);
		AddMenusControls(menus);
		BuildNotices(menus, ui);
		StartHidden(menus.ScreenWorkbench);
		StartHidden(menus.ScreenUpgrade);
		StartHidden(menus.ScreenVault);
		StartHidden(menus.ScreenTreasureFound);
		StartHidden(menus.ScreenPause);
		StartHidden(menus.ScreenMap);
		menus.PrefabMessageBox = MessageBoxPrefab(ui, "MessageBox");
		menus.PrefabMessageBoxLeft = MessageBoxPrefab(ui, "MessageBoxLeft");
		menus.PrefabTalkBox = MessageBoxPrefab(ui, "TalkBox");
		menus.PrefabTalkBoxSmall = MessageBoxPrefab(ui, "TalkBoxSmall");
		menus.PrefabMessageBoxYesNo = YesNoBoxPrefab();

		// ---- The player ----
		GameObject player = Child(root, "Player");
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		player.AddComponent<CharacterController>();
		CrewStats playerStats = player.AddComponent<CrewStats>();
		player.AddComponent<BuffController>();
		player.AddComponent<TouchBendingPlayerListener>();
		player.AddComponent<Line>();
		player.AddComponent<ApproachRadius>();
		player.AddComponent<PlayerUpgradeData>();
		player.AddComponent<RollData>();
		player.AddComponent<DashAttackData>();
		player.AddComponent<SpinAttackData>();
		Animator heroAnimator = Child(player, "Mesh").AddComponent<Animator>();
		AddTutorialExits(heroAnimator);
		AddPlayerAnimEvents(player);
		AddHeroAnimations(heroAnimator);
		Child(player, "Swipe").AddComponent<Swipe>();
		Child(player, "Targeting").AddComponent<Targeting>();
		Child(player, "Lantern").AddComponent<Light>();
		// The hero's skin flashes through its material while invincible.
		Child(player, "Skin").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
		// The hero's hit zones and the master collider the roll shrinks while it lasts.
		GameObject hitMeta = Child(player, "HitMeta");
		hitMeta.AddComponent<SphereCollider>();
		hitMeta.AddComponent<HitMeta>();
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.DisplayItem = BuildDisplayItem(player);
		// The hero's second mesh flashes with the skin while invincible.
		playerScript._invincibility = new Invincibility();
		playerScript._invincibility.SecondaryMesh = Child(player, "SecondaryMesh").AddComponent<MeshRenderer>();
		playerScript._invincibility.SecondaryMesh.sharedMaterial = new Material();
		playerScript.Avatars = BuildAvatars();
		// The HUD's four item slots, one for each d-pad direction.
		playerScript.ItemSlotList = new ItemSlot[4];
		for (int i = 0; i < playerScript.ItemSlotList.Length; i++)
		{
			playerScript.ItemSlotList[i] = Child(menus.HUD.gameObject, "ItemSlot" + i).AddComponent<ItemSlot>();
		}
		// A scene leaves the player outside any room until an island is made, and the hero has no
		// crew interaction of its own.
		LeaveNull(playerScript, "CurrentHex", generator.NullHex);
		LeaveNull(playerStats, "InteractScript", Prefab("NoInteract", typeof(CrewInteractScript)).GetComponent<CrewInteractScript>());

		// ---- MainScript ----
		GameObject mainObj = Child(root, "Main");
		mainObj.AddComponent<CrewTraitSettings>();
		mainObj.AddComponent<ItemSettings>();
		MainScript main = mainObj.AddComponent<MainScript>();
		main.StartUp = startUp;
		// The scene spawns critters and crew (the field's own default is the debug option that stops them).
		main.DebugSpawnOptions = eDebugSpawnOptions.Normal;
		main.MapGenerator = generator;
		main.PlayerObject = player;
		SetPhysicsMasks(main, player, actorPoolObj.GetComponent<BulletManager>());
		main.Menus = menus;
		SetMenuColours(main);
		// Crew loaded from a save are copies of the actor pool's crew member.
		main.PrefabCrewMaster = crewPrefab;
		// The day and night clock is the one on the HUD.
		main.DayNightUIElement = menus.HUD.DayNightUI;
		main.LocalisationFile = new TextAsset(File.ReadAllText(Path.Combine(data, "Localisation.txt")));
		main.KeyboardSettings = new TextAsset(File.ReadAllText(Path.Combine(data, "KeyboardSettings.yaml")));
		// The ratmen's dodge trail: a strip with a renderer, laid out by FlatTrail.
		GameObject dodgeTrail = Prefab("DodgeTrail", typeof(FlatTrail));
		GameObject strip = Child(dodgeTrail, "Strip");
		strip.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		dodgeTrail.GetComponent<FlatTrail>().Strip = strip;
		main.PrefabDodgeTrail = dodgeTrail;
		main.PrefabHuddler = BuildHuddlerPrefab();
		main.BoatPrefab = BuildBoatPrefab();
		main.WorkbenchPrefab = BuildWorkbenchPrefab();
		AddMapTable(main.WorkbenchPrefab);
		main.ChooseIslandSettings = BuildChooseIslandSettings(root);
		main.TutorialIsland = BuildTutorialDescription();

		// ---- The camera ----
		GameObject rig = Child(root, "CameraRig");
		GameObject cameraObj = Child(rig, "MainCamera");
		cameraObj.tag = "MainCamera";
		Camera camera = cameraObj.AddComponent<Camera>();
		// The camera follows the hero; its closest view (no key zooms out) holds his crew line, about 10 behind him.
		IsoCamera isoCamera = cameraObj.AddComponent<IsoCamera>();
		isoCamera.Focus = player;
		isoCamera.Distance = isoCamera.DistanceMin = 35f;
		isoCamera.DistanceMax = 55f;
		cameraObj.AddComponent<ImageEffectsBridge>();
		cameraObj.AddComponent<EdgeDetectEffectNormalsPS4>();
		cameraObj.AddComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusionPC>();
		cameraObj.AddComponent<UnityStandardAssets.ImageEffects.AntialiasingPC>();
		CameraControlScript cameraControl = rig.AddComponent<CameraControlScript>();
		cameraControl.Camera = camera;
		cameraControl.Player = playerScript;
		main.CameraController = cameraControl;
		if (startUp == eStartUp.CombatTest) BuildDebugObject(root, playerScript);

		root.SetActive(true);

		foreach (Action clear in s_LeftNull)
		{
			clear();
		}
		s_LeftNull.Clear();
		return main;
	}

	static readonly System.Collections.Generic.List<Action> s_LeftNull = new System.Collections.Generic.List<Action>();

	/// <summary>
	/// A reference the scene leaves empty: it holds a stand-in (an unwoken prefab part) while the
	/// scene wakes, so the engine does not fill it, and is emptied once Awake has run.
	/// </summary>
	static void LeaveNull(Component owner, string field, Component standIn)
	{
		System.Reflection.FieldInfo f = owner.GetType().GetField(field);
		f.SetValue(owner, standIn);
		s_LeftNull.Add(() => f.SetValue(owner, null));
	}

	/// <summary>The ship at the dock: its deck, level with its origin, is where the hero lands.</summary>
	static GameObject BuildBoatPrefab()
	{
		GameObject boat = Prefab("Boat", typeof(DockScript));
		// The hero lands by the workbench on the deck's landward half (-x: StateGenerate turns the ship's right out to sea).
		DockScript dock = boat.GetComponent<DockScript>();
		dock.PosPlayerSpawn = Child(boat, "PosPlayerSpawn");
		dock.PosPlayerSpawn.transform.localPosition = new Vector3(-3f, 0f, 0.5f);
		dock.PosWorkbench = Child(boat, "PosWorkbench");
		dock.PosWorkbench.transform.localPosition = new Vector3(-1f, 0f, 0.5f);
		AudioSource ambient = boat.AddComponent<AudioSource>();
		ambient.clip = SilentClip("Boat.Ambient");
		ambient.loop = true;
		boat.GetComponent<DockScript>().Ambient = ambient;
		// Its deck: a floor on no layer the casts look on, as the cap's.
		boat.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider deck = boat.AddComponent<BoxCollider>();
		deck.size = new Vector3(10f, 1f, 10f);
		deck.center = new Vector3(0f, -0.5f, 0f);
		AddCrewPlaces(boat.GetComponent<DockScript>());
		return boat;
	}

	/// <summary>The huddle ring: its projector shows the huddle radius.</summary>
	static GameObject BuildHuddlerPrefab()
	{
		GameObject huddler = Prefab("Huddler");
		GameObject ring = Child(huddler, "Projector");
		ring.AddComponent<Projector>().material = new Material();
		AnimatedColorProjector projector = ring.AddComponent<AnimatedColorProjector>();
		huddler.AddComponent<Huddle>().Projector = projector;
		return huddler;
	}

	/// <summary>The item shown over the hero's head when one is picked up: one mesh per item type.</summary>
	static SecondaryItem BuildDisplayItem(GameObject player)
	{
		GameObject obj = Child(player, "DisplayItem");
		Array types = Enum.GetValues(typeof(eItemType));
		MeshRenderer[] meshes = new MeshRenderer[types.Length];
		for (int i = 0; i < meshes.Length; i++)
		{
			meshes[i] = Child(obj, "Mesh" + types.GetValue(i)).AddComponent<MeshRenderer>();
		}
		SecondaryItem item = obj.AddComponent<SecondaryItem>();
		item.UseForDisplay = true;
		item.MeshListDontChangeOrder = meshes;
		return item;
	}

	static ScreenStart BuildStartScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "StartMenu");
		ScreenStart screen = obj.AddComponent<ScreenStart>();
		screen.Control = obj.AddComponent<dfControl>();
		GameObject logo = Child(obj, "Logo");
		screen.Logo = logo.AddComponent<dfSprite>();
		logo.AddComponent<LogoController>();
		// Each menu's labels and buttons are under its container, which StateStart shows (the start
		// menu's on entering, the warp menu's on choosing warp) and fades; all three start hidden.
		screen.StartMenuContainerNormal = Child(obj, "MenuNormal").AddComponent<dfControl>();
		screen.StartMenuContainerContinue = Child(obj, "MenuContinue").AddComponent<dfControl>();
		screen.WarpMenuContainer = Child(obj, "MenuWarp").AddComponent<dfControl>();
		screen.StartMenuLabelsNormal = Labels(screen.StartMenuContainerNormal.gameObject, "Normal", 5);
		screen.StartMenuLabelsContinue = Labels(screen.StartMenuContainerContinue.gameObject, "Continue", 6);
		screen.WarpMenuLabels = Labels(screen.WarpMenuContainer.gameObject, "Warp", 4);
		screen.ButtonsNormal = Buttons(screen.StartMenuContainerNormal.gameObject, "ButtonNormal", 5);
		screen.ButtonsContinue = Buttons(screen.StartMenuContainerContinue.gameObject, "ButtonContinue", 6);
		screen.WarpButtons = Buttons(screen.WarpMenuContainer.gameObject, "ButtonWarp", 4);
		StartHidden(screen.StartMenuContainerNormal);
		StartHidden(screen.StartMenuContainerContinue);
		StartHidden(screen.WarpMenuContainer);
		screen.FrontEndCamera = Child(obj, "FrontEndCamera");
		screen.FrontEndCamera.AddComponent<Camera>();
		return screen;
	}

	/// <summary>Each music track plays from one source.</summary>
	static void BuildSoundEffectManager(GameObject obj)
	{
		SoundEffectManager sounds = obj.AddComponent<SoundEffectManager>();
		foreach (System.Reflection.FieldInfo f in typeof(SoundEffectManager).GetFields())
		{
			if (f.FieldType != typeof(MusicTrack))
			{
				continue;
			}
			MusicTrack track = new MusicTrack();
			track.SourceList = new[] { Child(obj, f.Name).AddComponent<AudioSource>() };
			f.SetValue(sounds, track);
		}
		sounds.SoundPointPrefab = Prefab("SoundPoint", typeof(AudioSource));
		// Crew voices read the length of their yawn clip.
		sounds.CrewMale = new CrewSoundEffects { Yawn = new AdjustableSoundEffect { Clip = SilentClip("yawn_male") } };
		sounds.CrewFemale = new CrewSoundEffects { Yawn = new AdjustableSoundEffect { Clip = SilentClip("yawn_female") } };
		AddSoundClips(sounds);
	}

	static UIHUD BuildHUD(GameObject ui)
	{
		GameObject obj = Child(ui, "HUD");
		UIHUD hud = obj.AddComponent<UIHUD>();
		// The HUD's root control: HUD.Opacity fades it and all under it.
		hud.ControlParent = obj.AddComponent<dfControl>();
		// One enabled and one disabled sprite for each of the four item slots on the d-pad, under the
		// d-pad's control, which the hero fades in and out.
		hud.DpadParent = Child(obj, "Dpad").AddComponent<dfControl>();
		hud.DpadEnabled = Sprites(hud.DpadParent.gameObject, "DpadEnabled", 4);
		hud.DpadDisabled = Sprites(hud.DpadParent.gameObject, "DpadDisabled", 4);
		hud.DamageNumberList = Labels(obj, "DamageNumber", 10);
		// Each damage number bounces up from where the hit landed.
		foreach (dfLabel number in hud.DamageNumberList)
		{
			number.gameObject.AddComponent<NumberBounce>();
		}
		hud.PrefabMenuButton = MenuButtonPrefab();
		hud.HPBar = BuildPipbar(obj, "HPBar");
		hud.StaminaBar = BuildPipbar(obj, "StaminaBar");
		hud.DayNightUI = Child(obj, "DayNight").AddComponent<DayNightUIScript>();
		// The coin and XP counters, at their authored zero.
		UICurrencyHud currency = obj.AddComponent<UICurrencyHud>();
		currency.CoinLabel = Child(obj, "CoinLabel").AddComponent<dfLabel>();
		currency.CoinLabel.Text = "0000";
		currency.XPLabel = Child(obj, "XPLabel").AddComponent<dfLabel>();
		currency.XPLabel.Text = "0000";
		// The hint beside the nearest trigger: its accept and triangle buttons and their texts (its
		// camera is the UI's).
		GameObject tipObj = Child(obj, "TriggerTip");
		UITriggerTip tip = tipObj.AddComponent<UITriggerTip>();
		tip.Camera = ui.GetComponent<Camera>();
		tip.Control = tipObj.AddComponent<dfControl>();
		tip.LabelA = Child(tipObj, "LabelA").AddComponent<dfLabel>();
		tip.LabelB = Child(tipObj, "LabelB").AddComponent<dfLabel>();
		tip.ButtonA = Child(tipObj, "ButtonA").AddComponent<dfSprite>();
		tip.ButtonB = Child(tipObj, "ButtonB").AddComponent<dfSprite>();
		return hud;
	}

	/// <summary>A workbench menu option: its control and its label.</summary>
	static GameObject MenuButtonPrefab()
	{
		GameObject button = Prefab("MenuButton");
		dfLabel label = Child(button, "Label").AddComponent<dfLabel>();
		MenuOptionScript option = button.AddComponent<MenuOptionScript>();
		option.Control = button.AddComponent<dfControl>();
		option.Label = label;
		return button;
	}

	/// <summary>
	/// The upgrade shop: its navbar, the cost panel (hidden over an owned upgrade) and the prefab of
	/// one upgrade in the grid. The upgrades on sale are scene data that is not here: every upgrade
	/// the game has text for is on sale, with no requirements, at the placeholder price UpgradePrice,
	/// which a crate or a kill on the first island pays.
	/// </summary>
	const int UpgradePrice = 2;

	static ScreenUpgrade BuildUpgradeScreen(GameObject ui)
	{
		ScreenUpgrade screen = Child(ui, "Upgrades").AddComponent<ScreenUpgrade>();
		screen.Navbar = BuildNavbar(screen.gameObject);
		screen.CostContainer = Child(screen.gameObject, "CostContainer").AddComponent<dfControl>();
		screen.CostAmountLabel = Child(screen.CostContainer.gameObject, "CostAmountLabel").AddComponent<dfLabel>();
		screen.CostProgressBar = Child(screen.CostContainer.gameObject, "CostProgressBar").AddComponent<dfProgressBar>();
		var onSale = new System.Collections.Generic.List<UpgradeData>();
		foreach (eUpgrade sale in StateMenuUpgrades.UpgradeToKey.Keys)
		{
			onSale.Add(new UpgradeData { Upgrade = sale, Cost = UpgradePrice });
		}
		screen.PlayerUpgrades = onSale.FindAll(u => u.Upgrade.ToString().StartsWith("Player_")).ToArray();
		screen.ShipUpgrades = onSale.FindAll(u => u.Upgrade.ToString().StartsWith("Ship_")).ToArray();
		GameObject item = Prefab("UpgradeItem");
		UIUpgradeItem upgrade = item.AddComponent<UIUpgradeItem>();
		upgrade.TextLabel = Child(item, "Text").AddComponent<dfLabel>();
		upgrade.Focus = Child(item, "Focus").AddComponent<dfControl>();
		upgrade.LockIcon = Child(item, "Lock").AddComponent<dfControl>();
		upgrade.UnlockedIcon = Child(item, "Unlocked").AddComponent<dfControl>();
		upgrade.Control = item.AddComponent<dfControl>();
		screen.PrefabUpgradeItem = item;
		return screen;
	}

	/// <summary>A button bar with room for four tips (label and button icon each).</summary>
	static UINavbar BuildNavbar(GameObject parent)
	{
		GameObject obj = Child(parent, "Navbar");
		UINavbar navbar = obj.AddComponent<UINavbar>();
		navbar.Labels = Labels(obj, "TipLabel", 4);
		navbar.Buttons = Sprites(obj, "TipButton", 4);
		foreach (dfSprite button in navbar.Buttons)
		{
			button.Atlas = IconAtlas(parent);
		}
		return navbar;
	}

	/// <summary>The atlas of the control icons (blank sprites under their names), one per menu.</summary>
	static dfAtlas IconAtlas(GameObject owner)
	{
		dfAtlas atlas = owner.GetComponent<dfAtlas>();
		if (atlas != null)
		{
			return atlas;
		}
		atlas = owner.AddComponent<dfAtlas>();
		foreach (string name in UINavbar.ControlIconDict.Values)
		{
			atlas.items.Add(new dfAtlas.ItemInfo { name = name });
		}
		foreach (string name in UINavbar.ControlIconDisabledDict.Values)
		{
			atlas.items.Add(new dfAtlas.ItemInfo { name = name });
		}
		return atlas;
	}

	/// <summary>A bar: its control, the main bar, and the container and prefab of its pips.</summary>
	static Pipbar BuildPipbar(GameObject parent, string name)
	{
		GameObject obj = Child(parent, name);
		Pipbar bar = obj.AddComponent<Pipbar>();
		bar.Control = obj.AddComponent<dfControl>();
		bar.MainHealthBar = AddFlashBar(Child(obj, "MainBar"));
		bar.PipContainer = Child(obj, "Pips").AddComponent<dfControl>();
		GameObject pip = Prefab("Pip", typeof(dfControl));
		AddFlashBar(pip);
		bar.PipPrefab = pip;
		return bar;
	}

	/// <summary>A bar's fill (the foreground) over the fill that trails it down after a hit (the middleground).</summary>
	static FlashBar AddFlashBar(GameObject obj)
	{
		FlashBar bar = obj.AddComponent<FlashBar>();
		bar.Middleground = Child(obj, "Middleground").AddComponent<dfSprite>();
		bar.Foreground = Child(obj, "Foreground").AddComponent<dfSprite>();
		return bar;
	}

	static ScreenCharSelect BuildCharacterSelect(GameObject ui)
	{
		GameObject obj = Child(ui, "CharacterSelect");
		ScreenCharSelect screen = obj.AddComponent<ScreenCharSelect>();
		// The pips of the characters are laid out across the screen.
		screen.Control = obj.AddComponent<dfControl>();
		screen.Control.Size = GuiScreen;
		screen.Backing = Child(obj, "Backing").AddComponent<dfPanel>();
		GameObject scenery = Child(obj, "Scenery");
		screen.Navbar = BuildNavbar(obj);
		screen.BackingScenery = scenery.AddComponent<SelectCharScene>();
		screen.BackingScenery.Camera = Child(scenery, "Camera").AddComponent<Camera>();
		// Where the character chosen stands.
		screen.BackingScenery.CenterPos = Child(scenery, "CenterPos");
		// The two characters the scene walks on and off are copies of this prefab.
		GameObject character = Prefab("SelectorCharacter");
		Child(character, "Mesh").AddComponent<Animator>();
		character.AddComponent<ClothesChanger>().Avatars = BuildAvatars();
		screen.BackingScenery.PrefabSelectorCharacter = character;
		return screen;
	}

	/// <summary>One look for each eAvatar, in its order: a blank skinned mesh and material (the gender is scene data that is not here).</summary>
	static AvatarData[] BuildAvatars()
	{
		string[] names = Enum.GetNames(typeof(eAvatar));
		AvatarData[] avatars = new AvatarData[names.Length];
		for (int i = 0; i < avatars.Length; i++)
		{
			GameObject look = Prefab("Avatar" + names[i]);
			look.AddComponent<SkinnedMeshRenderer>().material = new Material();
			avatars[i] = new AvatarData { AvatarObj = look };
		}
		return avatars;
	}

	static readonly UISetting.eSettingType[] SettingRows =
	{
		UISetting.eSettingType.Music,
		UISetting.eSettingType.SFX,
		UISetting.eSettingType.Vibration,
		UISetting.eSettingType.Controls,
		UISetting.eSettingType.Graphics,
		UISetting.eSettingType.Credits,
	};

	static ScreenSettings BuildSettingsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Settings");
		ScreenSettings screen = obj.AddComponent<ScreenSettings>();
		screen.SettingList = Rows(obj, SettingRows);
		screen.Music = ScreenMusic(obj);
		return screen;
	}

	/// <summary>A settings row for each type, named by its localisation key.</summary>
	static UISetting[] Rows(GameObject obj, UISetting.eSettingType[] types)
	{
		UISetting[] rows = new UISetting[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			rows[i] = Child(obj, "Setting" + types[i]).AddComponent<UISetting>();
			rows[i].SettingType = types[i];
			rows[i].NameKey = types[i] == UISetting.eSettingType.Credits ? "TITLE_CREDITS" : types[i].ToString().ToUpperInvariant();
		}
		return rows;
	}

	static readonly UISetting.eSettingType[] GraphicsRows =
	{
		UISetting.eSettingType.FullScreen,
		UISetting.eSettingType.Resolution,
		UISetting.eSettingType.VSync,
		UISetting.eSettingType.AA,
		UISetting.eSettingType.ShadowQuality,
	};

	/// <summary>The graphics rows and the entry prefab of their drop-down lists.</summary>
	static ScreenSettingsGraphics BuildGraphicsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "SettingsGraphics");
		ScreenSettingsGraphics screen = obj.AddComponent<ScreenSettingsGraphics>();
		screen.SettingList = Rows(obj, GraphicsRows);
		GameObject entry = Prefab("TextEntry");
		dfLabel text = Child(entry, "Text").AddComponent<dfLabel>();
		UISettingText entryScript = entry.AddComponent<UISettingText>();
		entryScript.TextControl = entry.AddComponent<dfControl>();
		entryScript.Text = text;
		screen.PrefabTextEntry = entry;
		return screen;
	}

	/// <summary>A set's row: its name and three slots (the sets hold three treasures each).</summary>
	static UITreasureCollection BuildTreasureCollection(GameObject parent, string name)
	{
		GameObject obj = Child(parent, name);
		UITreasureCollection collection = obj.AddComponent<UITreasureCollection>();
		collection.Control = obj.AddComponent<dfControl>();
		collection.Label = Child(obj, "Label").AddComponent<dfLabel>();
		collection.Backgrounds = Sprites(obj, "Background", 3);
		collection.Foregrounds = Sprites(obj, "Foreground", 3);
		return collection;
	}

	/// <summary>The vault: one row for each of the six treasure sets.</summary>
	static ScreenVault BuildVaultScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Vault");
		ScreenVault screen = obj.AddComponent<ScreenVault>();
		screen.CollectionList = new UITreasureCollection[6];
		for (int i = 0; i < screen.CollectionList.Length; i++)
		{
			screen.CollectionList[i] = BuildTreasureCollection(obj, "Collection" + i);
		}
		return screen;
	}

	/// <summary>The reveal of a found treasure: its set's row, its titled banner, a sparkle per slot and a mesh per treasure.</summary>
	static ScreenTreasureFound BuildTreasureFoundScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "TreasureFound");
		ScreenTreasureFound screen = obj.AddComponent<ScreenTreasureFound>();
		screen.Collection = BuildTreasureCollection(obj, "Collection");
		// The banner that slides and fades in carries the title.
		screen.BannerControl = Child(obj, "Banner").AddComponent<dfControl>();
		screen.TitleText = Child(screen.BannerControl.gameObject, "TitleText").AddComponent<dfLabel>();
		screen.RevealSparkles = new GameObject[3];
		for (int i = 0; i < screen.RevealSparkles.Length; i++)
		{
			screen.RevealSparkles[i] = Child(obj, "RevealSparkle" + i);
		}
		GameObject mesh = Child(obj, "TreasureMesh");
		UI3DTreasure treasure = mesh.AddComponent<UI3DTreasure>();
		treasure.Treasures = new GameObject[18];
		for (int i = 0; i < treasure.Treasures.Length; i++)
		{
			treasure.Treasures[i] = Child(mesh, "Treasure" + i);
		}
		screen.TreasureMesh = treasure;
		return screen;
	}

	/// <summary>A message or talk box prefab: its text, the next label and the accept button icon.</summary>
	static UIMessageBox MessageBoxPrefab(GameObject ui, string name)
	{
		GameObject obj = Prefab(name);
		dfLabel text = Child(obj, "Text").AddComponent<dfLabel>();
		dfLabel next = Child(obj, "NextLabel").AddComponent<dfLabel>();
		dfSprite button = Child(obj, "Button").AddComponent<dfSprite>();
		button.Atlas = IconAtlas(ui);
		button.SpriteName = UINavbar.ControlIconDict[eControlIcon.Accept];
		UIMessageBox box = obj.AddComponent<UIMessageBox>();
		box.Control = obj.AddComponent<dfControl>();
		box.Text = text;
		box.NextLabel = next;
		box.Button = button;
		return box;
	}

	/// <summary>The yes/no box prefab: the question and its two answers.</summary>
	static UIYesNoBox YesNoBoxPrefab()
	{
		GameObject obj = Prefab("MessageBoxYesNo");
		dfLabel text = Child(obj, "Text").AddComponent<dfLabel>();
		dfLabel yes = Child(obj, "YesLabel").AddComponent<dfLabel>();
		dfLabel no = Child(obj, "NoLabel").AddComponent<dfLabel>();
		UIYesNoBox box = obj.AddComponent<UIYesNoBox>();
		box.Control = obj.AddComponent<dfControl>();
		box.Text = text;
		box.YesLabel = yes;
		box.NoLabel = no;
		return box;
	}

	/// <summary>
	/// The island map: a legend row for each of StateMap.LabelKeys, and the icon it copies. The
	/// rooms' tiles go under MapParent, inside the scroll that pans it, at the frame's centre; the
	/// map is fit to the frame between TopLeft and BottomRight (the middle of the screen), and its
	/// hexes, laid out in world space, are 64 GUI units apart.
	/// </summary>
	static ScreenMap BuildMapScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Map");
		ScreenMap screen = obj.AddComponent<ScreenMap>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.Control.Size = GuiScreen;
		screen.CenterLocator = Child(obj, "CenterLocator").AddComponent<dfControl>();
		PlaceAt(screen.CenterLocator.gameObject, GuiScreen.x / 2f, GuiScreen.y / 2f);
		screen.TopLeft = Child(obj, "TopLeft").AddComponent<dfControl>();
		PlaceAt(screen.TopLeft.gameObject, GuiScreen.x * 0.05f, GuiScreen.y * 0.125f);
		screen.BottomRight = Child(obj, "BottomRight").AddComponent<dfControl>();
		PlaceAt(screen.BottomRight.gameObject, GuiScreen.x * 0.95f, GuiScreen.y * 0.875f);
		screen.MapParentScroll = Child(obj, "MapParentScroll").AddComponent<dfControl>();
		PlaceAt(screen.MapParentScroll.gameObject, GuiScreen.x / 2f, GuiScreen.y / 2f);
		screen.MapParent = Child(screen.MapParentScroll.gameObject, "MapParent").AddComponent<dfControl>();
		screen.HexSize = 64f * GuiUnit;
		screen.HexPlacementConstant = screen.HexSize;
		screen.KeyEntryList = new ScreenMap.KeyEntry[StateMap.LabelKeys.Length];
		for (int i = 0; i < screen.KeyEntryList.Length; i++)
		{
			screen.KeyEntryList[i] = new ScreenMap.KeyEntry
			{
				Label = Child(obj, "KeyLabel" + i).AddComponent<dfLabel>(),
				Count = Child(obj, "KeyCount" + i).AddComponent<dfLabel>(),
			};
		}
		screen.PrefabMapIcon = Prefab("MapIcon", typeof(dfSprite), typeof(MapIcon)).GetComponent<MapIcon>();
		return screen;
	}

	/// <summary>
	/// The credits: they rise from the screen's bottom edge, fade in over the screen's lowest
	/// quarter and out over its highest (ScreenCredits.FadeDistance is half a world unit, a quarter
	/// of the screen), and the last one hangs at the middle.
	/// </summary>
	static ScreenCredits BuildCreditsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Credits");
		ScreenCredits screen = obj.AddComponent<ScreenCredits>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.Control.Size = GuiScreen;
		screen.CreditLocator = Child(obj, "CreditLocator");
		PlaceAt(screen.CreditLocator, GuiScreen.x / 2f, GuiScreen.y);
		screen.FadeInGameObject = Child(obj, "FadeIn");
		PlaceAt(screen.FadeInGameObject, GuiScreen.x / 2f, GuiScreen.y * 0.75f);
		screen.FadeOutGameObject = Child(obj, "FadeOut");
		PlaceAt(screen.FadeOutGameObject, GuiScreen.x / 2f, GuiScreen.y * 0.25f);
		screen.CenterHang = Child(obj, "CenterHang");
		PlaceAt(screen.CenterHang, GuiScreen.x / 2f, GuiScreen.y / 2f);
		screen.Music = ScreenMusic(obj);
		GameObject credit = Prefab("Credit");
		dfLabel title = Child(credit, "Title").AddComponent<dfLabel>();
		dfLabel name = Child(credit, "Name").AddComponent<dfLabel>();
		CreditScript script = credit.AddComponent<CreditScript>();
		script.Title = title;
		script.Name = new[] { name };
		screen.PrefabCredit = credit;
		// The names themselves are scene data that is not here: each entry shows the credits title.
		screen.Credits = new Credit[4];
		for (int i = 0; i < screen.Credits.Length; i++)
		{
			screen.Credits[i] = new Credit { Title = "TITLE_CREDITS", Name = "TITLE_CREDITS", LocaliseName = true };
		}
		return screen;
	}

	/// <summary>
	/// The room pieces and the other prefabs the generator copies. The hex pool holds one blank room
	/// for each set of walls that no turn of another piece gives, so that every room fits.
	/// </summary>
	static void BuildGeneratorPrefabs(MapGenerator generator)
	{
		System.Collections.Generic.List<HexMetadata> pool = new System.Collections.Generic.List<HexMetadata>();
		for (int walls = 0; walls < 64; walls++)
		{
			if (walls != LeastTurn(walls))
			{
				continue;
			}
			GameObject room = Prefab("room_room_" + walls);
			// Two spots for tablets and keys, apart, as a key is kept off the one nearest its door.
			GameObject tabletSpot = Child(room, "TabletSpawn");
			tabletSpot.transform.localPosition = new Vector3(-10f, 0f, 0f);
			GameObject tabletSpot2 = Child(room, "TabletSpawn2");
			tabletSpot2.transform.localPosition = new Vector3(10f, 0f, 0f);
			GameObject treasureSpot = Child(room, "TreasureSpawn");
			// The island finds a room from its nav node two levels down.
			NavNode roomNode = Child(Child(room, "Nav"), "NavNode").AddComponent<NavNode>();
			// The node covers the room, so that neighbouring rooms' nodes overlap (rooms are 76 apart).
			roomNode.Radius = 40f;
			AddRoomSpawners(room, roomNode, generator.ActualHexThickness);
			AddRoomCrate(room, generator.ActualHexThickness);
			room.AddComponent<MeshRenderer>();
			room.layer = FloorLayer;
			AddHexFloor(room, generator);
			HexMetadata md = room.AddComponent<HexMetadata>();
			md.Walls = (Wall)walls;
			// The map places a thing by its distance from its room's centre, as a share of this.
			md.HexSize = 2f * generator.HexRadius;
			md.TabletAndKeySpawnLocators = new[] { tabletSpot, tabletSpot2 };
			md.TreasureSpawnLocators = new[] { treasureSpot };
			pool.Add(md);
		}

		generator.Zones = new ZoneData[(int)eZone.Atlantis + 1];
		for (int z = 0; z < generator.Zones.Length; z++)
		{
			generator.Zones[z] = new ZoneData();
			generator.Zones[z].HexPool = pool.ToArray();
			generator.Zones[z].MaterialSwaps = new MaterialSwap[0];
		}

		generator.NullHex = Prefab("NullHex", typeof(MeshRenderer), typeof(HexMetadata)).GetComponent<HexMetadata>();
		generator.GenerationSettings.LandHexPlaceholder = Prefab("Land", typeof(MeshRenderer), typeof(HexMetadata));
		GameObject cap = Prefab("EmbarkCap");
		Child(cap, "NavNode").AddComponent<NavNode>();
		// The cap is land by the ship, as wide as a room: a floor like the rooms', on no layer the
		// casts look on (no room's HexMetadata for the ground ray, no wall to steer or shoot at).
		cap.layer = LayerMask.NameToLayer("Ignore Raycast");
		AddHexFloor(cap, generator);
		generator.PrefabEmbarkCap = cap.AddComponent<CapMetadata>();
		generator.PrefabKey = Prefab("Key");
		generator.PrefabTablet = Prefab("Tablet", typeof(TabletScript));
		generator.PrefabTreasure = Prefab("Treasure", typeof(FloorTreasure));
		generator.PrefabStoneDoor = Prefab("StoneDoor", typeof(StoneDoor)).GetComponent<StoneDoor>();
		generator.BlockerPrefab = Prefab("Blocker", typeof(Blocker)).GetComponent<Blocker>();
		AddWalkIntoTriggers(generator);
	}

	/// <summary>The smallest of the six turns of a wall set (HexMetadata.GetRotations moves bit i to i+1).</summary>
	static int LeastTurn(int walls)
	{
		int least = walls;
		int turned = walls;
		for (int i = 1; i < 6; i++)
		{
			turned = ((turned << 1) | (turned >> 5)) & 63;
			least = Math.Min(least, turned);
		}
		return least;
	}

	static dfLabel[] Labels(GameObject parent, string name, int count)
	{
		dfLabel[] labels = new dfLabel[count];
		for (int i = 0; i < count; i++)
		{
			labels[i] = Child(parent, name + "Label" + i).AddComponent<dfLabel>();
		}
		return labels;
	}

	static dfSprite[] Sprites(GameObject parent, string name, int count)
	{
		dfSprite[] sprites = new dfSprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = Child(parent, name + i).AddComponent<dfSprite>();
		}
		return sprites;
	}

	static LogoController[] Buttons(GameObject parent, string name, int count)
	{
		LogoController[] buttons = new LogoController[count];
		for (int i = 0; i < count; i++)
		{
			GameObject button = Child(parent, name + i);
			button.AddComponent<dfSprite>();
			buttons[i] = button.AddComponent<LogoController>();
		}
		return buttons;
	}

	/// <summary>
	/// A room's floor, a hex's thickness from its base, that the hero's controller stands on: it covers
	/// the hex, across its flats in x and from corner to corner in z.
	/// </summary>
	static void AddHexFloor(GameObject room, MapGenerator generator)
	{
		BoxCollider floor = room.AddComponent<BoxCollider>();
		floor.size = new Vector3(2f * generator.HexRadius, generator.ActualHexThickness, 2f * generator.GenerationSettings.HexSize);
		floor.center = new Vector3(0f, generator.ActualHexThickness * 0.5f, 0f);
	}

	/// <summary>A new object under parent.</summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A prefab asset (not in the scene) carrying the given components.</summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = EngineLoop.NewPrefab(name);
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}
}
