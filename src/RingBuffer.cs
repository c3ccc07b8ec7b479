/*
 * Creates Size copies of Prefab under a new child of the given parent, then hands them out in turn
 * and reuses the oldest once all are out. Init must run before Get, and Size must be above zero.
 */
using System;
using UnityEngine;


[Serializable]
public class RingBuffer
{
	public int Size;
	public GameObject Prefab;

    private GameObject _parent;
	private GameObject[] _ring;
	private int _index;

	public GameObject[] Items
	{
	    get { return _ring; }
	}

	public void Init(GameObject parent)
	{

        var go = new GameObject
        {
		    name = string.Format("{0}_ring", U.GenerateSlug(Prefab.name))
        };
	    go.transform.parent = parent.transform;
        _parent = go;

        _ring = new GameObject[Size];
		for (int i=0;i<Size;i++)
		{
			_ring[i]=GameObject.Instantiate<GameObject>(Prefab);
			_ring[i].transform.parent = this._parent.transform;
			_ring[i].name = string.Format("{0}_{1}", _ring[i].name, i);
		}
	}

	public GameObject Get()
	{
		GameObject ret = _ring[_index];
		// With Size 3, successive calls return items 0, 1, 2, 0 and so on.
		_index =(_index+1)%Size;
		return ret;
	}

}
