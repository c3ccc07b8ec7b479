/*
 * Grows a random island of hex tiles on an axial grid and keeps the map, perimeter and region
 * lists that other code queries. GenerateLandMassCR drives it as a coroutine. Clear resets state,
 * then PickNullHexes scatters Null and LockedSea tiles into _map. Land is then seeded at the
 * origin and grown one tile per frame, with PickPerim choosing an empty perimeter slot and
 * CreateNewLand filling it. CreateNewLand keeps _perimeter as the unmapped neighbours of land, and
 * AxialToWorldSpace places each tile relative to a land neighbour already placed. CleanNullHexes
 * finishes by dropping holes that touch no land and turning locked sea beside land into perimeter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Pairs a perimeter position with a land position; SimpleEquals compares both axial fields by
/// value.
/// </summary>
public class BeachLink
{
    public BeachLink(Vector2 perimeterAxial, Vector2 landAxial)
    {
        PerimeterAxial = perimeterAxial;
        LandAxial = landAxial;
    }

    public Vector2 PerimeterAxial { get; set; }
    public Vector2 LandAxial { get; set; }

    public bool SimpleEquals(BeachLink bl)
    {
        return bl.LandAxial == LandAxial && PerimeterAxial == bl.PerimeterAxial;
    }
}


public class GeneratorEngine : ILandmass
{
	Island _parent;
	GenerationSettings _settings;
	internal HexMetadata _nullHex;
	float _hexPlacementConstant;
	/// <summary>
	/// Counts down by one per tile grown in GenerateLandMassCR, so it reads 0 once growth ends;
	/// PickNullHexes reads it before the countdown to size the hole area.
	/// </summary>
	int _landAmount;														//"Bucket" filled by the land generator
	BeachLink _embarkLink;
	/// <summary>
	/// Holds land tiles and, during generation, Null and LockedSea tiles too, so a key being
	/// present does not by itself mean land.
	/// </summary>
	Dictionary<Vector2, GameObject> _map = new Dictionary<Vector2, GameObject>();
	public Vector2 ForcedDockPos = new Vector2 (-1, 1);
	/// <summary>
	/// Unmapped positions next to land; CreateNewLand adds a neighbour only if it is neither mapped
	/// nor already listed, so entries stay unique.
	/// </summary>
	List<Vector2> _perimeter = new List<Vector2> ();
	/// <summary>
	/// Groups every rotation of every pool piece by its wall pattern, so pieces with matching walls
	/// share one list.
	/// </summary>
	internal Dictionary<Wall, List<HexDef>> _hexDict = new Dictionary<Wall, List<HexDef>>();

	public List<IRegion> _regions = new List<IRegion>();
	List<Tuple<Vector2, Vector2>> _links = new List<Tuple<Vector2, Vector2>>();
	List<Tuple<Vector2, Vector2>> _regionLinks = new List<Tuple<Vector2, Vector2>>();
	Color[] RegionColors = {
		U.HexToColor ("FFFFFF"),
		U.HexToColor ("115588"),
		U.HexToColor ("F2B179"),
		U.HexToColor ("869DB1"),
		U.HexToColor ("001B33"),
		U.HexToColor ("884411"),
		U.HexToColor ("009999")
	};

	/// <summary>
	/// Positions PickPerim never grows land into; the first entry equals the default ForcedDockPos.
	/// </summary>
	public readonly Vector2[] EscapePath = {
		new Vector2(-1, 1),
		new Vector2(-1, 2),
		new Vector2(-1, 3),
		new Vector2(-2, 4),
		new Vector2(-3, 5),
		new Vector2(-4, 6),
		new Vector2(-5, 7),
		new Vector2(-6, 8),
		new Vector2(-7, 9),
		new Vector2(-9, 10),
	};

	public GeneratorEngine(GenerationSettings settings, Island parent, HexMetadata[] hexPool, HexMetadata nullHex)
	{
		_settings = settings;
		_parent = parent;
		// Equals HexSize times the square root of 3: for HexSize 2, sqrt(4 - 1) * 2 gives about
		// 3.464 units between the tile centres that AxialToWorldSpace places.
		_hexPlacementConstant = Mathf.Sqrt(_settings.HexSize * _settings.HexSize - (_settings.HexSize / 2 * (_settings.HexSize / 2))) * 2;	//Calcs distances between hexes
		_nullHex = nullHex;

		CreateHexDictonary (_hexDict, hexPool);					//Geometery checking for hex tiles

		for (int i = 0; i < hexPool.Length; i++)
			hexPool [i].HasBeenSpawned = false;
	}

	/// <summary>
	/// Maps index i to (i + 3) mod 6, so 1 maps to 4 and 5 maps to 2.
	/// </summary>
	public static int[] Opposites = new[] { 3, 4, 5, 0, 1, 2 };








	List<Vector2> ILandmass.GetFreeNeighbours(Vector2 axialPos)
	{
		throw new System.NotSupportedException();
	}

	GameObject ILandmass.PositionToGameObj(Vector2 axial)
	{
		// Returns null rather than throwing for unmapped positions.
		if(_map.ContainsKey(axial))
			return _map[axial];
		return null;
	}

	bool ILandmass.IsOccupied(Vector2 axial)
	{
		// True when any region contains the position, whether or not a tile is mapped there.
		return _regions.Any(x => x.Contains(axial));
	}



	List<Tuple<Vector2, Vector2>> ILandmass.Links
	{
		get
		{
			throw new System.NotSupportedException();
		}
		set
		{
			throw new System.NotSupportedException();
		}
	}

	public Dictionary<Vector2, GameObject> Map { get { return _map; } }
	public List<Vector2> Perimeter { get { return _perimeter; } }
	public List<Tuple<Vector2, Vector2>> Links { get { return _links; } }
	public List<Tuple<Vector2, Vector2>> RegionLinks { get { return _regionLinks; } }
	public BeachLink EmbarkLink { get { return _embarkLink; } set { _embarkLink = value; } }


	/// <summary>
	/// Returns the first region in list order that contains the position, or null; if regions
	/// overlap, the earlier one wins.
	/// </summary>
	public IRegion GetRegion(Vector2 axial)
	{
		for(int i = 0; i < _regions.Count; i++)
		{
			if(_regions[i].Contains(axial))
				return _regions[i];
		}

		return null;
	}

	public List<Vector2> GetNonSeaNeighbours(Vector2 axial)
	{
		// Keeps any neighbour with a map entry, which includes Null and LockedSea tiles while they
		// are still mapped.
		return FilterNeighbours(axial, x => _map.ContainsKey(x));
	}


	public static void CreateHexDictonary(Dictionary<Wall, List<HexDef>> dict, HexMetadata[] pool)
	{
		// Clearing first lets the dictionary be rebuilt from a new pool without stale definitions.
		dict.Clear ();

		for (int p = 0; p < pool.Length; p++)
		{
			HexMetadata sourceMD = pool [p];
			// Writes the pool index back onto the metadata, so each source piece records its own
			// place in the pool.
			sourceMD.HexPoolIndex = p;
			Wall[] rotations = sourceMD.GetRotations ();

			for (int i = 0; i < rotations.Length; i++)
			{
				HexDef def = new HexDef ();
				def.Rotation = i;
				def.HexPoolIndex = p;
				def.Walls = rotations [i];
				def.HexPrefab = sourceMD.gameObject;

				// The first definition with a given wall pattern creates that pattern's list;
				// later ones, from any piece, append to it.
				if (!dict.ContainsKey (def.Walls))
					dict.Add (def.Walls, new List<HexDef> ());

				var col = dict [def.Walls];
				col.Add (def);
			}
		}
	}

	/// <summary>
	/// This is a major slow point, but oh well!
	/// </summary>
	public HexMetadata Metadata(Vector2 axial)
	{
		// AxialToWorldSpace calls this only after checking the key, so there it never returns
		// null.
		if(_map.ContainsKey(axial))
			return _map[axial].GetComponent<HexMetadata>();

		return null;
	}

	public List<Vector2> FilterNeighbours(Vector2 axial, System.Predicate<Vector2> predicate)
	{
		List<Vector2> newList = new List<Vector2>();
		// Results keep the order of MapGenerator.NeighourOffsets, with at most one entry per
		// offset.
		for(int i = 0; i < MapGenerator.NeighourOffsets.Length; i++)
		{
			Vector2 offset = MapGenerator.NeighourOffsets[i];
			Vector2 newAxial = axial + offset;
			if(predicate(newAxial))
				newList.Add(newAxial);
		}
		return newList;
	}

	public GameObject CreateNewLand(Vector2 axial, GameObject prefab = null, float rot = 0)
	{
		GameObject newTile = null;
		if (prefab != null)
		{
			newTile = MonoBehaviour.Instantiate (prefab);
			newTile.transform.parent = MainScript.Main.Island.transform;

			HexMetadata md = newTile.GetComponent<HexMetadata> ();
			// Converts degrees to whole 60-degree steps, rounding down: a rot of 150 gives 2.
			md.Rotations = Mathf.FloorToInt (rot / 60);
		}
		else
		{
			newTile = CreateTile ();
		}

		// Computed from neighbours already mapped as Land; with none, AxialToWorldSpace returns
		// the world origin.
		newTile.transform.position = AxialToWorldSpace (axial);
		newTile.transform.rotation = Quaternion.AngleAxis (rot, Vector3.up);

		HexMetadata metadata = newTile.GetComponent<HexMetadata> ();
		metadata.Axial = axial;
		// Dictionary.Add throws if the position is already mapped, so callers must pass only
		// unmapped positions such as perimeter slots.
		_map.Add (axial, newTile);
		_perimeter.Remove (axial);								//Add land, so if previously on perimeter, it's no longer

		metadata.Terrain = eTerrain.Land;

		AddLabel (newTile, axial);

		// Only unmapped neighbours that are not already listed are added, which keeps the
		// perimeter free of duplicates and of Null or LockedSea positions still in the map.
		List<Vector2> newPerims = FilterNeighbours (axial, x => !_perimeter.Contains (x) && !_map.ContainsKey (x));		//Look around
		_perimeter.AddRange (newPerims);

		foreach (Vector2 newPerimAxial in newPerims)
		{
			HexMetadata perimMetadata = Metadata (newPerimAxial);
			if (perimMetadata != null && perimMetadata.Terrain != eTerrain.LockedSea)
				perimMetadata.Terrain = eTerrain.Shore;
		}

		return newTile;
	}

	void AddLabel(GameObject land, Vector2 axial)
	{
		// Labels are optional; without a DebugLabelText prefab nothing is created.
		if (_settings.DebugLabelText == null)
			return;
		GameObject o = MonoBehaviour.Instantiate (_settings.DebugLabelText, land.transform.position + new Vector3 (0, 0.5f, 0), _settings.DebugLabelText.transform.rotation) as GameObject;
		TextMesh tm = o.GetComponent<TextMesh> ();
		if (tm != null)
			tm.text = string.Format ("{0}, {1}", axial.x, axial.y);
		// Parenting to the tile means the label is destroyed along with it when Clear destroys the
		// tile.
		o.transform.parent = land.transform;
	}

	GameObject CreateTile()
	{
		GameObject newTile;
		if (_settings.LandHexPlaceholder)
			newTile = MonoBehaviour.Instantiate (_settings.LandHexPlaceholder, Vector3.zero, _settings.LandHexPlaceholder.transform.rotation) as GameObject;
		else
			newTile = new GameObject ();

		// Guarantees the component that callers read right after creation, whether the placeholder
		// prefab carries it or an empty object was made.
		if (newTile.GetComponent<HexMetadata> () == null)
			newTile.AddComponent<HexMetadata> ();

		return newTile;
	}

	public Vector3 AxialToWorldSpace(Vector2 axial)
	{
		// The origin anchors the grid: position (0,0) always maps to world zero.
		if (axial == Vector2.zero)
			return Vector3.zero;

		for (int i = 0; i < MapGenerator.NeighourOffsets.Length; i++)
		{
			Vector2 offset = MapGenerator.NeighourOffsets [i];
			Vector2 axialNeighbour = axial + offset;
			// Uses the first Land neighbour in offset order; Null and LockedSea neighbours are
			// skipped, as they are created at world zero rather than beside the land.
			if (_map.ContainsKey (axialNeighbour) && Metadata(axialNeighbour).Terrain == eTerrain.Land)
			{
				Vector3 posRef = _map [axialNeighbour].transform.position;
				// The offset index sets the angle: i = 2 rotates the (distance, 0, 0) step by 120
				// degrees about the up axis before it is added to the neighbour's position.
				Quaternion rotation = Quaternion.AngleAxis (60 * i, Vector3.up);
				Vector3 localPos = rotation * (new Vector3 (_hexPlacementConstant, 0, 0));
				return posRef + localPos;
			}
		}
		// Reached when no neighbour is Land, so an isolated position is placed at world zero.
		return Vector3.zero;
	}


	internal IEnumerator GenerateLandMassCR(MapGenerator b, int landAmount)
	{
		Clear ();

		// _landAmount is set before holes are picked, so hole spread is sized from landAmount.
		_landAmount = landAmount;														//Reset landmass
		yield return b.StartCoroutine (PickNullHexes ());

		// The origin is seeded here, so the loop below adds landAmount more tiles, landAmount + 1
		// land tiles in all: a landAmount of 30 gives 31.
		_perimeter.Add (new Vector2 (0, 0));									//Add perim to find tiles in MapGen
		CreateNewLand (_perimeter [0], null, 0);							//Create land at perimeter in 0,0
		yield return 0;																				//One frame pause
		while (_landAmount > 0)																//Runs a loop until _landamount = 0
		{
			Vector2 randAxialPos = PickPerim ();
			CreateNewLand (randAxialPos, null);										//Places a land tile at the picked perimeter position

			_landAmount--;
			// Yielding after each tile spreads growth over frames, one tile per frame.
			yield return 0;
		}
		// Holes are resolved only after growth, since whether one touches land depends on the
		// final shape.
		yield return b.StartCoroutine (CleanNullHexes ());
	}

	public Vector2 PickPerim()
	{
		List<Vector2> removeingEscapeRoute = new List<Vector2> ();


		// Candidates are the perimeter minus EscapePath, so land grown through PickPerim never
		// lands on an EscapePath position.
		for (int p = 0; p < Perimeter.Count; p++)
		{
			if (!EscapePath.Contains (Perimeter [p]))
			removeingEscapeRoute.Add (Perimeter [p]);
		}


		// With no candidates left, Random.Range(0, 0) returns 0 and indexing the empty list
		// throws.
		Vector2 returnPos = removeingEscapeRoute [UnityEngine.Random.Range (0, removeingEscapeRoute.Count)];
		// Caps retries at 100; after that the last pick is returned even if it is LockedSea.
		int timeOut = 100;
		while ((Metadata (returnPos) != null) && (Metadata (returnPos).Terrain == eTerrain.LockedSea))	//So it doesnt pick any sea on the perimeter
		{
			returnPos = removeingEscapeRoute [UnityEngine.Random.Range (0, removeingEscapeRoute.Count)];
			timeOut--;
			if (timeOut == 0)
				break;
		}
		return returnPos;
	}
		



	public void Clear()
	{
		// Destroys every mapped object, whether land, Null or LockedSea, before emptying the
		// lists; _hexDict and EmbarkLink are left as they are.
		foreach (var v in _map.Values)
			MonoBehaviour.Destroy (v);
		_map.Clear ();
		_links.Clear ();
		_regions.Clear ();
		_perimeter.Clear ();
		_regionLinks.Clear ();
	}



	/// <summary>
	/// Land tiles not yet claimed by any region
	/// </summary>
	public List<Vector2> GetUnclaimedLand()
	{
		// Filters by Land terrain, so Null and LockedSea entries in the map are excluded before
		// region membership is checked.
		List<Vector2> returnLand = _map.Keys.Where(x => _map[x].GetComponent<HexMetadata>().Terrain == eTerrain.Land).ToList();
		returnLand.RemoveAll(x => _regions.Any(y => y.Contains(x)));
		return returnLand;
	}

	/// <summary>
	/// True only for positions mapped to a Land tile; unmapped, Null and LockedSea positions return
	/// false.
	/// </summary>
	public bool IsValidRoom(Vector2 axial)
	{
		if (!_map.ContainsKey (axial))
			return false;

		GameObject obj = _map [axial];
		HexMetadata hm = obj.GetComponent<HexMetadata> ();
		return hm.Terrain == eTerrain.Land;
	}

	BeachLink DecideBeachLink(List<BeachLink> allBeachLinks)
	{
		// Ignores the candidate list and links ForcedDockPos to the origin.
		return new BeachLink (ForcedDockPos, new Vector2 (0, 0));
	}

	/// <summary>
	/// Scatters null and locked sea hexes around the area the land will grow into
	/// </summary>
	public IEnumerator PickNullHexes()
	{
		// Flooring the count at 2 keeps the radius at least 2, since ceil(sqrt(2)) = 2; a
		// _landAmount of 30 gives sqrt 5.48 and a radius of 6.
		float landamount = Mathf.Max (2, (float)_landAmount);
		int radius = Mathf.CeilToInt (Mathf.Sqrt (landamount));
		Vector2 axial = new Vector2 (-radius, radius);
		float endCapX = axial.x + radius * 2;
		float endCapY = axial.y - radius;
		float yTrack = axial.y;
		List<Vector2> possibleNullPool = new List<Vector2> ();
		// Rows start at y = radius and step down by 4 while at or above zero; for radius 6 that
		// gives rows at y 6 and 2, each sweeping x from -6 to 6.
		while (yTrack >= endCapY)
		{
			while (axial.x <= endCapX)
			{
				int ignore = UnityEngine.Random.Range (0, 6);

				if (axial != Vector2.zero)
					possibleNullPool.Add (axial);

				// Each centre pools five of its six neighbours, skipping the random ignore index,
				// and centres at the origin or ForcedDockPos pool none; overlapping neighbour sets
				// leave duplicates in the pool.
				for (int i = 0; i < MapGenerator.NeighourOffsets.Length; i++)
				{
					if (i == ignore)
						continue;
					
					Vector2 neighbourAxial = axial + MapGenerator.NeighourOffsets [i];

					if (axial != Vector2.zero && axial != ForcedDockPos)
					{
						possibleNullPool.Add (neighbourAxial);
					}
				}

				// Steps (+2, -1) twice per pass, pooling the midpoint and using the second step as
				// the next centre; for the row at y = 6 with radius 6 the centres are (-6,6),
				// (-2,4), (2,2) and (6,0).
				axial.x += 2;
				axial.y--;
				possibleNullPool.Add (axial);
				axial.x += 2;
				axial.y--;
			}

			yTrack -= 4;
			axial.x = -radius;
			axial.y = yTrack;
		}

		float deadAmount = _settings.NullHexAmount * (float)(radius * radius); //this is also setting the hole amount
		// With NullHexAmount 0.5, radius 6 and NullAsWaterAmount 0.25, deadAmount is 18, giving 13
		// Null and 4 LockedSea tiles because each share is floored separately.
		int nullAmount = Mathf.FloorToInt (deadAmount * (1f - _settings.NullAsWaterAmount));
		int waterAmount = Mathf.FloorToInt (deadAmount * _settings.NullAsWaterAmount);//and how many of the holes are null or deep sea

		{
			int i = 0;
			while(i < nullAmount)
			{
				// If the pool empties before the count is met, Random.Range(0, 0) returns 0 and
				// indexing the empty list throws.
				int index = UnityEngine.Random.Range (0, possibleNullPool.Count);
				Vector2 chosenPos = possibleNullPool [index];
				// The pool can hold duplicates, so every copy of the chosen position is removed.
				possibleNullPool.RemoveAll (x => x == chosenPos);

				// Null tiles stay at world zero and unparented until CleanNullHexes positions the
				// ones kept.
				GameObject go = MonoBehaviour.Instantiate (_nullHex.gameObject, Vector3.zero, _nullHex.transform.rotation) as GameObject;

				_map.Add (chosenPos, go);
				go.GetComponent<HexMetadata> ().Terrain = eTerrain.Null;
				i++;
			}
		}
		{
			int i = 0;
			while (i < waterAmount)
			{
				int index = UnityEngine.Random.Range (0, possibleNullPool.Count);
				Vector2 chosenPos = possibleNullPool [index];
				// Removing every copy stops a later pick from choosing a position that is already
				// mapped, which would make _map.Add throw.
				possibleNullPool.RemoveAll (x => x == chosenPos);

				GameObject go = CreateTile ();

				_map.Add (chosenPos, go);
				go.GetComponent<HexMetadata> ().Terrain = eTerrain.LockedSea;
				i++;
			}
		}
		yield return 0;
	}

	IEnumerator CleanNullHexes()
	{
		// Removal waits until after the loop because a Dictionary cannot be changed while it is
		// being enumerated.
		List<Vector2> _removeFromMap = new List<Vector2> ();
		foreach (KeyValuePair<Vector2, GameObject> entry in _map)
		{
			HexMetadata metadata = entry.Value.GetComponent<HexMetadata> ();

			if (metadata.Terrain == eTerrain.Null || metadata.Terrain == eTerrain.LockedSea)
			{
				bool isolated = true;

				foreach (Vector2 offset in MapGenerator.NeighourOffsets)
				{
					Vector2 neighbourIndex = entry.Key + offset;
					// A hole counts as isolated unless some neighbour is mapped as Land.
					if (_map.ContainsKey (neighbourIndex) && _map [neighbourIndex].GetComponent<HexMetadata> ().Terrain == eTerrain.Land)
						isolated = false;
				}

				if (isolated)
				{
					_removeFromMap.Add (entry.Key);
					entry.Value.transform.position -= new Vector3 (0, -5, 0);
					MonoBehaviour.Destroy (entry.Value);
				}
				else if (metadata.Terrain == eTerrain.LockedSea)
				{
					// Locked sea beside land is destroyed, removed from the map and added to the
					// perimeter; it was never on the perimeter before, since mapped positions are
					// excluded.
					_removeFromMap.Add (entry.Key);
					MonoBehaviour.Destroy (entry.Value);
					_perimeter.Add (entry.Key);
				}
				else
				{
					// Null hexes beside land stay in the map and are moved next to a Land
					// neighbour and under the island.
					entry.Value.transform.position = AxialToWorldSpace (entry.Key);
					entry.Value.transform.parent = _parent.transform;
				}
			}
		}

		for (int i = 0; i < _removeFromMap.Count; i++)
			_map.Remove (_removeFromMap [i]);

		yield return 0;
	}

	public void DebugDrawLinks()
	{
		for (int i = 0; i < _links.Count; i++)
		{
			Tuple<Vector2, Vector2> kvp = _links [i];
			Color col = Color.white;
			Vector3 pos1;
			// Endpoints without a mapped object are computed from their Land neighbours instead.
			if (_map.ContainsKey (kvp.Item1))
				pos1 = _map [kvp.Item1].gameObject.transform.position;
			else
				pos1 = AxialToWorldSpace (kvp.Item1);
			Vector3 pos2;
			if (_map.ContainsKey (kvp.Item2))
				pos2 = _map [kvp.Item2].gameObject.transform.position;
			else
				pos2 = AxialToWorldSpace (kvp.Item2);
			Debug.DrawLine (pos1, pos2, col);
		}
	}

	internal bool ContainsLink(Vector2 v1, Vector2 v2)
	{
		// Checks both orders, so a link stored as (a, b) is found when asked for (b, a).
		return _links.Contains (new Tuple<Vector2, Vector2> (v1, v2)) || _links.Contains (new Tuple<Vector2, Vector2>(v2, v1));
	}
}
