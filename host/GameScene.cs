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
public static class GameScene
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
		Child(root, "Pool").AddComponent<PoolScript>();
		Child(root, "CritterPool").AddComponent<CritterPoolScript>();

		GameObject actorPoolObj = Child(root, "ActorPool");
		actorPoolObj.AddComponent<ActorPoolScript>();
		actorPoolObj.AddComponent<BulletManager>();

		// ---- The island and its generator ----
		Island island = Child(root, "Island").AddComponent<Island>();
		MapGenerator generator = Child(root, "MapGenerator").AddComponent<MapGenerator>();
		generator.IslandObject = island;
		generator.NavManager = nav;
		BuildGeneratorPrefabs(generator);
		// The tutorial's assistant is the crew member its spawner makes.
		LeaveNull(island, "Assistant", Prefab("NoAssistant", typeof(CrewStats)).GetComponent<CrewStats>());

		// ---- The menus ----
		GameObject ui = Child(root, "UI");
		Camera uiCamera = ui.AddComponent<Camera>();
		ui.AddComponent<dfGUICamera>();
		Menus menus = Child(ui, "Menus").AddComponent<Menus>();
		menus.UICamera = uiCamera;
		menus.Navbar = BuildNavbar(ui);
		menus.HUD = BuildHUD(ui);
		menus.StartMenu = BuildStartScreen(ui);
		menus.ScreenCharacterSelect = BuildCharacterSelect(ui);
		menus.ScreenSettings = BuildSettingsScreen(ui);
		menus.ScreenCredits = BuildCreditsScreen(ui);
		menus.ScreenPause = Child(ui, "Pause").AddComponent<ScreenPause>();
		menus.ScreenPause.PauseOptions = Labels(menus.ScreenPause.gameObject, "PauseOption", 4);

		// ---- The player ----
		GameObject player = Child(root, "Player");
		player.tag = "Player";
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
		Child(player, "Mesh").AddComponent<Animator>();
		Child(player, "Swipe").AddComponent<Swipe>();
		Child(player, "Targeting").AddComponent<Targeting>();
		Child(player, "Lantern").AddComponent<Light>();
		Child(player, "Skin").AddComponent<SkinnedMeshRenderer>();
		Child(player, "HitMeta").AddComponent<HitMeta>();
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.DisplayItem = BuildDisplayItem(player);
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
		main.MapGenerator = generator;
		main.PlayerObject = player;
		main.Menus = menus;
		main.LocalisationFile = new TextAsset(File.ReadAllText(Path.Combine(data, "Localisation.txt")));
		main.KeyboardSettings = new TextAsset(File.ReadAllText(Path.Combine(data, "KeyboardSettings.yaml")));
		main.PrefabDodgeTrail = Prefab("DodgeTrail", typeof(FlatTrail));
		main.PrefabHuddler = BuildHuddlerPrefab();
		main.BoatPrefab = Prefab("Boat", typeof(DockScript));
		main.WorkbenchPrefab = Prefab("Workbench", typeof(WorkbenchScript));

		// ---- The camera ----
		GameObject rig = Child(root, "CameraRig");
		GameObject cameraObj = Child(rig, "MainCamera");
		cameraObj.tag = "MainCamera";
		Camera camera = cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<IsoCamera>();
		cameraObj.AddComponent<ImageEffectsBridge>();
		cameraObj.AddComponent<EdgeDetectEffectNormalsPS4>();
		cameraObj.AddComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusionPC>();
		cameraObj.AddComponent<UnityStandardAssets.ImageEffects.AntialiasingPC>();
		CameraControlScript cameraControl = rig.AddComponent<CameraControlScript>();
		cameraControl.Camera = camera;
		cameraControl.Player = playerScript;
		main.CameraController = cameraControl;

		MovementMain movement = player.AddComponent<MovementMain>();
		movement.Player = playerScript;
		movement.CameraControls = cameraControl;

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
		GameObject logo = Child(obj, "Logo");
		screen.Logo = logo.AddComponent<dfSprite>();
		logo.AddComponent<LogoController>();
		screen.StartMenuLabelsNormal = Labels(obj, "Normal", 5);
		screen.StartMenuLabelsContinue = Labels(obj, "Continue", 6);
		screen.WarpMenuLabels = Labels(obj, "Warp", 4);
		screen.ButtonsNormal = Buttons(obj, "ButtonNormal", 5);
		screen.ButtonsContinue = Buttons(obj, "ButtonContinue", 6);
		screen.WarpButtons = Buttons(obj, "ButtonWarp", 4);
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
		sounds.CrewMale = new CrewSoundEffects { Yawn = new AdjustableSoundEffect { Clip = AudioClip.Create("yawn_male", 44100, 1, 44100, false) } };
		sounds.CrewFemale = new CrewSoundEffects { Yawn = new AdjustableSoundEffect { Clip = AudioClip.Create("yawn_female", 44100, 1, 44100, false) } };
	}

	static UIHUD BuildHUD(GameObject ui)
	{
		GameObject obj = Child(ui, "HUD");
		UIHUD hud = obj.AddComponent<UIHUD>();
		// One enabled and one disabled sprite for each of the four item slots on the d-pad.
		hud.DpadEnabled = Sprites(obj, "DpadEnabled", 4);
		hud.DpadDisabled = Sprites(obj, "DpadDisabled", 4);
		hud.DamageNumberList = Labels(obj, "DamageNumber", 10);
		hud.PrefabMenuButton = Prefab("MenuButton", typeof(dfControl));
		hud.HPBar = BuildPipbar(obj, "HPBar");
		hud.StaminaBar = BuildPipbar(obj, "StaminaBar");
		return hud;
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

	static Pipbar BuildPipbar(GameObject parent, string name)
	{
		Pipbar bar = Child(parent, name).AddComponent<Pipbar>();
		bar.PipPrefab = Prefab("Pip", typeof(dfControl), typeof(FlashBar));
		return bar;
	}

	static ScreenCharSelect BuildCharacterSelect(GameObject ui)
	{
		GameObject obj = Child(ui, "CharacterSelect");
		ScreenCharSelect screen = obj.AddComponent<ScreenCharSelect>();
		GameObject scenery = Child(obj, "Scenery");
		screen.Navbar = BuildNavbar(obj);
		screen.BackingScenery = scenery.AddComponent<SelectCharScene>();
		screen.BackingScenery.Camera = Child(scenery, "Camera").AddComponent<Camera>();
		// The two characters the scene walks on and off are copies of this prefab.
		GameObject character = Prefab("SelectorCharacter");
		Child(character, "Mesh").AddComponent<Animator>();
		character.AddComponent<ClothesChanger>();
		screen.BackingScenery.PrefabSelectorCharacter = character;
		return screen;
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
		screen.SettingList = new UISetting[SettingRows.Length];
		for (int i = 0; i < SettingRows.Length; i++)
		{
			UISetting row = Child(obj, "Setting" + SettingRows[i]).AddComponent<UISetting>();
			row.SettingType = SettingRows[i];
			row.NameKey = SettingRows[i] == UISetting.eSettingType.Credits ? "TITLE_CREDITS" : SettingRows[i].ToString().ToUpperInvariant();
			screen.SettingList[i] = row;
		}
		return screen;
	}

	static ScreenCredits BuildCreditsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Credits");
		ScreenCredits screen = obj.AddComponent<ScreenCredits>();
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
			GameObject tabletSpot = Child(room, "TabletSpawn");
			GameObject treasureSpot = Child(room, "TreasureSpawn");
			// The island finds a room from its nav node two levels down.
			Child(Child(room, "Nav"), "NavNode").AddComponent<NavNode>();
			room.AddComponent<MeshRenderer>();
			HexMetadata md = room.AddComponent<HexMetadata>();
			md.Walls = (Wall)walls;
			md.TabletAndKeySpawnLocators = new[] { tabletSpot };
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
		generator.PrefabEmbarkCap = cap.AddComponent<CapMetadata>();
		generator.PrefabKey = Prefab("Key");
		generator.PrefabTablet = Prefab("Tablet", typeof(TabletScript));
		generator.PrefabTreasure = Prefab("Treasure", typeof(FloorTreasure));
		generator.PrefabStoneDoor = Prefab("StoneDoor", typeof(StoneDoor)).GetComponent<StoneDoor>();
		generator.BlockerPrefab = Prefab("Blocker", typeof(Blocker)).GetComponent<Blocker>();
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
