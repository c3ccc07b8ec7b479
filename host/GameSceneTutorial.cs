using UnityEngine;

/// <summary>
/// The tutorial's part of the scene: the fixed island the generator copies for the tutorial zone
/// (ZoneData.HexPrefabBoss), carrying the tags and triggers the tutorial looks up.
/// </summary>
public static partial class GameScene
{
	/// <summary>
	/// The room at the axial the tutorial embarks at, with its embark cap, and a room beside it holding
	/// where the player wakes, the tablet, the key, the machete and the assistant, and the guide with
	/// its critter, the trigger that wakes the critters and its path to the dock.
	/// </summary>
	static void BuildTutorialIsland(MapGenerator generator)
	{
		GameObject island = Prefab("TutorialIsland");

		// The island keeps the room nearest the ship free of items, so the tutorial's things are in
		// the room beside it. Rooms sit where their axials put them (the neighbour at
		// MapGenerator.NeighourOffsets[n] lies in world direction 60 * (n + 3) degrees).
		GameObject dockRoom = TutorialRoom(generator, island, new Vector2(-1, 2), Vector3.zero);
		GameObject room = TutorialRoom(generator, island, new Vector2(0, 1), HexDirection(1) * 2f * generator.HexRadius);
		NavNode roomNode = room.GetComponentInChildren<NavNode>(true);
		// The map draws out from the room at axial (0, 0), beyond the room where the hero wakes.
		TutorialRoom(generator, island, new Vector2(0, 0), room.transform.position + HexDirection(2) * 2f * generator.HexRadius);

		GameObject cap = Child(island, "EmbarkCap");
		cap.transform.position = HexDirection(4) * 1.5f * generator.HexRadius;
		Child(cap, "NavNode").AddComponent<NavNode>();
		cap.AddComponent<CapMetadata>().IsEmbarkPoint = true;

		Child(room, "PlayerSpawn").AddComponent<PlayerSpawnTag>().transform.localPosition = new Vector3(0f, generator.ActualHexThickness, 0f);
		// The tablet and the key lie away from where the guide ends up.
		Child(room, "TabletTag").AddComponent<TutorialTabletSpawnTag>().transform.localPosition = new Vector3(8f, generator.ActualHexThickness, -8f);
		Child(room, "KeySpawn").AddComponent<KeySpawnTag>().transform.localPosition = new Vector3(-8f, generator.ActualHexThickness, -8f);
		GameObject machete = Child(room, "Machete");
		machete.transform.localPosition = new Vector3(4f, generator.ActualHexThickness, 0f);
		machete.AddComponent<BoxCollider>().isTrigger = true;
		machete.AddComponent<TriggerMachetePickUp>();
		// The assistant the guide brings out at the dock.
		GameObject assistant = Child(room, "Assistant");
		assistant.transform.localPosition = new Vector3(-4f, generator.ActualHexThickness, -1f);
		assistant.AddComponent<SpawnerCrew>().ForTutorial = true;

		// Critters sleep until the hero heads out toward the guide.
		GameObject wake = Child(room, "CreatureSpawnTrigger");
		wake.transform.localPosition = new Vector3(-2f, generator.ActualHexThickness, 2f);
		BoxCollider wakeVolume = wake.AddComponent<BoxCollider>();
		wakeVolume.isTrigger = true;
		wakeVolume.size = new Vector3(2f, 2f, 2f);
		wake.AddComponent<TriggerTutorialCreatureSpawn>();

		// The guide walks as a whole (its animator's object); its trigger and hit parts ride on it.
		GameObject fool = Child(room, "Fool");
		fool.transform.localPosition = new Vector3(-4f, generator.ActualHexThickness, 4f);
		Animator foolAnimator = fool.AddComponent<Animator>();
		GameObject foolTrigger = Child(fool, "Trigger");
		foolTrigger.AddComponent<SphereCollider>().isTrigger = true;
		Child(foolTrigger, "HitMeta").AddComponent<HitMeta>();
		foolTrigger.AddComponent<TriggerFool>().Animator = foolAnimator;

		GameObject critterSpot = Child(roomNode.transform.parent.gameObject, "CritterNearFool");
		critterSpot.transform.localPosition = new Vector3(-6f, generator.ActualHexThickness, 6f);
		critterSpot.AddComponent<NavNode>();
		critterSpot.AddComponent<TutorialCritterNearFoolSpawner>();

		// From beside the guide toward the dock; the last node faces the way the guide stands there.
		TutorialFoolPath path = Child(room, "FoolPath").AddComponent<TutorialFoolPath>();
		path.Nodes = new GameObject[2];
		for (int i = 0; i < path.Nodes.Length; i++)
		{
			path.Nodes[i] = Child(path.gameObject, "Node" + i);
			path.Nodes[i].transform.localPosition = new Vector3(-2f, generator.ActualHexThickness, 2f - 3f * i);
		}

		AddTutorialTips(generator, room, dockRoom);
		generator.Zones[(int)eZone.Tutorial].HexPrefabBoss = island;
	}

	/// <summary>
	/// The tutorial's settings. Its messages are scene data that is not here: each shows the one
	/// tutorial tip the localisation file holds.
	/// </summary>
	static IslandDescription BuildTutorialDescription()
	{
		IslandDescription description = new IslandDescription();
		foreach (System.Reflection.FieldInfo f in typeof(IslandDescription).GetFields())
		{
			if (f.FieldType == typeof(string[]))
			{
				f.SetValue(description, new[] { "TUTORIAL_TIP_1" });
			}
		}
		AddTutorialDoor(description);
		return description;
	}

	/// <summary>The hero's one-off tutorial clips that cutscenes wait out: each returns to the idle.</summary>
	static void AddTutorialExits(Animator hero)
	{
		int idle = AnimatorStateIds.StandIdle[0];
		hero.ExitsTo[AnimatorCritterStateIds.TutWakeUpId] = idle;
		hero.ExitsTo[AnimatorCritterStateIds.FindMacheteId] = idle;
		hero.ExitsTo[AnimatorCritterStateIds.FindLanternId] = idle;
	}

	/// <summary>
	/// A land room at the given axial and place, as the generator's room pieces are: its nav node two
	/// levels down covering it, its floor, and one spot each for tablets and treasure.
	/// </summary>
	static GameObject TutorialRoom(MapGenerator generator, GameObject island, Vector2 axial, Vector3 position)
	{
		GameObject room = Child(island, "room_tutorial_" + axial.x + "_" + axial.y);
		room.transform.position = position;
		Child(Child(room, "Nav"), "NavNode").AddComponent<NavNode>().Radius = 40f;
		room.AddComponent<MeshRenderer>();
		room.layer = FloorLayer;
		AddHexFloor(room, generator);
		HexMetadata md = room.AddComponent<HexMetadata>();
		md.Axial = axial;
		md.Terrain = eTerrain.Land;
		md.HexSize = 2f * generator.HexRadius;
		md.TabletAndKeySpawnLocators = new[] { Child(room, "TabletSpawn") };
		md.TreasureSpawnLocators = new[] { Child(room, "TreasureSpawn") };
		return room;
	}

	static Vector3 HexDirection(int n)
	{
		return Quaternion.AngleAxis(60 * (n + 3), Vector3.up) * Vector3.right;
	}
}
