using UnityEngine;

/// <summary>
/// The physics' part of the scene: the layers the room floors and the hit zones sit on, the masks
/// of MainScript and the swipes that the game's casts and overlaps read, the hit zones
/// (HitSphere) that the slashes test, and the colliders by which the code finds a door or a
/// treasure the hero walks into.
/// </summary>
public static partial class GameScene
{
	/// <summary>The layer of the room floors, that the ground ray under the hero finds.</summary>
	static int FloorLayer { get { return LayerMask.NameToLayer("Terrain"); } }

	static int Bit(string layer)
	{
		return 1 << LayerMask.NameToLayer(layer);
	}

	/// <summary>
	/// The masks the casts read: hits (the hero's slash, the critters' slams and slashes) reach
	/// the hit zones, which HitMeta puts on the Slashable layer; the ground is the floors' layer;
	/// the critters' sight looks for the hero; the crew's traits and items, and the extra life a
	/// crew member gives, count the crew near him. The critters' and crew's steering looks for the
	/// walls (Default). The bullets (and the charges and the spin that read their mask) stop at the
	/// walls and hit the hit zones, which the bullets' overlap finds too; not the floors (Terrain),
	/// flush with every foot, which the probes reaching below a body's middle would take for walls.
	/// The hero's hit zone is his HitMeta's. His body, the controller (an upright capsule to the stand-in),
	/// is centred on his middle, where the critters' sight aims, and reaches from his foot to his head.
	/// </summary>
	static void SetPhysicsMasks(MainScript main, GameObject player, BulletManager bullets)
	{
		main.PlayerLocationMask = 1 << FloorLayer;
		main.JumpHitMask = 1 << FloorLayer;
		main.SightMask = Bit("Player");
		main.SlamMask = Bit("Slashable");
		main.CrewMask = Bit("Crew");
		main.SteerMask = Bit("Default");
		bullets.HitMask = Bit("Default") | Bit("Slashable");
		bullets.HitMetaMask = Bit("Slashable");
		player.GetComponent<PlayerScript>().ExtraLife.CrewMask = main.CrewMask;
		player.GetComponentInChildren<Swipe>(true).Targets = Bit("Slashable");
		CharacterController body = player.GetComponent<CharacterController>();
		body.center = new Vector3(0f, 1f, 0f);
		body.radius = 1f;
		AddHitZone(player.transform.Find("HitMeta").GetComponent<HitMeta>());
	}

	/// <summary>A hit zone on a HitMeta's object, and the collider the overlaps find it by.</summary>
	static HitMeta AddHitZone(HitMeta meta)
	{
		if (meta.GetComponent<SphereCollider>() == null)
		{
			meta.gameObject.AddComponent<SphereCollider>();
		}
		meta.HitZones = new[] { meta.gameObject.AddComponent<HitSphere>() };
		return meta;
	}

	/// <summary>The reach of a stone door and of a treasure pickup: triggers the hero walks into.</summary>
	static void AddWalkIntoTriggers(MapGenerator generator)
	{
		BoxCollider door = generator.PrefabStoneDoor.gameObject.AddComponent<BoxCollider>();
		door.isTrigger = true;
		door.size = new Vector3(6f, 4f, 4f);
		door.center = new Vector3(0f, 2f, 0f);
		SphereCollider treasure = generator.PrefabTreasure.AddComponent<SphereCollider>();
		treasure.isTrigger = true;
		treasure.center = new Vector3(0f, 1f, 0f);
	}
}
