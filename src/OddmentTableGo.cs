/*
 * Picks GameObjects at random by weight, where each entry's Oddment is its weight and _oddment
 * caches their sum so Pick needs one pass. Add and Remove keep that sum current, and Init rebuilds
 * it when Entries was filled by other means; in that case Init must run before Pick.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OddEntry
{
	public GameObject Item;
	public int Oddment;

	public OddEntry()
	{
		Item = null;
		Oddment = 0;
	}
	public OddEntry(GameObject item,int oddment)
	{
		Oddment=oddment;
		Item=item;
	}
}

[System.Serializable]
public class OddmentTableGo
{

	public List<OddEntry> Entries;
    private static readonly IEqualityComparer<GameObject> comparer = EqualityComparer<GameObject>.Default;

    protected int _oddment;
    
    public void Add(GameObject item, int oddment)
	{
		Entries.Add(new OddEntry(item, oddment));
		_oddment+=oddment;
	}
	public GameObject Pick()
	{
		// The roll becomes 1.._oddment, so with weights 2 and 3, rolls 1-2 return the first item
		// and rolls 3-5 the second.
		int pick=Random.Range(0,_oddment);
		pick++;
		int current = 0;
		foreach(OddEntry entry in Entries)
		{
			current+=entry.Oddment;
			if (current>=pick)
			{
				return entry.Item;
			}
		}
		return Entries[Entries.Count-1].Item;
	}

	public int Count
	{
		get{ return Entries.Count;}
	}

	public void Remove(GameObject item)
	{
		int index =-1;
		for (int i=0;i<Entries.Count;i++)
		{
            // Only the first matching entry is removed, and its weight is taken from the total.
            if (comparer.Equals(Entries[i].Item, item))
            {
                index = i;
                break;
            }
		}
		if (index < 0)
		{
			return;
		}
		int oddment=Entries[index].Oddment;
		Entries.RemoveAt(index);
		_oddment-=oddment;
	}

	public void Init()
	{
		_oddment = 0;
		foreach(OddEntry entry in Entries)
		{
			_oddment+=entry.Oddment;		
		}
	}
}
