/*
 * Hands out critters by type from one GameObjectPool per type, each built the first time that type
 * is asked for, using the prefab that PrefabFor picks. Each new pool starts with one spare under
 * this object and grows when it runs dry. Clear destroys every pooled critter and empties the pool
 * table, so the next Get for any type builds a fresh pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one GameObjectPool per critter type, each built from that type's prefab.
/// </summary>
public class CritterPoolScript : MonoBehaviour
{
	public GameObject PrefabCaveman;
	public GameObject PrefabCavemanSlash;
	public GameObject PrefabCavemanThrow;
	public GameObject PrefabCavemanThrowBrown;
	public GameObject PrefabDodo;
	public GameObject PrefabDodoCall;
	public GameObject PrefabDodoEgg;
	public GameObject PrefabFrog;
	public GameObject PrefabFrogAcid;
	public GameObject PrefabFrogBomb;
	public GameObject PrefabGillman;
	public GameObject PrefabGillmanMimic;
	public GameObject PrefabGillmanSteal;
	public GameObject PrefabMini;
	public GameObject PrefabMiniCloak;
	public GameObject PrefabMiniTail;
	public GameObject PrefabPigman;
	public GameObject PrefabPigmanAngry;
	public GameObject PrefabPigmanRetreat;
	public GameObject PrefabRatmanDodge;
	public GameObject PrefabRatmanThief;
	public GameObject PrefabRatmanTunnel;

	/// <summary>
	/// A type is added only once its prefab is found, so a type with no prefab is looked up and
	/// logged again on every request.
	/// </summary>
	private Dictionary<eCritterType, GameObjectPool> _pools = new Dictionary<eCritterType, GameObjectPool>();

	/// <summary>
	/// Null for a type with no prefab (plants and shooters are placed in rooms, not pooled).
	/// </summary>
	private GameObject PrefabFor(eCritterType type)
	{
		// Some types use differently named fields: CavemanPirate takes PrefabCavemanThrowBrown,
		// GillmanKidnap PrefabGillmanSteal, Ratman PrefabRatmanDodge and RatmanBurrow
		// PrefabRatmanTunnel.
		switch (type)
		{
			case eCritterType.Caveman: return PrefabCaveman;
			case eCritterType.CavemanSlash: return PrefabCavemanSlash;
			case eCritterType.CavemanThrow: return PrefabCavemanThrow;
			case eCritterType.CavemanPirate: return PrefabCavemanThrowBrown;
			case eCritterType.Dodo: return PrefabDodo;
			case eCritterType.DodoCall: return PrefabDodoCall;
			case eCritterType.DodoEgg: return PrefabDodoEgg;
			case eCritterType.Frog: return PrefabFrog;
			case eCritterType.FrogAcid: return PrefabFrogAcid;
			case eCritterType.FrogBomb: return PrefabFrogBomb;
			case eCritterType.Gillman: return PrefabGillman;
			case eCritterType.GillmanMimic: return PrefabGillmanMimic;
			case eCritterType.GillmanKidnap: return PrefabGillmanSteal;
			case eCritterType.Mini: return PrefabMini;
			case eCritterType.MiniCloak: return PrefabMiniCloak;
			case eCritterType.MiniTail: return PrefabMiniTail;
			case eCritterType.Pigman: return PrefabPigman;
			case eCritterType.PigmanAngry: return PrefabPigmanAngry;
			case eCritterType.PigmanRetreat: return PrefabPigmanRetreat;
			case eCritterType.Ratman: return PrefabRatmanDodge;
			case eCritterType.RatmanThief: return PrefabRatmanThief;
			case eCritterType.RatmanBurrow: return PrefabRatmanTunnel;
		}
		return null;
	}

	/// <summary>
	/// A switched-on critter of the given type; its pool is made on first request.
	/// </summary>
	public GameObject Get(eCritterType type)
	{
		GameObjectPool pool;
		if (!_pools.TryGetValue(type, out pool))
		{
			GameObject prefab = PrefabFor(type);
			// An unassigned prefab field also counts as null here.
			if (prefab == null)
			{
				Debug.LogError("No critter prefab for " + type);
				// The caller gets null and must check for it.
				return null;
			}
			pool = new GameObjectPool();
			// One spare is made at once, parented under this object; later ones are created by
			// pool.Get when none is free.
			pool.Init(prefab, 1, gameObject);
			_pools.Add(type, pool);
		}
		return pool.Get();
	}

	/// <summary>
	/// Destroys every pooled critter and forgets the pools.
	/// </summary>
	public void Clear()
	{
		foreach (var pair in _pools)
		{
			// Destroys both live and spare instances of that type.
			pair.Value.Clear();
		}
		_pools.Clear();
	}
}
