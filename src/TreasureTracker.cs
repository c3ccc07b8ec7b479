/*
 * Keeps the discovered state of 18 treasures, groups them into six collections of three, and fills
 * UITreasureCollection panels from that state. Treasure ids index _treasureList and also
 * UITreasureCollection.TreasurePixelSize, while slot indexes 0 to 2 pick a panel's Foregrounds.
 * DiscoverTreasure marks a single find and saves the whole set to user settings each time;
 * ApplyFoundTreasureData loads a saved set back.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureTracker
{
	private Treasure[] _treasureList = new Treasure[]
	{
		new Treasure("yeti_silhoutte", "yeti"),	    
		new Treasure("lantern_silhoutte", "lantern"),
		new Treasure("snow_man_silhoutte", "snow_man"),	    
		new Treasure("skull_silhoutte", "skull"),		
		new Treasure("cart_silhoutte", "cart"),	    	    
		new Treasure("shovel_silhoutte", "shovel"),
		new Treasure("crystal_silhoutte", "crystal"),	    
		new Treasure("ufo_silhoutte", "ufo"),		
		new Treasure("gillman_silhoutte", "gillman"),	    
		new Treasure("plant_monster_silhouette", "plant_monster"),
		new Treasure("fruit_silhoutte", "fruit"),		    
		new Treasure("totem_silhoutte", "totem"),
		new Treasure("frog_silhoutte", "frog"),	    	    
		new Treasure("mushroom_silhoutte", "mushroom"),
		new Treasure("gravestone_silhoutte", "gravestone"),		    
		new Treasure("anchor_silhoutte", "anchor"),
		new Treasure("boat_silhoutte", "boat"),    
		new Treasure("shark_silhoutte", "shark"),		    
	};

	/// <summary>
	/// Each row lists treasure ids; the row index is the collection index used by InitCollection
	/// and _collectionNames.
	/// </summary>
	private int[][] _collections = new int[][] {
		new int[] {0, 1, 2 },// yeti, lantern, snow man
		new int[] {3, 4, 5 },// skull, cart, shovel
		new int[] {6, 7, 8 },// crystal, UFO, gillman
		new int[] {9, 10, 11 },// plant monster, fruit, totem
		new int[] {12, 13, 14 }, // frog, mushroom, gravestone
		new int[] {15, 16, 17 }, // anchor, boat, shark
	};
	/// <summary>
	/// Localisation keys, one per row of _collections.
	/// </summary>
	private string[] _collectionNames = new string[] {
		"TREASURE_SET_00",
		"TREASURE_SET_01",
		"TREASURE_SET_02",
		"TREASURE_SET_03",
		"TREASURE_SET_04",
		"TREASURE_SET_05",
	};
	
	public int CollectionLength { get { return _collections.Length; } }
	
	/// <summary>
	/// Slot t shows treasure _collections[i][t], sized by that treasure id; e.g. collection 2 slot
	/// 1 is id 7 at 125 by 132 pixels. Undiscovered slots are hidden, so only found treasures show
	/// a foreground.
	/// </summary>
	internal void InitCollection(UITreasureCollection c, int i) {
		if (c.Label != null) {
			c.Label.Text = Localisation.Get(_collectionNames[i]);
		}
		for (int t = 0; t < _collections[i].Length; t++) {
			int id = _collections[i][t];
			Vector2 s = c.TreasurePixelSize[id];
			c.Foregrounds[t].Width = s.x;
			c.Foregrounds[t].Height = s.y;
			c.Foregrounds[t].SpriteName = _treasureList[id].IconFill;
			c.Foregrounds[t].gameObject.SetActive(_treasureList[id].Discovered);
		}
	}

	public int PercentDiscovered {
		get {
			return Mathf.CeilToInt(U.LerpF(IntDiscovered, 0, _treasureList.Length, 0, 100));
		}
	}

    public int IntDiscovered
    {
        // Derived from the undiscovered count, e.g. 5 left gives 18 - 5 = 13.
        get
        {
            var totalLeft = TotalTreasureLeft();
            var discovered = _treasureList.Length - totalLeft;
            return discovered;
        }
    }

	public bool CanPick() {
		for (int i = 0; i < _treasureList.Length; i++) {
			if (_treasureList[i].Discovered == false)
				return true;
		}
		return false;
	}

    public int TreasureLeft(eZone zone) 
    {
		var totalLeft = 0;

		for (int i = 0; i < _treasureList.Length; i++) {
			if (_treasureList[i].Discovered == false)
				totalLeft++;
		}

		return totalLeft;
	}

	public int TotalTreasureLeft() {
		int counter = 0;
		for (int i = 0; i < _treasureList.Length; i++) {
			if (_treasureList[i].Discovered == false)
				counter++;
		}
		return counter;
	}

	/// <summary>
	/// Returns the slot of id within its collection, e.g. id 10 is in collection 3 at slot 1; that
	/// slot is forced visible at opacity 0 even if not yet discovered, so the caller can fade it
	/// in. Returns -1 if no slot matches.
	/// </summary>
	public int FillCollectionForReveal(UITreasureCollection c, int id) {
		int collection = FindCollectionContaining(id);
		InitCollection(c, collection);

		for (int t = 0; t < _collections[collection].Length; t++) {
			if (_collections[collection][t] == id) {				
				Vector2 s = c.TreasurePixelSize[id];
				c.Foregrounds[t].Width = s.x;
				c.Foregrounds[t].Height = s.y;
				c.Foregrounds[t].gameObject.SetActive(true);
				c.Foregrounds[t].Opacity = 0f;
				return t;
			}
		}
		return -1;	
	}

	private int FindCollectionContaining(int id) {
		for (int i = 0; i < _collections.Length; i++) {
			for (int t = 0; t < _collections[i].Length; t++) {
				if (_collections[i][t] == id)
					return i;
			}			
		}
		return -1;
	}

	/// <summary>
	/// Saves a fresh bool snapshot of all 18 flags after setting this one, so stored settings match
	/// memory.
	/// </summary>
	internal void DiscoverTreasure(int p) {
		EASSteamController.Instance.IncrementCounter(eTrophyCount.TreasureAmount, 1);
		_treasureList[p].Discovered = true;
		MainScript.Main.UserSettings.TreasureFound = TreasureAsBoolArray();
		MainScript.Main.UserSettings.Save();
	}

	private bool[] TreasureAsBoolArray() {
		var data = new bool[_treasureList.Length];
		for (int i = 0; i < _treasureList.Length; i++) {
			data[i] = _treasureList[i].Discovered;
		}
		return data;
	}

    public void ApplyFoundTreasureData(bool[] data)
    {
        // data is indexed by treasure id and needs at least as many entries as _treasureList.
        for (int i = 0; i < _treasureList.Length; i++)
        {
			_treasureList[i].Discovered = data[i];
        }
    }

	public float TreasureChancePerZone { get; set; }

	public int MaxTreasurePerZone { get; set; }

	/// <summary>
	/// Ids of undiscovered treasures in ascending order; empty exactly when CanPick returns false.
	/// </summary>
	internal List<int> CreateAvailableTreasureList() {
		var list = new List<int>();
		for (int i = 0; i < _treasureList.Length; i++) {
			if (_treasureList[i].Discovered == false)
				list.Add(i);
		}
		return list;
	}
}
