using System;
using UnityEngine;

/// <summary>
/// The creatures' part of the scene: the critter prefabs the critter pool hands out and the
/// spawners the room pieces carry.
/// </summary>
public static partial class GameScene
{
	/// <summary>
	/// What the rooms' spawners pick from in every zone: the plain member of each kind, and the
	/// caveman that slashes (the one critter whose attack is a swipe).
	/// </summary>
	static readonly eCritterType[] RoomCritters =
	{
		eCritterType.Caveman, eCritterType.Dodo, eCritterType.Frog, eCritterType.Gillman,
		eCritterType.Mini, eCritterType.Pigman, eCritterType.Ratman, eCritterType.CavemanSlash,
	};

	/// <summary>
	/// One prefab per pooled critter: the parts Brain looks up (stats of its kind, tracker, actor
	/// controller, body, mesh and animator, hit and sight children) and the settings component the
	/// kind's or variant's states read.
	/// </summary>
	static void BuildCritterPrefabs(CritterPoolScript pool)
	{
		pool.PrefabCaveman = Critter(eCritterType.Caveman, eCritterType.Caveman);
		pool.PrefabCavemanSlash = Critter(eCritterType.Caveman, eCritterType.CavemanSlash, typeof(SlashSettings));
		Child(pool.PrefabCavemanSlash, "Swipe").AddComponent<Swipe>().Targets = Bit("Slashable");
		pool.PrefabCavemanThrow = Critter(eCritterType.Caveman, eCritterType.CavemanThrow, typeof(ThrowSettings));
		pool.PrefabCavemanThrowBrown = Critter(eCritterType.Caveman, eCritterType.CavemanPirate, typeof(ThrowSettings));
		pool.PrefabDodo = Critter(eCritterType.Dodo, eCritterType.Dodo);
		pool.PrefabDodoCall = Critter(eCritterType.Dodo, eCritterType.DodoCall, typeof(BirdCallSettings));
		pool.PrefabDodoEgg = Critter(eCritterType.Dodo, eCritterType.DodoEgg, typeof(EggLaySettings));
		pool.PrefabFrog = Critter(eCritterType.Frog, eCritterType.Frog);
		pool.PrefabFrogAcid = Critter(eCritterType.Frog, eCritterType.FrogAcid);
		pool.PrefabFrogBomb = Critter(eCritterType.Frog, eCritterType.FrogBomb);
		pool.PrefabFrogBomb.GetComponent<Brain>().FrogExplodeOnDie = true;
		pool.PrefabGillman = Critter(eCritterType.Gillman, eCritterType.Gillman);
		pool.PrefabGillmanMimic = Critter(eCritterType.Gillman, eCritterType.GillmanMimic, typeof(MimicSettings));
		pool.PrefabGillmanSteal = Critter(eCritterType.Gillman, eCritterType.GillmanKidnap);
		pool.PrefabMini = Critter(eCritterType.Mini, eCritterType.Mini);
		pool.PrefabMiniCloak = Critter(eCritterType.Mini, eCritterType.MiniCloak, typeof(LurkSettings));
		pool.PrefabMiniTail = Critter(eCritterType.Mini, eCritterType.MiniTail);
		pool.PrefabPigman = Critter(eCritterType.Pigman, eCritterType.Pigman);
		pool.PrefabPigmanAngry = Critter(eCritterType.Pigman, eCritterType.PigmanAngry);
		pool.PrefabPigmanRetreat = Critter(eCritterType.Pigman, eCritterType.PigmanRetreat, typeof(AvoidSettings));
		pool.PrefabRatmanDodge = Critter(eCritterType.Ratman, eCritterType.Ratman, typeof(DodgeSettings), typeof(DodgeEffect));
		pool.PrefabRatmanThief = Critter(eCritterType.Ratman, eCritterType.RatmanThief);
		pool.PrefabRatmanTunnel = Critter(eCritterType.Ratman, eCritterType.RatmanBurrow);
	}

	/// <summary>The settings each member of a kind reads (the frog's jump, the mini's charge, ...).</summary>
	static Type[] KindSettings(eCritterType kind)
	{
		switch (kind)
		{
			case eCritterType.Caveman: return new[] { typeof(SlamSettings) };
			case eCritterType.Frog: return new[] { typeof(JumpAttack) };
			case eCritterType.Mini: return new[] { typeof(ChargeSettings) };
			case eCritterType.Ratman: return new[] { typeof(TunnelSettings) };
		}
		return new Type[0];
	}

	static GameObject Critter(eCritterType kind, eCritterType variant, params Type[] settings)
	{
		GameObject critter = Prefab("Critter" + variant);
		critter.layer = LayerMask.NameToLayer("Critter");
		critter.AddComponent<CharacterController>();
		CritterStats stats = critter.AddComponent<CritterStats>();
		stats.CritterType = kind;
		stats.CritterVariantType = variant;
		critter.AddComponent<AITracker>();
		critter.AddComponent<ActorController>();
		critter.AddComponent<ApproachRadius>();
		GameObject mesh = Child(critter, "Mesh");
		// The animator is on the critter, so its clips' events reach the Brain.
		Animator animator = critter.AddComponent<Animator>();
		AddCritterAnimations(animator);
		SkinnedMeshRenderer skin = mesh.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMaterial = new Material();
		AddHitZone(Child(critter, "HitMeta").AddComponent<HitMeta>());
		SightBehaviour sight = Child(critter, "Sight").AddComponent<SightBehaviour>();
		foreach (Type t in KindSettings(kind))
		{
			critter.AddComponent(t);
		}
		foreach (Type t in settings)
		{
			critter.AddComponent(t);
		}
		Brain brain = critter.AddComponent<Brain>();
		brain.PrimaryMesh = skin;
		brain.Animator = animator;
		sight.Brain = brain;
		GiveMeshes(critter);
		return critter;
	}

	/// <summary>
	/// The art of a prefab: each mesh its components name (a renderer field left empty) is a blank
	/// child renderer with a material of its own, as the prefab's meshes have.
	/// </summary>
	static void GiveMeshes(GameObject prefab)
	{
		foreach (MonoBehaviour c in prefab.GetComponentsInChildren<MonoBehaviour>(true))
		{
			foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
			{
				if (!typeof(Renderer).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null)
				{
					continue;
				}
				Renderer r = (Renderer)Child(c.gameObject, f.Name).AddComponent(f.FieldType);
				r.sharedMaterial = new Material();
				f.SetValue(c, r);
			}
		}
	}

	/// <summary>
	/// A room's critter spawner at its centre, woken by the room's spawn trigger (a volume over the
	/// room that fires when the hero walks in), picking the plain member of a kind.
	/// </summary>
	static void AddRoomSpawners(GameObject room, NavNode navNode, float floorHeight)
	{
		GameObject triggerObj = Child(room, "SpawnTrigger");
		BoxCollider volume = triggerObj.AddComponent<BoxCollider>();
		volume.size = new Vector3(60f, 6f, 60f);
		volume.isTrigger = true;
		SpawnTrigger trigger = triggerObj.AddComponent<SpawnTrigger>();
		trigger.TriggerWhen = SpawnTrigger.eTriggerOn.OnEnter;

		GameObject spawnerObj = Child(room, "CritterSpawner");
		spawnerObj.transform.localPosition = new Vector3(0f, floorHeight, 0f);
		spawnerObj.AddComponent<MeshRenderer>();
		SpawnerZoneCritter spawner = spawnerObj.AddComponent<SpawnerZoneCritter>();
		spawner.Trigger = trigger;
		spawner.NavNode = navNode;
		spawner.Jungle = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Swamp = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Desert = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Snow = new SpawnListEntry { SpawnList = RoomCritters };
		spawner.Atlantis = new SpawnListEntry { SpawnList = RoomCritters };
		AddRoomCrewSpawner(room, floorHeight);
	}

	/// <summary>
	/// The crew member the actor pool copies for every crew type: the parts Brain looks up, the
	/// interaction child the hero walks up to, four trait slots and a look for each crew type (a mesh
	/// with a material, which CrewStats.RefreshAvatar puts on the crew member's own mesh).
	/// </summary>
	static GameObject BuildCrewPrefab()
	{
		GameObject crew = Prefab("Crew");
		crew.layer = LayerMask.NameToLayer("Crew");
		crew.AddComponent<CharacterController>();
		CrewStats stats = crew.AddComponent<CrewStats>();
		stats.Traits = new eCrewTrait[CrewTraitSettings.MaxTraits];
		stats.Avatars = new AvatarData[(int)eCrewType.LENGTH];
		for (int i = 0; i < stats.Avatars.Length; i++)
		{
			stats.Avatars[i] = new AvatarData { AvatarObj = Prefab("CrewAvatar" + (eCrewType)i, typeof(SkinnedMeshRenderer)) };
			stats.Avatars[i].AvatarObj.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
		}
		crew.AddComponent<AITracker>();
		crew.AddComponent<ActorController>();
		crew.AddComponent<ApproachRadius>();
		crew.AddComponent<TouchBendingPlayerListener>();
		GameObject mesh = Child(crew, "Mesh");
		Animator animator = mesh.AddComponent<Animator>();
		mesh.AddComponent<CrewAnimEvents>().ParentStats = stats;
		AddCrewAnimations(animator);
		SkinnedMeshRenderer skin = mesh.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMaterial = new Material();
		AddHitZone(Child(crew, "HitMeta").AddComponent<HitMeta>());
		SightBehaviour sight = Child(crew, "Sight").AddComponent<SightBehaviour>();
		CrewInteractScript interact = Child(crew, "Interact").AddComponent<CrewInteractScript>();
		interact.CrewReference = crew;
		stats.InteractScript = interact;
		Brain brain = crew.AddComponent<Brain>();
		brain.PrimaryMesh = skin;
		brain.Animator = animator;
		sight.Brain = brain;
		// Crew have no angry chase effect (it is read from critter stats).
		brain.AngryChaseParticleEffect = Missing<ParticleSystem>();
		GiveMeshes(crew);
		return crew;
	}

	/// <summary>The health floater shown over a crew member.</summary>
	static GameObject BuildFloaterPrefab()
	{
		GameObject floater = Prefab("Floater");
		floater.AddComponent<dfControl>();
		dfFollowObject follow = floater.AddComponent<dfFollowObject>();
		CrewStatusUI status = floater.AddComponent<CrewStatusUI>();
		status.Follower = follow;
		status.HealthForeground = Child(floater, "HealthForeground").AddComponent<dfSprite>();
		return floater;
	}

	/// <summary>A room's crew spawner, at the side of its centre.</summary>
	static void AddRoomCrewSpawner(GameObject room, float floorHeight)
	{
		GameObject obj = Child(room, "CrewSpawner");
		obj.transform.localPosition = new Vector3(0f, floorHeight, 10f);
		obj.AddComponent<SpawnerCrew>();
	}

	/// <summary>
	/// A part a prefab does not have: a reference to a removed object, which reads as null, as a
	/// missing reference does, and which the engine does not fill in.
	/// </summary>
	static T Missing<T>() where T : Component
	{
		GameObject go = Prefab("Missing" + typeof(T).Name, typeof(T));
		T part = go.GetComponent<T>();
		UnityEngine.Object.DestroyImmediate(go);
		return part;
	}

	/// <summary>The hire screen: its navbar, the crew member's card and a name and description row per trait slot.</summary>
	static ScreenCrewHire BuildCrewHireScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "CrewHire");
		ScreenCrewHire screen = obj.AddComponent<ScreenCrewHire>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.BackingPanel = Child(obj, "BackingPanel").AddComponent<dfPanel>();
		screen.Navbar = BuildNavbar(obj);
		screen.Title = Child(obj, "Title").AddComponent<dfLabel>();
		screen.CrewDetails = Child(obj, "CrewDetails").AddComponent<dfControl>();
		screen.TraitNames = Labels(obj, "TraitName", CrewTraitSettings.MaxTraits);
		screen.TraitDescriptions = Labels(obj, "TraitDescription", CrewTraitSettings.MaxTraits);
		screen.Card = CrewCard(obj, "Card");
		return screen;
	}
}
