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
		// The room by the dock and the arena beyond it (axial neighbours along +x).
		HexMetadata entrance = BossRoom(island, generator, "BossEntrance", Vector2.zero);
		HexMetadata arena = BossRoom(island, generator, "BossArena", new Vector2(1f, 0f));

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
		settingsObj.AddComponent<SlamCycle>();
		settingsObj.AddComponent<ChargeCycle>();
		settingsObj.AddComponent<SpinCycle>();
		settingsObj.AddComponent<GunCycle>();
		GameObject mine = Prefab("Mine", typeof(SphereCollider));
		Child(mine, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = new Material();
		Child(mine, "HitMeta").AddComponent<HitMeta>();
		mine.AddComponent<SporeScript>();
		settingsObj.AddComponent<MineCycle>().PrefabMine = mine;
		settings.PrefabPirate = BuildPiratePrefab();
		// The shooters spawned on the drop zones between attacks.
		settings.CritterSpawnSettings.PrefabShooter = Critter(eCritterType.Plant, eCritterType.Shooter, typeof(Shooter));
		settings.Canon = Child(arena.gameObject, "Canon").AddComponent<BossCanon>();
		settings.Canon.gameObject.AddComponent<Animator>();
		settings.LocatorBehindCanon = Child(arena.gameObject, "LocatorBehindCanon");
		settings.LocatorBehindCanon.transform.localPosition = new Vector3(0f, 0f, 20f);

		// The door between the rooms, facing back to the entrance: it fires once the hero is past it.
		GameObject door = Child(island, "BossDoor");
		door.transform.position = (entrance.transform.position + arena.transform.position) * 0.5f;
		door.transform.forward = Vector3.left;
		BoxCollider doorVolume = door.AddComponent<BoxCollider>();
		doorVolume.isTrigger = true;
		doorVolume.size = new Vector3(4f, 6f, 20f);
		BossDoorTrigger trigger = door.AddComponent<BossDoorTrigger>();
		trigger.Settings = settings;
		trigger.Blocker = Child(door, "Blocker").AddComponent<Blocker>();

		foreach (ZoneData zone in generator.Zones)
		{
			zone.HexPrefabBoss = island;
		}
	}

	static HexMetadata BossRoom(GameObject island, MapGenerator generator, string name, Vector2 axial)
	{
		GameObject room = Child(island, name);
		room.transform.position = new Vector3(axial.x * 2f * generator.HexRadius, 0f, 0f);
		Child(Child(room, "Nav"), "NavNode").AddComponent<NavNode>().Radius = 40f;
		room.layer = FloorLayer;
		AddHexFloor(room, generator);
		room.AddComponent<MeshRenderer>();
		HexMetadata md = room.AddComponent<HexMetadata>();
		md.Axial = axial;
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
