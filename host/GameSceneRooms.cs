using UnityEngine;

/// <summary>
/// The rooms' part of the scene: what the room pieces hold besides their spawners and crates (a
/// healing tree, a balance ledge, a room light, prop spawners and a critter spawner with no
/// trigger) and their walls, the key and the stone door the generator
/// places, and the pool's bombs and blasts. Art is blank.
/// </summary>
public static partial class GameScene
{
	/// <summary>The key, the door, and what every room piece of the generator's pool holds.</summary>
	static void AddRoomParts(MapGenerator generator)
	{
		BuildKeyPrefab(generator.PrefabKey);
		BuildStoneDoorPrefab(generator.PrefabStoneDoor.gameObject, generator);
		GameObject prop = BuildPropPrefab();
		foreach (HexMetadata room in generator.Zones[0].HexPool)
		{
			AddRoomContents(room.gameObject, generator, prop);
			AddRoomWalls(room, generator);
		}
	}

	/// <summary>
	/// A solid wall, higher than the hero, along each walled side of a room piece (HexMetadata.Walls:
	/// side s of the unturned piece faces the neighbour at MapGenerator.NeighourOffsets[(s + 3) % 6],
	/// world direction 60 * s degrees); the linked sides stay open.
	/// </summary>
	static void AddRoomWalls(HexMetadata room, MapGenerator generator)
	{
		float height = generator.ActualHexThickness + 3f;
		for (int side = 0; side < 6; side++)
		{
			if (((int)room.Walls & (1 << side)) == 0)
			{
				continue;
			}
			GameObject wall = Child(room.gameObject, "Wall" + side);
			wall.transform.localRotation = Quaternion.AngleAxis(60f * side, Vector3.up);
			wall.transform.localPosition = wall.transform.localRotation * new Vector3(generator.HexRadius, 0f, 0f);
			BoxCollider box = wall.AddComponent<BoxCollider>();
			box.size = new Vector3(1f, height, generator.GenerationSettings.HexSize);
			box.center = new Vector3(0f, height * 0.5f, 0f);
		}
	}

	/// <summary>The key lying in a room: its reach, which the hero walks into to pick it up, and its mesh.</summary>
	static void BuildKeyPrefab(GameObject key)
	{
		SphereCollider reach = key.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 1f;
		Child(key, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = new Material();
		key.AddComponent<KeyScript>();
	}

	/// <summary>
	/// The stone door between two rooms: the volume on both sides of it where the hero can use it
	/// (wide enough to hold the spot StateOpenDoor walks him to), the solid stone across the link
	/// (a room's side long) that StoneDoor.OpenDoor disables, its animated mesh and the two spots
	/// the key is set in, in front and behind.
	/// </summary>
	static void BuildStoneDoorPrefab(GameObject door, MapGenerator generator)
	{
		BoxCollider reach = door.AddComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.size = new Vector3(8f, 4f, 10f);
		reach.center = new Vector3(0f, 2f, 0f);
		BoxCollider stone = door.AddComponent<BoxCollider>();
		stone.size = new Vector3(generator.GenerationSettings.HexSize, 4f, 1f);
		stone.center = new Vector3(0f, 2f, 0f);
		GameObject mesh = Child(door, "Mesh");
		mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		mesh.AddComponent<Animator>();
		StoneDoor stoneDoor = door.GetComponent<StoneDoor>();
		stoneDoor.KeyAttachLocator = Child(door, "KeyAttachLocator");
		stoneDoor.KeyAttachLocator.transform.localPosition = new Vector3(0f, 1.5f, 0.5f);
		stoneDoor.KeyAttachLocatorBack = Child(door, "KeyAttachLocatorBack");
		stoneDoor.KeyAttachLocatorBack.transform.localPosition = new Vector3(0f, 1.5f, -0.5f);
	}

	/// <summary>A blank prop (a rock, a plant) that the prop spawners put in a room.</summary>
	static GameObject BuildPropPrefab()
	{
		GameObject prop = Prefab("Prop");
		prop.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return prop;
	}

	/// <summary>
	/// What a room piece holds on its floor, apart from the spots, spawners and crate of
	/// BuildGeneratorPrefabs: a healing tree, a ledge to balance on, a light for the night, a prop
	/// spawner of each kind and a critter spawner that no trigger wakes (it spawns when the island
	/// is made and again by day). Each stands away from the others and from the room's centre.
	/// </summary>
	static void AddRoomContents(GameObject room, MapGenerator generator, GameObject prop)
	{
		float floor = generator.ActualHexThickness;
		AddHealingTree(room, new Vector3(-20f, floor, 15f));
		AddBalance(room, new Vector3(24f, floor, 20f));
		AddRoomLight(room, new Vector3(0f, floor + 4f, 20f));

		GameObject single = Child(room, "PropSpawner");
		single.transform.localPosition = new Vector3(-24f, floor, -20f);
		SpawnerZoneProp propSpawner = single.AddComponent<SpawnerZoneProp>();
		propSpawner.Jungle = propSpawner.Swamp = propSpawner.Desert = propSpawner.Snow = propSpawner.Atlantis = prop;

		GameObject multi = Child(room, "PropSpawnerMulti");
		multi.transform.localPosition = new Vector3(24f, floor, -20f);
		SpawnerZonePropMulti multiSpawner = multi.AddComponent<SpawnerZonePropMulti>();
		multiSpawner.Jungle = multiSpawner.Swamp = multiSpawner.Desert = multiSpawner.Snow = multiSpawner.Atlantis = new[] { prop };

		GameObject critters = Child(room, "CritterSpawnerFree");
		critters.transform.localPosition = new Vector3(15f, floor, -5f);
		critters.AddComponent<MeshRenderer>();
		SpawnerZoneCritter spawner = critters.AddComponent<SpawnerZoneCritter>();
		spawner.Trigger = Missing<SpawnTrigger>();
		spawner.NavNode = room.GetComponentInChildren<NavNode>(true);
		spawner.Jungle = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Swamp = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Desert = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Snow = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Atlantis = new SpawnListEntry { SpawnList = RoomCritters };
	}

	/// <summary>A healing tree: its reach (where the hero can shake it), the circle he stands on to shake it, and the part that sways.</summary>
	static void AddHealingTree(GameObject room, Vector3 at)
	{
		GameObject obj = Child(room, "HealingTree");
		obj.transform.localPosition = at;
		SphereCollider reach = obj.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 3f;
		obj.AddComponent<ApproachRadius>().Radius = 1.5f;
		HealingTree tree = obj.AddComponent<HealingTree>();
		tree.MeshData = Child(obj, "Mesh");
		tree.MeshData.AddComponent<MeshRenderer>().sharedMaterial = new Material();
	}

	/// <summary>A narrow ledge, its volume long along its forward, the way the balance state reads along it.</summary>
	static void AddBalance(GameObject room, Vector3 at)
	{
		GameObject obj = Child(room, "Balance");
		obj.transform.localPosition = at;
		BoxCollider ledge = obj.AddComponent<BoxCollider>();
		ledge.isTrigger = true;
		ledge.size = new Vector3(1f, 2f, 8f);
		ledge.center = new Vector3(0f, 1f, 0f);
		Child(obj, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = new Material();
		obj.AddComponent<TriggerBalance>();
	}

	/// <summary>A room's light for the night, dark by day (DayNightChanger finds every RoomLight once the island is made).</summary>
	static void AddRoomLight(GameObject room, Vector3 at)
	{
		GameObject obj = Child(room, "RoomLight");
		obj.transform.localPosition = at;
		obj.AddComponent<Light>().intensity = 0f;
		obj.AddComponent<RoomLight>();
	}

	/// <summary>
	/// The pool's bombs (the Bomb item, the egg a dodo lays), the blasts they set off, and the item
	/// lying on the island to be picked up (a mesh for each item type, shown for its type).
	/// </summary>
	static void AddPoolPrefabs(PoolScript pool)
	{
		GameObject item = Prefab("Item");
		System.Array types = System.Enum.GetValues(typeof(eItemType));
		MeshRenderer[] meshes = new MeshRenderer[types.Length];
		for (int i = 0; i < meshes.Length; i++)
		{
			meshes[i] = Child(item, "Mesh" + types.GetValue(i)).AddComponent<MeshRenderer>();
		}
		item.AddComponent<SecondaryItem>().MeshListDontChangeOrder = meshes;
		pool.PrefabItemMaster = item;
		pool.BombBuffer = new RingBuffer { Size = 4, Prefab = BombPrefab("Bomb") };
		pool.EggBuffer = new RingBuffer { Size = 4, Prefab = BombPrefab("Egg") };
		pool.ExplosionBuffer = new RingBuffer { Size = 8, Prefab = Prefab("Explosion", typeof(Explosion)) };
	}

	/// <summary>A bomb: its mesh (which shakes), the hit zone that sets it off, its fuse sound and its sparks.</summary>
	static GameObject BombPrefab(string name)
	{
		GameObject obj = Prefab(name);
		GameObject mesh = Child(obj, "Mesh");
		mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		GameObject hitMeta = Child(obj, "HitMeta");
		hitMeta.AddComponent<SphereCollider>();
		AddHitZone(hitMeta.AddComponent<HitMeta>(), 0.5f);
		Bomb bomb = obj.AddComponent<Bomb>();
		bomb.ThingToShake = mesh;
		bomb.Audio = obj.AddComponent<AudioSource>();
		bomb.Audio.playOnAwake = false;
		bomb.Audio.loop = true;
		bomb.Audio.clip = SilentClip(name.ToLowerInvariant() + "_fuse");
		bomb.ParticleSystem = Child(obj, "Sparks").AddComponent<ParticleSystem>();
		return obj;
	}

	/// <summary>The sphere that hits test against (HitMeta.HitZones: a charge's contact, a blast's reach), on the hit part itself.</summary>
	static void AddHitZone(HitMeta meta, float radius)
	{
		AddHitZone(meta).HitZones[0].Radius = radius;
	}

	/// <summary>
	/// The tutorial's key door (its key is the one the guide hands over): between the room where the
	/// hero wakes and the room by the dock, on the dock room's side.
	/// </summary>
	static void AddTutorialDoor(IslandDescription description)
	{
		description.SpawnDoor = true;
		description.RoomDoor1 = new Vector2(0, 1);
		description.RoomDoor2 = new Vector2(-1, 2);
	}

	/// <summary>
	/// The tutorial's tip volumes: on the way out of the room where the hero wakes, toward the dock
	/// room and its door, the bush tip (while he has no machete) and then the door tip (while the
	/// door is locked and he has no key); in the dock room, a talk box with a tip each time he comes in.
	/// </summary>
	static void AddTutorialTips(MapGenerator generator, GameObject wakeRoom, GameObject dockRoom)
	{
		Vector3 toDock = HexDirection(4);
		Vector3 floor = Vector3.up * generator.ActualHexThickness;
		TipVolume(wakeRoom, "BushTip", toDock * (generator.HexRadius - 14f) + floor).AddComponent<TriggerMessageBox>().Condition = TriggerMessageBox.eCondition.NoMachete;
		TipVolume(wakeRoom, "DoorTip", toDock * (generator.HexRadius - 8f) + floor).AddComponent<TriggerMessageBox>().Condition = TriggerMessageBox.eCondition.NoKeyDoorLocked;
		TipVolume(dockRoom, "TalkTip", toDock * (generator.HexRadius * 0.5f) + floor).AddComponent<TriggerTalkBox>().Content = new[] { "TUTORIAL_TIP_1" };
	}

	static GameObject TipVolume(GameObject room, string name, Vector3 at)
	{
		GameObject obj = Child(room, name);
		obj.transform.localPosition = at;
		BoxCollider volume = obj.AddComponent<BoxCollider>();
		volume.isTrigger = true;
		volume.size = new Vector3(6f, 4f, 6f);
		volume.center = new Vector3(0f, 2f, 0f);
		return obj;
	}
}
