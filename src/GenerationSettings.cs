/*
 * Holds serializable tuning values for generation. The Range attributes give the fraction fields 0
 * to 1 sliders in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class GenerationSettings
{
    [Range(0, 1)]
	public float TreasureChancePerZone = 0.5f;
    public int MaxTreasurePerZone = 1;

    public float HexSize = 44f;

    [Range(0, 1)]   
    public float BeachLinkAmount = 0.3f;

    [Range(0, 1)]   
    public float RegionAmount = 0.3f;

    [Range(0, 1)]   
    public float WallDecayAmount = 0f;    

    [Range(0, 1)]   
    public float NullHexAmount = 0.35f;

    [Range(0,1)]
    public float NullAsWaterAmount = 0.1f;

    [Range(0, 1)]   
    public float DoorChance = 0.75f;
    
    public GenerateMode Mode = GenerateMode.Normal;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject LandHexPlaceholder;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject DebugLabelText;    

    /// <summary>
    /// Overwrites only the five fraction fields. Treasure, hex size, door chance, mode and the
    /// prefab references keep their current values.
    /// </summary>
    internal void LoadSettings(float beachLink, float regionAmount, float wallDecay, float nullHex, float nullHexAsWater)
    {
        BeachLinkAmount = beachLink;
        RegionAmount = regionAmount;
        WallDecayAmount = wallDecay;
        NullHexAmount = nullHex;
        NullAsWaterAmount = nullHexAsWater;
    }
}
