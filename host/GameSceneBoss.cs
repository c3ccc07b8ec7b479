using UnityEngine;

/// <summary>
/// The boss islands' part of the scene: a fixed island per zone (ZoneData.HexPrefabBoss) of an
/// arena room and a room before it, the door trigger between them and the boss room's settings
/// with its cycles. Art is blank.
/// </summary>
public static partial class GameScene
{
	/// <summary>One boss island prefab, used by every zone.</summary>
	static void BuildBossIslands(MapGenerator generator)
	{
		GameObject island = Prefab("BossIsland");
		// The room by the dock and the arena beyond it (axial neighbours along +x), walled but where
		// they meet (side 0 of the entrance, side 3 of the arena) and where the dock's cap meets the
		// entrance (its side 3).
		HexMetadata entrance = BossRoom(island, generator, "BossEntrance", Vector2.zero, Wall.Side1 | Wall.Side2 | Wall.Side4 | Wall.Side5);
		HexMetadata arena = BossRoom(island, generator, "BossArena", new Vector2(1f, 0f), Wall.Side0 | Wall.Side1 | Wall.Side2 | Wall.Side4 | Wall.Side5);

		GameObject cap = Child(island, "EmbarkCap");
		cap.transform.position = entrance.transform.position - new Vector3(generator.HexRadius, 0f, 0f);
		Child(cap, "NavNode").AddComponent<NavNode>();
		cap.AddComponent<CapMetadata>().IsEmbarkPoint = true;

		// The settings and the cycles the boss room looks up on them.
		GameObject settingsObj = Child(arena.gameObject, "BossLevelSettings");
		BossLevelSettings settings = settingsObj.AddComponent<BossLevelSettings>();
		settingsObj.AddComponent<BossIntro>();
		BombCycle bombs = settingsObj.AddComponent<BombCycle>();
		bombs.PrefabBomb = Prefab("Canonball", typeof(Canonball));
		bombs.PrefabExplosion = Prefab("Explosion", typeof(Explosion));
		// The drop zones' grid, centred on the arena's floor.
		bombs.TopLeftDropZoneLocator = Child(arena.gameObject, "TopLeftDropZoneLocator");
		bombs.TopLeftDropZoneLocator.transform.localPosition = new Vector3(-(bombs.DropZoneDepth - 1), 0f, -(bombs.DropZonesWidth - 1)) * bombs.DropZoneRadius + Vector3.up * generator.ActualHexThickness;
		settingsObj.AddComponent<SlamCycle>();
		// The walls the charging and the spinning boss bounce off (the spin's ray also meets the hero).
		settingsObj.AddComponent<ChargeCycle>().ColliderMask = Bit("Default");
		settingsObj.AddComponent<SpinCycle>().ColliderMask = Bit("Default") | Bit("Player");
		// The spots the gunning boss lands on, four about the arena's middle (off the cannon's side), facing it.
		GunCycle gun = settingsObj.AddComponent<GunCycle>();
		gun.DropLocatorList = new GameObject[4];
		for (int i = 0; i < gun.DropLocatorList.Length; i++)
		{
			gun.DropLocatorList[i] = Child(arena.gameObject, "GunDropLocator" + i);
			gun.DropLocatorList[i].transform.localPosition = Quaternion.AngleAxis(45f + 90f * i, Vector3.up) * Vector3.forward * (generator.HexRadius * 0.5f);
			gun.DropLocatorList[i].transform.forward = -gun.DropLocatorList[i].transform.localPosition;
		}
		GameObject mine = Prefab("Mine", typeof(SphereCollider));
		MeshRenderer mineMesh = Child(mine, "Mesh").AddComponent<MeshRenderer>();
		mineMesh.sharedMaterial = new Material();
		Child(mine, "HitMeta").AddComponent<HitMeta>();
		SporeScript spore = mine.AddComponent<SporeScript>();
		spore.Mesh = mineMesh;
		spore.Collider = mine.GetComponent<SphereCollider>();
		settingsObj.AddComponent<MineCycle>().PrefabMine = mine;
		settings.PrefabPirate = BuildPiratePrefab();
		// The slams' blast, as the bombs'; the arena's six sides, facing out, keep the tracking and
		// the charging boss in.
		settings.PirateBossSettings.PrefabExplosion = bombs.PrefabExplosion;
		settings.PirateBossSettings.ArenaLimits = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject side = Child(arena.gameObject, "ArenaLimit" + i);
			side.transform.localPosition = HexDirection(i) * generator.HexRadius;
			side.transform.forward = HexDirection(i);
			settings.PirateBossSettings.ArenaLimits[i] = side;
		}
		settings.PirateBossSettings.ChargeLimits = settings.PirateBossSettings.ArenaLimits;
		// Where the boss leaps to, off screen: above the arena, as high as the cannonballs fall from.
		settings.BossJumpOffscreenLocator = Child(arena.gameObject, "BossJumpOffscreenLocator");
		settings.BossJumpOffscreenLocator.transform.localPosition = Vector3.up * bombs.BombYOffset;
		// The shooters spawned on the drop zones between attacks.
		settings.CritterSpawnSettings.PrefabShooter = Critter(eCritterType.Plant, eCritterType.Shooter, typeof(Shooter));
		settings.Canon = Child(arena.gameObject, "Canon").AddComponent<BossCanon>();
		settings.Canon.gameObject.AddComponent<Animator>();
		settings.LocatorBehindCanon = Child(arena.gameObject, "LocatorBehindCanon");
		settings.LocatorBehindCanon.transform.localPosition = new Vector3(0f, 0f, 20f);
		// The Atlantis outro, about the portal in the arena's middle: the hero's spot before it, facing
		// it (the spiral's joint carries him from there), and the cameras' poses looking at it.
		settings.PortalPlayerPos = Child(settingsObj, "PortalPlayerPos");
		settings.PortalPlayerPos.transform.localPosition = new Vector3(-4f, generator.ActualHexThickness, 0f);
		settings.PortalPlayerPos.transform.forward = Vector3.right;
		settings.ChildPlayerToThisObject = Child(settings.PortalPlayerPos, "ChildPlayerToThisObject");
		settings.OutroCamera = Child(settingsObj, "OutroCamera");
		settings.OutroCamera.transform.localPosition = new Vector3(-14f, 12f, 0f);
		settings.OutroCamera.transform.LookAt(settingsObj.transform.position);
		settings.PortalCloseUpCam = Child(settingsObj, "PortalCloseUpCam");
		settings.PortalCloseUpCam.transform.localPosition = new Vector3(-6f, 3f, 0f);
		settings.PortalCloseUpCam.transform.LookAt(settingsObj.transform.position);

		// The door between the rooms, two steps into the arena (the hero is clear of the gate behind
		// it), facing back to the entrance: it fires once the hero is past it.
		GameObject door = Child(island, "BossDoor");
		door.transform.position = (entrance.transform.position + arena.transform.position) * 0.5f + Vector3.right * 2f;
		door.transform.forward = Vector3.left;
		BoxCollider doorVolume = door.AddComponent<BoxCollider>();
		doorVolume.isTrigger = true;
		// Across the doorway, a step into the arena.
		doorVolume.size = new Vector3(20f, 6f, 4f);
		doorVolume.center = new Vector3(0f, 0f, -3f);
		BossDoorTrigger trigger = door.AddComponent<BossDoorTrigger>();
		trigger.Settings = settings;
		// Its gate, across the doorway: a row of spears, down (open) until the intro raises them, and
		// the block the gate shows while it is closed, solid as the walls are.
		trigger.Blocker = Child(door, "Blocker").AddComponent<Blocker>();
		trigger.Blocker.transform.localPosition = Vector3.forward * 2f;
		trigger.Blocker.OpenStyle = Blocker.eOpenStyle.MoveMulti;
		trigger.Blocker.StartOpen = true;
		trigger.Blocker.BlockMesh = Child(trigger.Blocker.gameObject, "BlockMesh");
		BoxCollider block = trigger.Blocker.BlockMesh.AddComponent<BoxCollider>();
		block.size = new Vector3(generator.GenerationSettings.HexSize, generator.ActualHexThickness + 3f, 1f);
		block.center = new Vector3(0f, block.size.y * 0.5f, 0f);
		trigger.Blocker.SpearPrefab = Prefab("Spear");
		trigger.Blocker.LocatorLeftSpear = Child(trigger.Blocker.gameObject, "LocatorLeftSpear");
		trigger.Blocker.LocatorLeftSpear.transform.localPosition = new Vector3(-(trigger.Blocker.SpearAmount - 1) * trigger.Blocker.SpearSpacing * 0.5f, generator.ActualHexThickness, 0f);

		foreach (ZoneData zone in generator.Zones)
		{
			zone.HexPrefabBoss = island;
		}
	}

	/// <summary>The banner naming the boss as its room starts: a backing and the name.</summary>
	static ScreenAnnounceBoss BuildAnnounceBossScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "AnnounceBoss");
		ScreenAnnounceBoss screen = obj.AddComponent<ScreenAnnounceBoss>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.Backing = Child(obj, "Backing").AddComponent<dfPanel>();
		screen.BossName = Child(obj, "BossName").AddComponent<dfLabel>();
		StartHidden(screen);
		return screen;
	}

	static HexMetadata BossRoom(GameObject island, MapGenerator generator, string name, Vector2 axial, Wall walls)
	{
		GameObject room = Child(island, name);
		room.transform.position = new Vector3(axial.x * 2f * generator.HexRadius, 0f, 0f);
		Child(Child(room, "Nav"), "NavNode").AddComponent<NavNode>().Radius = 40f;
		room.layer = FloorLayer;
		AddHexFloor(room, generator);
		room.AddComponent<MeshRenderer>();
		HexMetadata md = room.AddComponent<HexMetadata>();
		md.Axial = axial;
		md.Walls = walls;
		AddRoomWalls(md, generator);
		return md;
	}

	/// <summary>The pirate: a caveman carrying the pirate's settings, animated from its root.</summary>
	static GameObject BuildPiratePrefab()
	{
		GameObject pirate = Critter(eCritterType.Caveman, eCritterType.CavemanPirate);
		// The pirate's clips hand back to its idle once played, as the controller asset's exits do.
		Animator animator = pirate.GetComponent<Animator>();
		// The boss room plays its root; the brain's animator (which a critter pause stops) is its mesh's.
		pirate.GetComponent<Brain>().Animator = pirate.transform.Find("Mesh").gameObject.AddComponent<Animator>();
		foreach (System.Reflection.FieldInfo f in typeof(AnimatorParamIds).GetFields())
		{
			if (!f.Name.StartsWith("Boss"))
			{
				continue;
			}
			int[] clips = f.FieldType == typeof(int[]) ? (int[])f.GetValue(null) : new[] { (int)f.GetValue(null) };
			foreach (int clip in clips)
			{
				animator.ExitsTo[clip] = AnimatorCritterStateIds.IdleId;
			}
		}
		PirateSettings settings = pirate.AddComponent<PirateSettings>();
		settings.MaterialsByZone = new Material[(int)eZone.Atlantis + 1];
		for (int i = 0; i < settings.MaterialsByZone.Length; i++)
		{
			settings.MaterialsByZone[i] = new Material();
		}
		settings.HitMetaForSit = Child(pirate, "HitMetaForSit").AddComponent<HitMeta>();
		settings.HitMetaForSlam = Child(pirate, "HitMetaForSlam").AddComponent<HitMeta>();
		GiveMeshes(pirate);
		return pirate;
	}
}
