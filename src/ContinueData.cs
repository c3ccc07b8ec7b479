/*
 * Holds a run in progress so it can be continued: zone and journey position, every island square,
 * the player's stats, upgrades and items, the crew, and two stat-tracking snapshots. SaveData
 * copies these from MainScript's live state and writes the whole object with BinaryFormatter to
 * continue.sav under Application.persistentDataPath. Load reads the file back through
 * ContinueDataBinder and stores the result in MainScript.Main.ContinueData. Enum values are stored
 * by their ToString names. IslandData, PlayerData and CrewData are the serializable parts the
 * object is built from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class IslandData
{
    public string HardnessAsString;
    public float IslandRotation;
    public SaveDataVector3 IslandPosition;
    public int TreasureAmount;
    public string TypeAsString;
    public bool IsBoss;
}

[Serializable]
public class PlayerData
{
    public string AvatarAsString;
    public bool IsMale;

    public int Health;
    public int XP;
    public int Coins;
    public bool[] Upgrades;
    public bool HasKey;

    public string Item0AsString = eItemType.None.ToString();
    public string Item1AsString = eItemType.None.ToString();
    public string Item2AsString = eItemType.None.ToString();
    public string Item3AsString = eItemType.None.ToString();
}

[Serializable]
public class CrewData
{
    public string AvatarAsString;
    public int Health;
    public bool IsMale;
    public eCrewTrait[] Traits;
    public bool LifeToGive;
}

// Restricts what a save file may instantiate to the game's own types, primitives and generic collections.
sealed class ContinueDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Resolves the assembly-qualified name read from the stream. A type that cannot be found
        // or fails IsAllowed throws SerializationException, which the catch in Load turns into
        // cleared continue data.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in continue data: " + typeName);
        }
        return type;
    }

    static bool IsAllowed(Type type)
    {
        // Arrays are judged by their element type, and generic types by every type argument and
        // then by their open definition. For List<IslandData>, IslandData is in this assembly and
        // List`1 is in System.Collections.Generic, so both checks pass.
        if (type.IsArray)
        {
            return IsAllowed(type.GetElementType());
        }
        if (type.IsGenericType)
        {
            foreach (Type arg in type.GetGenericArguments())
            {
                if (!IsAllowed(arg))
                {
                    return false;
                }
            }
            type = type.GetGenericTypeDefinition();
        }
        return type.Assembly == typeof(ContinueData).Assembly
            || type.Namespace == "System.Collections.Generic"
            || type.IsPrimitive
            || type.IsEnum
            || type == typeof(string)
            || type == typeof(decimal)
            || type == typeof(DateTime);
    }
}

[Serializable]
public class ContinueData
{
    public string ZoneAsString = eZone.Jungle.ToString();
    public int TrackSessionTablets;
    public bool DidGameStartWithWarp;

    public int IslandIndex;
    public int NumberOfIslandsPlayed;

    public List<IslandData> IslandDataList;

    public PlayerData PlayerData = new PlayerData();
    public CrewData[] CrewDataList;

    public TrackedStats SessionStats;
    public TrackedStats SaveStats;

    internal void Load(string continuePath)
    {
        ContinueData result = null;

        // Any failure, such as a missing file, bad data or a disallowed type, goes to the catch,
        // which logs, calls ClearContinueData and leaves result null.
        try
        {
            IFormatter Formatter = new BinaryFormatter();
            Formatter.Binder = new ContinueDataBinder();
            Stream Stream = new FileStream(continuePath, FileMode.Open, FileAccess.Read, FileShare.Read);

            result = (ContinueData)Formatter.Deserialize(Stream);
            Stream.Close();
        }
        catch (Exception)
        {
            Debug.Log("Failed to load data, continue data will be set to nil.");
            MainScript.Main.ClearContinueData();
        }

        // This runs on both paths, so a failed load leaves MainScript.Main.ContinueData null.
        MainScript.Main.ContinueData = result;
    }

    public void SaveData()
    {
        DidGameStartWithWarp = MainScript.Main.Island.GameStartedWithWarp;
        TrackSessionTablets = MainScript.Main.TrackSessionTablets;

        ZoneAsString = MainScript.Main.JourneyData.Zone.ToString();
        IslandIndex = MainScript.Main.JourneyData.Position;
        NumberOfIslandsPlayed = MainScript.Main.JourneyData.NumberOfIslandsPlayed;

        IslandDataList = new List<IslandData>();
        for (int i = 0; i < MainScript.Main.JourneyData.ListOfBoardSquares.Length; i++)
        {
            BoardSquareData bd = MainScript.Main.JourneyData.ListOfBoardSquares[i];
            IslandData dataToSave = new IslandData();
            dataToSave.HardnessAsString = bd.IslandHardness.ToString();
            dataToSave.TreasureAmount = bd.TreasureAmount;
            dataToSave.TypeAsString = bd.Type.ToString();
            dataToSave.IslandRotation = bd.IslandRotation;
            dataToSave.IsBoss = bd.Boss;
            dataToSave.IslandPosition = (SaveDataVector3)bd.IslandPosition;
            IslandDataList.Add(dataToSave);
        }
        PlayerScript player = MainScript.Main.PlayerScript;
        PlayerData.AvatarAsString = player.AvatarToDisplay.ToString();
        // Clone gives a separate array, so upgrades changed later in play do not reach the saved
        // copy.
        PlayerData.Upgrades = (bool[])player.Upgrades.Clone();
        PlayerData.Coins = player.Coins;
        PlayerData.Health = player.Stats.Health;
        PlayerData.XP = player.Stats.XP;
        PlayerData.IsMale = player.Stats.Gender == eGender.Male;
        PlayerData.HasKey = player.HasKey;

        // All four slots are first set to None, and a slot's item type is written only when CanUse
        // is true. ItemSlotList therefore needs at least four entries.
        string noneString = eItemType.None.ToString();
        PlayerData.Item0AsString = noneString;
        PlayerData.Item1AsString = noneString;
        PlayerData.Item2AsString = noneString;
        PlayerData.Item3AsString = noneString;
        if (player.ItemSlotList[0].CanUse)
        {
            PlayerData.Item0AsString = player.ItemSlotList[0].ItemType.ToString();
        }
        if (player.ItemSlotList[1].CanUse)
        {
            PlayerData.Item1AsString = player.ItemSlotList[1].ItemType.ToString();
        }
        if (player.ItemSlotList[2].CanUse)
        {
            PlayerData.Item2AsString = player.ItemSlotList[2].ItemType.ToString();
        }
        if (player.ItemSlotList[3].CanUse)
        {
            PlayerData.Item3AsString = player.ItemSlotList[3].ItemType.ToString();
        }

        //Set crew data.
        List<CrewStats> crewList = null;
        // While the boss room is active, the crew comes from the boss settings' list instead of
        // the buff controller's active crew.
        if (MainScript.Main.Island.IsBossRoomActive)
        {
            crewList = MainScript.Main.Island.BossSettings.CrewList;
        }
        else
        {
            crewList = MainScript.Main.PlayerScript.BuffController.GetActiveCrew();
        }

        CrewDataList = new CrewData[crewList.Count];
        Debug.Log("Saving " + crewList.Count + " crew.");
        for (int i = 0; i < crewList.Count; i++)
        {
            CrewDataList[i] = new CrewData();
            CrewDataList[i].AvatarAsString = crewList[i].Archetype.ToString();
            CrewDataList[i].IsMale = crewList[i].Gender == eGender.Male;
            // Each crew member's traits are cloned for the same reason as the upgrades.
            CrewDataList[i].Traits = (eCrewTrait[])crewList[i].Traits.Clone();
            CrewDataList[i].LifeToGive = crewList[i].Brain.LifeSystem.LifeToGive;
            CrewDataList[i].Health = crewList[i].Health;
        }

        // Both stats are cloned before OnQuitContinue is called, so the saved copies hold the
        // values from before that call.
        SessionStats = MainScript.Main.StatTracking.SessionStats.Clone();
        SaveStats = MainScript.Main.StatTracking.SaveStats.Clone();

        MainScript.Main.StatTracking.OnQuitContinue();

        string path = Path.Combine(Application.persistentDataPath, "continue.sav");

        IFormatter formatter = new BinaryFormatter();
        // FileMode.Create replaces any earlier continue.sav. Serialising this object writes the
        // whole object graph, including every nested data class.
        Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
        formatter.Serialize(stream, this);
        stream.Close();
    }
}
