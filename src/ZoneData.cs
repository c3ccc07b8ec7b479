/*
 * Holds serializable zone settings: material swaps, hex pool, day and night lighting, critter
 * spawn limits, night spawn types and boss prefabs. It also holds a difficulty modifier whose Init
 * turns five crew chances into an OddmentTable.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyModifier 
{
    [Range(-1f, 1f)]
    public float RoomNumPercentModifer;
    [Range(-1f, 1f)]
    public float CritterSpawnCapPercentModifer;
    /// <summary>
    /// The float bounds on this int field give an inspector slider from 1 to 3.
    /// </summary>
    [Range(1f, 3f)]
    public int TabletNumber = 1;

    /// <summary>
    /// Unity does not serialize properties, so this stays null until Init runs.
    /// </summary>
    public OddmentTable<int> CrewOddment { get; set; }
    /// <summary>
    /// With the defaults the five chances add to 100 (10+40+30+10+10), and changing one does not
    /// rebalance the others.
    /// </summary>
    public int ZeroCrewChance = 10;
    public int OneCrewChance = 40;
    public int TwoCrewChance = 30;
    public int ThreeCrewChance = 10;
    public int FourCrewChance = 10;

    /// <summary>
    /// Builds a new table on each call, so edits to the chance fields only take effect after
    /// calling Init again.
    /// </summary>
    public void Init()
    {
        CrewOddment = new OddmentTable<int>();
        CrewOddment.Add(0, ZeroCrewChance);
        CrewOddment.Add(1, OneCrewChance);
        CrewOddment.Add(2, TwoCrewChance);
        CrewOddment.Add(3, ThreeCrewChance);
        CrewOddment.Add(4, FourCrewChance);
    }
}

[System.Serializable]
public class ZoneData
{
    public MaterialSwap[] MaterialSwaps;
    public HexMetadata[] HexPool;

    public bool NightTimeRain = false;
    [Range(0f, 1f)]
    public float IntensityDay = 0.75f;
    public Color LightColorDay = U.RGBToColor(240, 242, 206);
    [Range(0f, 1f)]
    public float IntensityNight = 0.2f;
    public Color LightColorNight = U.RGBToColor(23, 0, 43);
    [Range(0f, 1f)]
    public float IntentityCookie = 0.45f;

    public int CritterSpawnCap = 80;
    public int MinLandAmount = 1;
    public int MaxLandAmount = 10;
    public eCritterType[] NightSpawn = { eCritterType.Mini, eCritterType.Caveman, eCritterType.Pigman };

    public GameObject PrefabMiniBoss;
    public GameObject HexPrefabBoss;
}
