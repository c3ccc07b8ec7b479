using UnityEngine;

/// <summary>
/// The sea where the next island is chosen: the settings StateChooseIsland reads (its cursor,
/// cameras, ship, tablets and the mini island prefabs it lays out in a row).
/// </summary>
public static partial class GameScene
{
	static IslandChooseSettings BuildChooseIslandSettings(GameObject root)
	{
		GameObject obj = Child(root, "ChooseIsland");
		IslandChooseSettings settings = obj.AddComponent<IslandChooseSettings>();
		// The cursor's colour is read from its mesh's material.
		settings.Cursor = Child(obj, "Cursor");
		Child(settings.Cursor, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = new Material();
		settings.ChooseCamera = Child(obj, "ChooseCamera");
		settings.ChooseCamera.AddComponent<Camera>();
		// The three tablets rolled for the crossing, each showing its number.
		settings.TabletList = new GameObject[3];
		for (int i = 0; i < settings.TabletList.Length; i++)
		{
			GameObject tablet = Child(obj, "Tablet" + i);
			tablet.AddComponent<UIChooseIslandTablet>().TabletNumber = Child(tablet, "Number").AddComponent<dfLabel>();
			settings.TabletList[i] = tablet;
		}
		GameObject island = MiniIslandPrefab("MiniIsland");
		GameObject boss = MiniIslandPrefab("MiniIslandBoss");
		settings.PrefabIslandJungle = island;
		settings.PrefabIslandSnow = island;
		settings.PrefabIslandSwamp = island;
		settings.PrefabIslandDesert = island;
		settings.PrefabIslandAtlantis = island;
		settings.PrefabIslandBossJungle = boss;
		settings.PrefabIslandBossSnow = boss;
		settings.PrefabIslandBossSwamp = boss;
		settings.PrefabIslandBossDesert = boss;
		settings.PrefabIslandBossAtlantis = boss;
		// The sea lane drawn between neighbouring islands.
		GameObject connector = Prefab("IslandConnector");
		connector.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		settings.PrefabIslandConnector = connector;
		// The sea lane the ship follows: a line along the row of islands (laid out along x).
		settings.PathStart = Child(obj, "PathStart");
		settings.PathEnd = Child(obj, "PathEnd");
		settings.PathEnd.transform.localPosition = new Vector3(100f, 0f, 0f);
		return settings;
	}

	/// <summary>The workbench on the dock: the hero within reach of its trigger can use it (and set sail from it).</summary>
	static GameObject BuildWorkbenchPrefab()
	{
		GameObject workbench = Prefab("Workbench");
		SphereCollider reach = workbench.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 3f;
		workbench.AddComponent<WorkbenchScript>();
		return workbench;
	}

	/// <summary>An island on the sea map, with its highlight and the particle shown when it can be reached.</summary>
	static GameObject MiniIslandPrefab(string name)
	{
		GameObject obj = Prefab(name);
		MiniIsland mini = obj.AddComponent<MiniIsland>();
		mini.Highlight = Child(obj, "Highlight");
		mini.Positioner = Child(obj, "Positioner");
		mini.RadiusIndicator = Child(obj, "RadiusIndicator");
		mini.ParticleLocator = Child(obj, "ParticleLocator");
		mini.PrefabCanTravelParticle = Prefab("CanTravelParticle", typeof(ParticleSystem));
		return obj;
	}
}
