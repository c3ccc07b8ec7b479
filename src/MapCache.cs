using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds one list per kind of map object (crew, tablets, doors, locks, trees, keys); Clear creates
/// every list, so none is null after construction.
/// </summary>
public class MapCache
{
    public MapCache()
    {
        // Clear builds the empty lists that the Add methods rely on.
        Clear();
    }

    public List<TabletScript> TempTabletList { get; set; }
    public List<CrewStats> TempCrewStatsList { get; set; }
    public List<StoneDoor> TempDoorList { get; set; }
    public List<CrewLock> TempLockList { get; set; }
    public List<HealingTree> TempTreeList { get; set; }
    public List<KeyScript> TempKeyList { get; set; }

    /// <summary>
    /// Each list is replaced with a new empty one rather than emptied, so any list reference taken
    /// earlier keeps its old contents.
    /// </summary>
    public void Clear()
    {
        TempTabletList = new List<TabletScript>();
        TempCrewStatsList = new List<CrewStats>();
        TempDoorList = new List<StoneDoor>();
        TempLockList = new List<CrewLock>();
        TempTreeList = new List<HealingTree>();
        TempKeyList = new List<KeyScript>();
    }

    /// <summary>
    /// The Contains check makes adding the same object twice a no-op; it scans the whole list, so
    /// each add gets slower as the list grows.
    /// </summary>
    internal void AddCrew(CrewStats crewStats)
    {
        if (!TempCrewStatsList.Contains(crewStats)) TempCrewStatsList.Add(crewStats);
    }

    public void AddDoor(StoneDoor door)
    {
        if (!TempDoorList.Contains(door)) TempDoorList.Add(door);
    }

    public void AddLock(CrewLock l)
    {
        if (!TempLockList.Contains(l)) TempLockList.Add(l);
    }

    public void AddKey(KeyScript key)
    {
        if (!TempKeyList.Contains(key)) TempKeyList.Add(key);
    }

    public void DebugPrint()
    {
        Debug.Log(String.Format("Map Cache Stats: CREW: {0} TABLETS {1} DOOR {2} TREE {3} KEY {4}",TempCrewStatsList.Count, TempTabletList.Count, TempDoorList.Count, TempTreeList.Count, TempKeyList.Count));
    }

    /// <summary>
    /// This method has no duplicate check, so adding the same tree twice stores it twice.
    /// </summary>
    public void AddTree(HealingTree healingTree)
    {
        TempTreeList.Add(healingTree);
    }
}
