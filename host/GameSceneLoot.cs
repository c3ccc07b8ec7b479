using UnityEngine;

/// <summary>
/// The loot's part of the scene: the pickups the pool hands out, the crates in the rooms, the map
/// table on the workbench and the hero's animation events that carry a tablet.
/// </summary>
public static partial class GameScene
{
	/// <summary>The pool's pickups (coins, XP, fruit) and the HUD icons that fly to the counters.</summary>
	static void BuildPool(PoolScript pool)
	{
		pool.CoinResource = new RingBuffer { Size = 30, Prefab = ResourcePrefab(eResource.Coin) };
		pool.XPResource = new RingBuffer { Size = 30, Prefab = ResourcePrefab(eResource.XP) };
		pool.HPResource = new RingBuffer { Size = 10, Prefab = ResourcePrefab(eResource.HP) };
		pool.CoinScreen = new RingBuffer { Size = 10, Prefab = ScreenResourcePrefab(ScreenResourceScript.eEffecType.Coin) };
		pool.XPScreen = new RingBuffer { Size = 10, Prefab = ScreenResourcePrefab(ScreenResourceScript.eEffecType.XP) };
		pool.KeyScreen = new RingBuffer { Size = 4, Prefab = ScreenResourcePrefab(ScreenResourceScript.eEffecType.Key) };
		pool.HPScreen = new RingBuffer { Size = 10, Prefab = ScreenResourcePrefab(ScreenResourceScript.eEffecType.HP) };
	}

	/// <summary>A pickup: its body, its mesh and its sparkle.</summary>
	static GameObject ResourcePrefab(eResource type)
	{
		GameObject obj = Prefab("Resource" + type, typeof(Rigidbody), typeof(ParticleSystem));
		SimpleResource resource = obj.AddComponent<SimpleResource>();
		resource.ResourceType = type;
		resource.Mesh = Child(obj, "Mesh").AddComponent<MeshRenderer>();
		resource.Mesh.sharedMaterial = new Material();
		resource.Particles = new[] { Child(obj, "Particles").AddComponent<ParticleSystem>() };
		return obj;
	}

	static GameObject ScreenResourcePrefab(ScreenResourceScript.eEffecType type)
	{
		GameObject obj = Prefab("Screen" + type);
		ScreenResourceScript icon = obj.AddComponent<ScreenResourceScript>();
		icon.EffectType = type;
		icon.Mesh = Child(obj, "Mesh").AddComponent<MeshRenderer>();
		icon.Mesh.sharedMaterial = new Material();
		icon.ParticleSystems = new[] { Child(obj, "Particles").AddComponent<ParticleSystem>() };
		return obj;
	}

	/// <summary>A wooden crate standing on a room's floor, to the side of its centre.</summary>
	static void AddRoomCrate(GameObject room, float floorHeight)
	{
		GameObject crate = Child(room, "Crate");
		crate.transform.localPosition = new Vector3(0f, floorHeight, -10f);
		crate.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		GameObject hitMeta = Child(crate, "HitMeta");
		hitMeta.AddComponent<SphereCollider>();
		AddHitZone(hitMeta.AddComponent<HitMeta>());
		ContainerScript container = crate.AddComponent<ContainerScript>();
		container.OnExplodeEffect = eParticleEffect.DestroyWoodCrate;
	}

	/// <summary>
	/// The map table beside the workbench: where a carried tablet is shown and set in, and the
	/// three crosses a tablet reveals.
	/// </summary>
	static void AddMapTable(GameObject workbench)
	{
		GameObject obj = Child(workbench, "MapTable");
		MapTableScript table = obj.AddComponent<MapTableScript>();
		table.TabletShowLocator = Child(obj, "TabletShowLocator");
		table.TabletShowLocator.transform.localPosition = new Vector3(0f, 2f, 0f);
		table.TabletLocator = Child(obj, "TabletLocator");
		table.TabletLocator.transform.localPosition = new Vector3(0f, 1f, 0f);
		table.PrefabCrossParticle = Prefab("CrossParticle", typeof(ParticleSystem));
		table.CrossList = new GameObject[3];
		for (int i = 0; i < table.CrossList.Length; i++)
		{
			table.CrossList[i] = Child(obj, "Cross" + i);
			table.CrossList[i].AddComponent<MeshRenderer>();
			table.CrossList[i].SetActive(false);
		}
		workbench.GetComponent<WorkbenchScript>().MapTable = table;
	}

	/// <summary>The animation events of the hero's clips reach the components on its animator's object.</summary>
	static void AddPlayerAnimEvents(GameObject player)
	{
		player.transform.Find("Mesh").gameObject.AddComponent<PlayerAnimEvents>();
	}

	/// <summary>The HUD's counter icons, which bounce when a pickup's icon reaches them.</summary>
	static void AddResourceIcons(UIHUD hud)
	{
		hud.XPIcon = Child(hud.gameObject, "XPIcon");
		hud.CoinIcon = Child(hud.gameObject, "CoinIcon");
		hud.HPIcon = Child(hud.gameObject, "HPIcon");
		hud.KeyItem = Child(hud.gameObject, "KeyItem");
		foreach (GameObject icon in new[] { hud.XPIcon, hud.CoinIcon, hud.HPIcon, hud.KeyItem })
		{
			icon.AddComponent<SpriteBounce>();
		}
	}

	/// <summary>A tablet's reach, which the hero walks into to pick it up, and its animated mesh.</summary>
	static void AddTabletParts(GameObject tablet)
	{
		SphereCollider reach = tablet.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 2f;
		Child(tablet, "Mesh").AddComponent<Animator>();
	}
}
