/*
 * Tracks the player's run through a fixed sequence of six zones and the 15-square board of the
 * current zone. The Zone property maps to an index into that sequence, and MoveToNextZone advances
 * it, awards zone trophies and rebuilds the board. InitRandomZone generates the squares and
 * spreads treasure using the TreasureTracker given to the constructor. Position indexes the board
 * and must stay between 0 and 14 for Current and IsBoss.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JourneyData
{
    public const int NumIslands = 15;
    const int ZoneNumber = 6;
	private int _zoneIndex;
    private eZone[] _zoneProgression = new eZone[ZoneNumber];
	public int NumberOfIslandsPlayed;
    private TreasureTracker _treasureTracker;
    public bool BossTablet = false;
	
	public JourneyData(TreasureTracker treasure)
	{
        CompletedTutorialOnceThisSession = false;
        _treasureTracker = treasure;
		_zoneIndex = 0;
		
        // The progression must be filled before Zone is set, because the setter searches this
        // array.
        InitRandomZomeProgression();
		
        Zone = eZone.Tutorial;	
        InitRandomZone(_treasureTracker, Zone);
	}

	public int Position { get; set; }
    public BoardSquareData[] ListOfBoardSquares { get; set; }
	public eZone Zone 
	{ 
	    get
	    {
            return _zoneProgression[_zoneIndex];
	    }
	    set
	    {
            // Linear search. If the value is not in the progression the index stays unchanged, and
            // if it appeared twice the last match would win.
            for(int i=0;i<ZoneNumber;i++)
            {
                if( _zoneProgression[i] == value )
                {
                    _zoneIndex = i;
                }
            }
	    }
	}
	public bool CompletedTutorialOnceThisSession { get; set; }
    
    public void MoveToNextZone()
    {
		// Leaving the tutorial only moves to index 1 (Jungle) and returns, so Position and the
		// board stay as they were and no trophy is awarded.
		if(_zoneIndex == 0)
		{
			Debug.Log("Setting zone index to 0 because thinking we're in the tutorial zone");
			_zoneIndex = 1;
			return;
		}
		
		// Move to next zone
        int zoneIndex = _zoneIndex;
        eZone zoneValue = Zone;
        _zoneIndex++;
        Debug.Log("Previous zone was " + zoneIndex + " " + zoneValue.ToString() + " new zone is " + _zoneIndex + " " + Zone.ToString());
		// The trophy is for the zone just left: reaching index 2 means Jungle at index 1 was
		// completed, and so on up to index 5 for Snow.
		if(_zoneIndex == 2)
		{
            MainScript.TrophyManager.AwardTrophy(eTrophy.CompleteZone1);
		}
		else if(_zoneIndex == 3)
		{
            MainScript.TrophyManager.AwardTrophy(eTrophy.CompleteZone2);
		}
		else if(_zoneIndex == 4)
		{
            MainScript.TrophyManager.AwardTrophy(eTrophy.CompleteZone3);
		}
		else if(_zoneIndex == 5)
		{
            MainScript.TrophyManager.AwardTrophy(eTrophy.CompleteZone4);
		}
			
        Position = 0;
        InitRandomZone(_treasureTracker, Zone);
    }
	
	private void InitRandomZomeProgression()
	{
		// For now make this hard coded so sequence doesn't change
		_zoneProgression[0] = eZone.Tutorial;
		_zoneProgression[1] = eZone.Jungle;
		_zoneProgression[2] = eZone.Desert;
		_zoneProgression[3] = eZone.Swamp;
		_zoneProgression[4] = eZone.Snow;
		_zoneProgression[5] = eZone.Atlantis;
	}

    // Called when a zone boss is defeated, unlocks the next zone
    public void OnZoneBossDefeated()
    {

        UserSettings u = MainScript.Main.UserSettings;
        // Mathf.Max keeps progress from going backwards. With ZoneUnlocked 4, beating the Desert
        // boss computes Max(4, 3) and leaves 4. Tutorial and Atlantis bosses change nothing.
        switch (Zone)
        {
            case eZone.Jungle:
                u.ZoneUnlocked = Mathf.Max(u.ZoneUnlocked, 2);
                break;

            case eZone.Desert:
                u.ZoneUnlocked = Mathf.Max(u.ZoneUnlocked, 3);
                break;

            case eZone.Swamp:
                u.ZoneUnlocked = Mathf.Max(u.ZoneUnlocked, 4);
                break;

            case eZone.Snow:
                u.ZoneUnlocked = Mathf.Max(u.ZoneUnlocked, 5);
                break;

            default:
                break;
        }
    }
	
	public void PrintProgression()
	{
		for(int i=0;i<ZoneNumber;i++)
		{
			Debug.Log(string.Format("{0} - {1}", i, _zoneProgression[i].ToString()));
		}
	}

    public void InitRandomZone(TreasureTracker treasure, eZone zone)
    {
        int treasureCount = 0;

        // Add x amount of treasure per zone - up to max amount and each can randomly fail
        int treasureLeft = treasure.TreasureLeft(zone);
        // Rolls stop at the first failure. Example: with 5 left, a max of 3 and a chance of 0.5,
        // rolls of 0.2 then 0.7 place one treasure.
        if (treasureLeft > 0)
        {
            int maxToTrySpawn = Mathf.Min(treasureLeft, treasure.MaxTreasurePerZone);
            for (int i = 0; i < maxToTrySpawn; i++)
            {
                // Random.value can return exactly 1, so a chance of 1 always succeeds.
                if (UnityEngine.Random.value <= treasure.TreasureChancePerZone)
                {
                    treasureCount++;
                }
                else
                {
                    break; // break if not spawning because its likely to not spawn the rest
                }
            }
        }

        // init all islands as random
        ListOfBoardSquares = new BoardSquareData[JourneyData.NumIslands];
        for (int i = 0; i < (JourneyData.NumIslands); i++)
		{
            BoardSquareData b = BoardSquareData.CreateRandom();
            b.IslandRotation = UnityEngine.Random.value * 360f;

            // Square 0 becomes an easy, non-boss island, overriding what CreateRandom produced.
            if (i == 0) // first square is always an island
            {
                b.Type = eBoardSquare.Island;
                b.IslandHardness = eIslandHardness.Easy;
                b.Boss = false;
                if (zone == eZone.Tutorial)
                {
                    b.Tutorial = true;
                }
            }
            else if (i == 1) // second square is an easy island in the tutorial and the jungle
            {
                // Only the hardness is set here; the square's type stays as CreateRandom made it.
                if ((zone == eZone.Jungle) || (zone == eZone.Tutorial))
                {
                    b.IslandHardness = eIslandHardness.Easy;
                }
            }

            // 14 is hard-coded as NumIslands - 1, here and in the shuffle filter below, so
            // changing NumIslands means updating both places.
            if (i == 14) // last square is always the boss island
            {
                b.Type = eBoardSquare.Island;
                b.Boss = true;
            }

            ListOfBoardSquares[i] = b;
        }

        // Shuffle the order to give better variance, protect first and last squares (tutorial and boss islands)
        List<BoardSquareData> shuffle = new List<BoardSquareData>();
        for (int i = 0; i < ListOfBoardSquares.Length; i++)
        {
            // Only squares 1 to 13 are candidates, so the start and boss squares never get
            // treasure. The array keeps its generated order, and only this list is shuffled.
            if ((i > 0) && (i != 14))
            {
                shuffle.Add(ListOfBoardSquares[i]);
            }
        }
        U.Shuffle(shuffle);

        // Capped at the 13 candidates, so each one is incremented at most once per call.
        treasureCount = Mathf.Min(treasureCount, shuffle.Count);
        for (int i = 0; i < treasureCount; i++)
        {
            shuffle[i].TreasureAmount++;
        }
    }
    public void DebugPrint()
    {
        for (int i = 0; i < (JourneyData.NumIslands); i++)
        {
            if( ListOfBoardSquares[i].Type == eBoardSquare.Trap )
            {
                Debug.Log(string.Format("{0} Trap", i));
            }
            else
            {
                Debug.Log(string.Format("{0} Island, {1}, Boss {2}", i, ListOfBoardSquares[i].IslandHardness.ToString(), ListOfBoardSquares[i].Boss));
            }
        }
    }

    public BoardSquareData Current { get { return ListOfBoardSquares[Position]; } }

    public bool IsTutorial { get { return Position == 0 && Zone == eZone.Tutorial; } }
	
	public bool IsBoss { get { return Current.Boss; } } 

    /// <summary>
    /// Rebuilds the board for the current zone without resetting Position.
    /// </summary>
    internal void OnWarped()
    {
        InitRandomZone(_treasureTracker, Zone);
    }
}
