using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the island for StateGenerate. A generated island grows a land mass (GeneratorEngine),
/// splits it into regions (BasicRegion) whose walks become the room links, then swaps every land
/// tile for a room piece from the zone's hex pool whose walls leave exactly the linked sides (and
/// the dock side) open. Boss and tutorial islands are fixed prefabs (ZoneData.HexPrefabBoss).
/// Hex sides follow NeighourOffsets: side s of an unturned piece faces the neighbour at
/// NeighourOffsets[(s + 3) % 6].
/// </summary>
public class MapGenerator : MonoBehaviour
{
	/// <summary>
	/// Axial steps to the six neighbours, in turning order, so index i + 3 is the opposite step.
	/// </summary>
	public static readonly Vector2[] NeighourOffsets = {
		new Vector2(1, 0),
		new Vector2(1, -1),
		new Vector2(0, -1),
		new Vector2(-1, 0),
		new Vector2(-1, 1),
		new Vector2(0, 1),
	};

	public GenerationSettings GenerationSettings = new GenerationSettings();

	/// <summary>
	/// Zone data indexed by eZone.
	/// </summary>
	public ZoneData[] Zones;

	public DifficultyModifier EasyIslandSettings = new DifficultyModifier();
	public DifficultyModifier MediumIslandSettings = new DifficultyModifier();
	public DifficultyModifier HardIslandSettings = new DifficultyModifier();

	public Island IslandObject;
	public NavManager NavManager;

	/// <summary>
	/// Hole tile scattered among the land.
	/// </summary>
	public HexMetadata NullHex;
	/// <summary>
	/// Beach piece put on the dock side of the embark room.
	/// </summary>
	public CapMetadata PrefabEmbarkCap;

	public GameObject PrefabKey;
	public GameObject PrefabTablet;
	public GameObject PrefabTreasure;
	public StoneDoor PrefabStoneDoor;
	public Blocker BlockerPrefab;

	/// <summary>
	/// Crew prefabs indexed by eCrewType, for loading saved crew.
	/// </summary>
	public GameObject[] CrewPrefabs;
	public Dictionary<eCrewType, GameObject> ArchetypeToPrefab = new Dictionary<eCrewType, GameObject>();

	/// <summary>
	/// Layers actors may be placed on.
	/// </summary>
	public LayerMask SpawnSurface;

	/// <summary>
	/// Height of a room's floor above its origin.
	/// </summary>
	public float ActualHexThickness = 1f;

	/// <summary>
	/// When set, StateGenerate keeps Seed instead of rolling a new one.
	/// </summary>
	public bool GenerateFromSeed;
	public int Seed;

	public BeachLink EmbarkPoint { get; set; }
	public CapMetadata EmbarkCap { get; private set; }

	private GeneratorEngine _engine;
	private GameObject _fixedIsland;
	private List<Tuple<Vector2, Vector2>> _links = new List<Tuple<Vector2, Vector2>>();
	private Dictionary<Vector2, GameObject> _map = new Dictionary<Vector2, GameObject>();

	/// <summary>
	/// Room links of the current island (both ends axial); each link is listed once.
	/// </summary>
	public List<Tuple<Vector2, Vector2>> Links { get { return _engine != null ? _engine.Links : _links; } }

	/// <summary>
	/// Every tile of the current island by axial coordinate.
	/// </summary>
	public Dictionary<Vector2, GameObject> Map { get { return _engine != null ? _engine.Map : _map; } }

	/// <summary>
	/// Centre of a room to the middle of one of its sides.
	/// </summary>
	public float HexRadius { get { return GenerationSettings.HexSize * Mathf.Sqrt(3f) * 0.5f; } }

	public void Awake()
	{
		EasyIslandSettings.Init();
		MediumIslandSettings.Init();
		HardIslandSettings.Init();

		if (CrewPrefabs != null)
		{
			for (int i = 0; i < CrewPrefabs.Length; ++i)
			{
				ArchetypeToPrefab[(eCrewType)i] = CrewPrefabs[i];
			}
		}
	}

	public ZoneData GetZoneData(eZone zone)
	{
		return Zones[(int)zone];
	}

	public MaterialSwap[] GetTextureSwapsForZone(eZone zone)
	{
		return GetZoneData(zone).MaterialSwaps;
	}

	public DifficultyModifier GetDifficultyModifier(eIslandHardness hardness)
	{
		switch (hardness)
		{
			case eIslandHardness.Medium:
				return MediumIslandSettings;
			case eIslandHardness.Hard:
				return HardIslandSettings;
			default:
				return EasyIslandSettings;
		}
	}

	/// <summary>
	/// Forgets the current island and destroys the tiles this generator made.
	/// </summary>
	public void Clear()
	{
		if (_engine != null)
		{
			_engine.Clear();
			_engine = null;
		}
		if (_fixedIsland != null)
		{
			Destroy(_fixedIsland);
			_fixedIsland = null;
		}
		_links.Clear();
		_map.Clear();
		EmbarkPoint = null;
		EmbarkCap = null;
	}

	/// <summary>
	/// Coroutine that builds the island for zone, then moves state on to its Embark step (or to
	/// FailedToGenerateHex when no room piece fits). A description marks the tutorial island.
	/// </summary>
	public IEnumerator Generate(StateGenerate state, eZone zone, IslandDescription description = null)
	{
		ZoneData zoneData = GetZoneData(zone);

		if (description != null || MainScript.Main.JourneyData.IsBoss)
		{
			BuildFixedIsland(zoneData.HexPrefabBoss);
		}
		else
		{
			bool built = false;
			yield return StartCoroutine(BuildGeneratedIsland(zoneData, state.CalcLandAmount(), ok => built = ok));
			if (!built)
			{
				state.GenerateStep = StateGenerate.eGenerateStep.FailedToGenerateHex;
				yield break;
			}
		}

		// Rooms placed this frame get their nav nodes set up before the graph is collected.
		yield return 0;
		NavManager.AnnotateNodes();

		state.GenerateStep = StateGenerate.eGenerateStep.Embark;
	}

	private IEnumerator BuildGeneratedIsland(ZoneData zoneData, int landAmount, System.Action<bool> done)
	{
		_engine = new GeneratorEngine(GenerationSettings, IslandObject, zoneData.HexPool, NullHex);
		yield return StartCoroutine(_engine.GenerateLandMassCR(this, landAmount));

		List<Vector2> land = _engine.GetUnclaimedLand();
		GrowRegions(land);
		yield return 0;

		EmbarkPoint = new BeachLink(_engine.ForcedDockPos, Vector2.zero);
		_engine.EmbarkLink = EmbarkPoint;

		// Every land tile is swapped for a room piece whose walls match its links.
		for (int i = 0; i < land.Count; ++i)
		{
			if (!PlaceRoom(land[i], zoneData.HexPool))
			{
				done(false);
				yield break;
			}
		}

		SetDistancesToDock();
		PlaceEmbarkCap();
		done(true);
	}

	/// <summary>
	/// Splits the land into regions grown side by side from random seeds, links each region with a
	/// walk over it, joins touching regions with one link per pair, and opens extra walls inside a
	/// region by WallDecayAmount.
	/// </summary>
	private void GrowRegions(List<Vector2> land)
	{
		int regionCount = Mathf.Clamp(Mathf.RoundToInt(land.Count * GenerationSettings.RegionAmount), 1, land.Count);
		List<BasicRegion> regions = new List<BasicRegion>();
		for (int r = 0; r < regionCount; ++r)
		{
			List<Vector2> free = _engine.GetUnclaimedLand();
			BasicRegion region = new BasicRegion(_engine, new Color(Random.value, Random.value, Random.value));
			_engine._regions.Add(region);
			region.Add(free[Random.Range(0, free.Count)]);
			regions.Add(region);
		}

		bool grew = true;
		while (grew)
		{
			grew = false;
			for (int r = 0; r < regions.Count; ++r)
			{
				if (regions[r].CanPlace())
				{
					regions[r].Place();
					grew = true;
				}
			}
		}

		// The walk's pauses are only for watching it, so it is run straight through here.
		for (int r = 0; r < regions.Count; ++r)
		{
			IEnumerator walk = regions[r].GenerateDFS(regions[r].Hexes[0], _engine.Links);
			while (walk.MoveNext())
			{
			}
		}

		Dictionary<Tuple<int, int>, List<Tuple<Vector2, Vector2>>> borders = new Dictionary<Tuple<int, int>, List<Tuple<Vector2, Vector2>>>();
		for (int i = 0; i < land.Count; ++i)
		{
			Vector2 a = land[i];
			int ra = regions.FindIndex(x => x.Contains(a));
			for (int n = 0; n < NeighourOffsets.Length; ++n)
			{
				Vector2 b = a + NeighourOffsets[n];
				int rb = regions.FindIndex(x => x.Contains(b));
				if (rb < 0 || ra == rb)
				{
					if (rb == ra && ra >= 0 && !_engine.ContainsLink(a, b) && Random.value < GenerationSettings.WallDecayAmount)
					{
						_engine.Links.Add(new Tuple<Vector2, Vector2>(a, b));
					}
					continue;
				}
				if (ra > rb)
				{
					continue;
				}
				Tuple<int, int> key = new Tuple<int, int>(ra, rb);
				if (!borders.ContainsKey(key))
				{
					borders.Add(key, new List<Tuple<Vector2, Vector2>>());
				}
				borders[key].Add(new Tuple<Vector2, Vector2>(a, b));
			}
		}
		foreach (var pair in borders)
		{
			Tuple<Vector2, Vector2> link = pair.Value.Pick();
			_engine.Links.Add(link);
			_engine.RegionLinks.Add(link);
		}
	}

	/// <summary>
	/// Puts a room piece on the land tile at axial in place of its placeholder.
	/// </summary>
	private bool PlaceRoom(Vector2 axial, HexMetadata[] hexPool)
	{
		bool[] linked = new bool[6];
		Wall walls = 0;
		for (int i = 0; i < NeighourOffsets.Length; ++i)
		{
			Vector2 neighbour = axial + NeighourOffsets[i];
			linked[i] = _engine.ContainsLink(axial, neighbour);
			bool open = linked[i] || (axial == EmbarkPoint.LandAxial && neighbour == EmbarkPoint.PerimeterAxial);
			if (!open)
			{
				walls |= (Wall)(1 << ((i + 3) % 6));
			}
		}

		List<HexDef> defs;
		if (!_engine._hexDict.TryGetValue(walls, out defs))
		{
			Debug.LogError(string.Format("No room piece has walls {0} (needed at {1})", (int)walls, axial));
			return false;
		}
		List<HexDef> usable = defs.FindAll(d => !(hexPool[d.HexPoolIndex].OnlySpawnOncePerIsland && hexPool[d.HexPoolIndex].HasBeenSpawned));
		if (usable.Count == 0)
		{
			usable = defs;
		}
		HexDef def = usable.Pick();
		hexPool[def.HexPoolIndex].HasBeenSpawned = true;

		GameObject placeholder = _engine.Map[axial];
		_engine.Map.Remove(axial);
		Destroy(placeholder);

		GameObject room = _engine.CreateNewLand(axial, def.HexPrefab, def.Rotation * 60);
		HexMetadata md = room.GetComponent<HexMetadata>();
		md.HexPoolIndex = def.HexPoolIndex;
		md.LinkedHexes = linked;
		md.IsEmbarkPoint = axial == EmbarkPoint.LandAxial;
		IslandObject.AddHex(md);
		return true;
	}

	/// <summary>
	/// Room-link steps from the embark room, written to each room's DistanceToDock.
	/// </summary>
	private void SetDistancesToDock()
	{
		Dictionary<Vector2, int> dist = new Dictionary<Vector2, int>();
		Queue<Vector2> open = new Queue<Vector2>();
		dist[EmbarkPoint.LandAxial] = 0;
		open.Enqueue(EmbarkPoint.LandAxial);
		while (open.Count > 0)
		{
			Vector2 current = open.Dequeue();
			foreach (Vector2 next in LinkedTo(current))
			{
				if (!dist.ContainsKey(next))
				{
					dist[next] = dist[current] + 1;
					open.Enqueue(next);
				}
			}
		}
		foreach (var pair in IslandObject.AxialToRoom)
		{
			int d;
			if (dist.TryGetValue(pair.Key, out d))
			{
				pair.Value.GetComponent<HexMetadata>().DistanceToDock = d;
			}
		}
	}

	private void PlaceEmbarkCap()
	{
		GameObject room = IslandObject.AxialToRoom[EmbarkPoint.LandAxial];
		Vector3 pos = _engine.AxialToWorldSpace(EmbarkPoint.PerimeterAxial);
		pos.y = room.transform.position.y;

		CapMetadata cap = (Instantiate(PrefabEmbarkCap.gameObject) as GameObject).GetComponent<CapMetadata>();
		cap.transform.parent = IslandObject.transform;
		cap.transform.position = pos;
		cap.transform.rotation = Quaternion.LookRotation(room.transform.position - pos);
		cap.CapPoolIndex = 0;

		HexMetadata md = room.GetComponent<HexMetadata>();
		md.Caps.Add(cap.gameObject);
		md.LinkedCaps.Add(cap.gameObject);
		EmbarkCap = cap;
	}

	/// <summary>
	/// Lays down a ready-made island. Rooms keep the axial coordinates set in the prefab; rooms
	/// side by side are linked, and the embark point is the room side facing the embark cap.
	/// </summary>
	private void BuildFixedIsland(GameObject prefab)
	{
		_fixedIsland = Instantiate(prefab) as GameObject;
		_fixedIsland.transform.parent = IslandObject.transform;
		_fixedIsland.transform.localPosition = Vector3.zero;

		HexMetadata[] rooms = _fixedIsland.GetComponentsInChildren<HexMetadata>();
		for (int i = 0; i < rooms.Length; ++i)
		{
			_map[rooms[i].Axial] = rooms[i].gameObject;
			IslandObject.AddHex(rooms[i]);
		}

		for (int i = 0; i < rooms.Length; ++i)
		{
			rooms[i].LinkedHexes = new bool[6];
			for (int n = 0; n < NeighourOffsets.Length; ++n)
			{
				Vector2 neighbour = rooms[i].Axial + NeighourOffsets[n];
				if (!_map.ContainsKey(neighbour))
				{
					continue;
				}
				rooms[i].LinkedHexes[n] = true;
				if (!ContainsLink(rooms[i].Axial, neighbour))
				{
					_links.Add(new Tuple<Vector2, Vector2>(rooms[i].Axial, neighbour));
				}
			}
		}

		CapMetadata[] caps = _fixedIsland.GetComponentsInChildren<CapMetadata>();
		EmbarkCap = caps.Length > 0 ? caps[0] : null;
		for (int i = 0; i < caps.Length; ++i)
		{
			if (caps[i].IsEmbarkPoint)
			{
				EmbarkCap = caps[i];
			}
		}

		HexMetadata nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < rooms.Length; ++i)
		{
			float d = (rooms[i].transform.position - EmbarkCap.transform.position).magnitude;
			if (d < best)
			{
				best = d;
				nearest = rooms[i];
			}
		}

		// The neighbour at NeighourOffsets[n] lies in world direction 60 * (n + 3) degrees.
		Vector3 toCap = EmbarkCap.transform.position - nearest.transform.position;
		int side = 0;
		float bestDot = float.MinValue;
		for (int n = 0; n < NeighourOffsets.Length; ++n)
		{
			Vector3 dir = Quaternion.AngleAxis(60 * (n + 3), Vector3.up) * Vector3.right;
			float dot = Vector3.Dot(dir, toCap);
			if (dot > bestDot)
			{
				bestDot = dot;
				side = n;
			}
		}
		EmbarkPoint = new BeachLink(nearest.Axial + NeighourOffsets[side], nearest.Axial);
		nearest.IsEmbarkPoint = true;

		SetDistancesToDock();
	}

	private bool ContainsLink(Vector2 a, Vector2 b)
	{
		return Links.Contains(new Tuple<Vector2, Vector2>(a, b)) || Links.Contains(new Tuple<Vector2, Vector2>(b, a));
	}

	private List<Vector2> LinkedTo(Vector2 axial)
	{
		List<Vector2> result = new List<Vector2>();
		List<Tuple<Vector2, Vector2>> links = Links;
		for (int i = 0; i < links.Count; ++i)
		{
			if (links[i].Item1 == axial)
			{
				result.Add(links[i].Item2);
			}
			else if (links[i].Item2 == axial)
			{
				result.Add(links[i].Item1);
			}
		}
		return result;
	}

	/// <summary>
	/// Rooms reached from start over the links without crossing the link between start and
	/// blocked.
	/// </summary>
	private List<Vector2> ReachableWithout(Vector2 start, Vector2 blocked)
	{
		List<Vector2> seen = new List<Vector2>();
		Queue<Vector2> open = new Queue<Vector2>();
		seen.Add(start);
		open.Enqueue(start);
		while (open.Count > 0)
		{
			Vector2 current = open.Dequeue();
			foreach (Vector2 next in LinkedTo(current))
			{
				if (current == start && next == blocked)
				{
					continue;
				}
				if (!seen.Contains(next))
				{
					seen.Add(next);
					open.Enqueue(next);
				}
			}
		}
		return seen;
	}

	/// <summary>
	/// True when from can still reach the embark room with the link from-to closed, so a door on
	/// that link leaves from's side open to the dock.
	/// </summary>
	public bool IsPathToDock(Vector2 from, Vector2 to)
	{
		return ReachableWithout(from, to).Contains(EmbarkPoint.LandAxial);
	}

	/// <summary>
	/// Rooms on the source side of a door between source and dest: the places its key can go.
	/// </summary>
	public List<HexMetadata> FindRoomForKey(Vector2 source, Vector2 dest)
	{
		List<HexMetadata> rooms = new List<HexMetadata>();
		List<Vector2> reach = ReachableWithout(source, dest);
		for (int i = 0; i < reach.Count; ++i)
		{
			GameObject room;
			if (IslandObject.AxialToRoom.TryGetValue(reach[i], out room))
			{
				rooms.Add(room.GetComponent<HexMetadata>());
			}
		}
		return rooms;
	}
}
