/*
 * Per-hex component that holds a map hex's terrain, its six-sided wall bitmask, doors, caps and
 * various runtime flags. Awake resets the runtime state. Rotate turns the hex's transform and its
 * wall bitmask together, one 60-degree step per call. GetRotations previews all six orientations
 * without changing anything. OnOpened is the IDoorListener callback, and plants registered with
 * AddPlant are only advanced when something calls ManualUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a locator object with its axial coordinate.
/// </summary>
public struct SpawnPoint
{
    public SpawnPoint(GameObject go, Vector2 axial)
    {
        this.Locator = go;
        this.Axial = axial;
    }

    public Vector2 Axial;
    public GameObject Locator;
}

public class HexMetadata : MonoBehaviour, IDoorListener {

    /// <summary>
    /// Awake needs a MeshRenderer on the same object, because it turns off that renderer's shadow
    /// casting. DistanceToDock starts at -1 and TabletsSpawned at 0.
    /// </summary>
    private void Awake()
    {
        this.Caps = new List<GameObject>();
        this.LinkedCaps = new List<GameObject>();
        IsBeach = false;
        IsEmbarkPoint = false;
        this.GetComponent<MeshRenderer>().castShadows = false;
        HasBeenSpawned = false;
        DistanceToDock = -1;
        TabletsSpawned = 0;
    }

    private void OnDrawGizmos()
    {
    }

    // Terrain, various metadata-y stuff needed on a per-hex level.

    public float HexSize = 3.6f;
    /// <summary>
    /// PlaceDoor appends to this list, so HasDoors becomes true after the first door is placed.
    /// </summary>
    public List<GameObject> Doors = new List<GameObject>();
    public List<GameObject> Caps { get; set; }
    public List<GameObject> LinkedCaps { get; set; }
    public bool[] LinkedHexes { get; set; }
    public int HexPoolIndex { get; set; }
    public int Rotations { get; set; }
    public bool IsBeach { get; set; }
    public bool IsEmbarkPoint { get; set; }
    public eRoomState RoomState { get; set; }
    public bool HasBeenSpawned { get; set; }
    public int DistanceToDock { get; set; }
    public int TabletsSpawned { get; set; }
    public GameObject[] TabletAndKeySpawnLocators;
    public GameObject[] TreasureSpawnLocators;

    /// <summary>
    /// Terrain values map to these five colors by their integer value, so 0 gives blue and 4 gives
    /// the hex-coded brown.
    /// </summary>
    public static Color[] TerrainToColor = 
	{
		Color.blue,
        Color.green,
        Color.yellow,
        U.HexToColor("AFEEEE"),
		// Jungle brownish
		U.HexToColor("9D1309")
        
    };

    [BitMaskAttribute]
    public Wall Walls;

    public Vector2 Axial;
    public bool OnlySpawnOncePerIsland;

    public bool DebugDrawWalls;

    public string MapSprite;

    [SerializeField]
    private eTerrain _terrain;

    public GameObject SpecialSpawnBoss; // Mostly used for extra job spawn points in the dungeon.

    public bool PlayerDiscovered;

    public eTerrain Terrain
    {
        get
        {
            return this._terrain;
        }

        set
        {
            _terrain = value;
			
			// Spawnpoints are not meshrenderers, therefor the sprite renderer will be null then.
			SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
			// Only objects that have a SpriteRenderer get tinted. Setting Terrain on anything else
			// just stores the value.
			if (sprite)
				sprite.color = TerrainToColor[(int)_terrain];
        }
    }

    public void Rotate()
    {
        // The bit shift below has to match this 60-degree turn so that each wall bit stays on the
        // same physical side.
        gameObject.transform.rotation *= Quaternion.Euler(0, 60, 0);
        Wall nextWalls = 0;
        
        for (int i = 0; i < 6; ++i )
        {
            // Bit i of the mask moves to bit (i+1)%6. For example 0b000011 becomes 0b000110, and
            // bit 5 wraps round to bit 0, so 0b100000 becomes 0b000001. Bits above the sixth are
            // dropped.
            bool end = (byte)(((uint)(int)Walls >> i) & 0x1) == 1;
            int index = ((i + 1) % 6);

            U.Printf("{0}{1}:{2}", i, end.ToString(), index);

            if (end)
            {
                nextWalls |= (Wall)((byte)(1 << index));
            }
            else
            {
                nextWalls &= (Wall)~((byte)(1 << index));
            }
        }

        this.Walls = nextWalls;
    }

    /// <summary>
    /// Entry k is the mask that Walls would become after k calls to Rotate. Entry 0 is the current
    /// mask, and each later entry shifts the previous one by one side with the same wrap as Rotate.
    /// Walls itself is left unchanged.
    /// </summary>
    public Wall[] GetRotations()
    {
        Wall[] wallRots = new Wall[6];
        wallRots[0] = Walls;

        for (int j = 1; j < 6; ++j)
        {
            Wall nextWall = 0;
            for (int i = 0; i < 6; ++i)
            {
                bool end = (byte)((((uint)(int)wallRots[j-1]) >> i) & 0x1) == 1;
                int index = ((i + 1) % 6);


                if (end)
                {
                    nextWall |= (Wall)((byte)(1 << index));
                }
                else
                {
                    nextWall &= (Wall)~((byte)(1 << index));
                }
            }

            wallRots[j] = nextWall;
        }

        return wallRots;
    }

    /// <summary>
    /// Logs the whole mask, then each of the six side bits, numbered 1 to 6.
    /// </summary>
    internal void PrettyPrintWalls()
    {
        U.Printf("Door combo: {0}", (uint)this.Walls);
        for (int i = 0; i < 6; ++i)
        {
            bool end = (byte)(((uint)(int)this.Walls >> i) & 0x1) == 1;
            U.Printf("{2}   {0}:{1}", i+1, end, (uint)this.Walls);
        }
        U.Printf("-----");
    }

    /// <summary>
    /// Counts only the low six bits. For example 0b101001 gives 3, and any higher bits are ignored.
    /// </summary>
    public int WallNumber()
    {
        int count = 0;

        for (int i = 0; i < 6; ++i)
        {
            bool end = (byte)(((uint)(int)Walls >> i) & 0x1) == 1;
            if (end)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// The door goes at the world-space midpoint between this hex and the neighbour, and is
    /// parented to this hex.
    /// </summary>
    internal GameObject PlaceDoor(GameObject neighbour, GameObject prefab)
    {
        Vector3 dist = neighbour.transform.position - this.gameObject.transform.position;
        dist *= 0.5f;
        Vector3 midPoint = this.gameObject.transform.position + dist;
        
        //link between the two
        GameObject door = Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        door.transform.parent = this.gameObject.transform;
        // The door is created at the origin, so its y ends up equal to the map generator's hex
        // thickness, not the midpoint's height.
        door.transform.position = new Vector3(midPoint.x, door.transform.position.y + MainScript.Main.MapGenerator.ActualHexThickness, midPoint.z);
        dist.Normalize();
        // The door faces toward the neighbour. Any height difference between the two hexes tilts
        // it.
        door.transform.forward = dist;
        Doors.Add(door);

        return door;
    }

    public bool HasDoors
    {
        get { return this.Doors.Count > 0; }
    }

    internal Vector3 GetSpecialSpawnPointBoss()
    {
        if (this.SpecialSpawnBoss != null)
            return this.SpecialSpawnBoss.transform.position;
        Debug.Log("Couldn't find boss spawn point, returning middle of the room");
        // If no boss locator is set, this falls back to 5 units above the hex's own position.
        return transform.position + new Vector3(0, 5, 0);
    }

    /// <summary>
    /// Only TreasureLocked changes, to TreasureOpened. Every other room state is left as it is.
    /// </summary>
    public void OnOpened()
    {
        if (this.RoomState == eRoomState.TreasureLocked)
        {
            this.RoomState = eRoomState.TreasureOpened;
        }
    }

    List<TouchBendingCollision> _plants = new List<TouchBendingCollision>();

    public void OnDrawGizmosSelected()
    {
    }

    internal void AddPlant(TouchBendingCollision plant)
    {
        this._plants.Add(plant);
    }

    /// <summary>
    /// Plants are not updated on their own. They advance only through this call, in the order they
    /// were added.
    /// </summary>
    internal void ManualUpdate()
    {
        for (int i = 0; i < _plants.Count; ++i)
        {
            _plants[i].ManualUpdate();
        }
    }
}
