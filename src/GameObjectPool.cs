using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of one prefab, handed out by Get and given back by OnDie (through OwnedByPool).
/// Objects in use are kept in LiveList; spare ones wait switched off under the pool's parent.
/// </summary>
public class GameObjectPool
{
	private GameObject _prefab;
	private GameObject _parent;
	private List<GameObject> _freeList = new List<GameObject>();

	public List<GameObject> LiveList = new List<GameObject>();

	/// <summary>
	/// Creates count spare instances of prefab under parent.
	/// </summary>
	public void Init(GameObject prefab, int count, GameObject parent)
	{
		_prefab = prefab;
		_parent = parent;
		for (int i = 0; i < count; ++i)
		{
			_freeList.Add(Create());
		}
	}

	private GameObject Create()
	{
		GameObject go = Object.Instantiate(_prefab) as GameObject;
		go.SetActive(false);
		if (_parent != null)
		{
			go.transform.parent = _parent.transform;
		}
		OwnedByPool owned = go.GetComponent<OwnedByPool>();
		if (owned == null)
		{
			owned = go.AddComponent<OwnedByPool>();
		}
		owned.Owner = this;
		return go;
	}

	/// <summary>
	/// Hands out a spare instance, making a new one when none is left. The object comes back
	/// switched on and listed in LiveList.
	/// </summary>
	public GameObject Get()
	{
		GameObject go = null;
		// Spares destroyed along with their parent are skipped.
		while (go == null && _freeList.Count > 0)
		{
			go = _freeList[_freeList.Count - 1];
			_freeList.RemoveAt(_freeList.Count - 1);
		}
		if (go == null)
		{
			go = Create();
		}
		LiveList.Add(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Takes a live object back as a spare. It is left as it is (its death may still be playing);
	/// the owner switches it off when done.
	/// </summary>
	public void OnDie(GameObject go)
	{
		if (LiveList.Remove(go) && !_freeList.Contains(go))
		{
			_freeList.Add(go);
		}
	}

	/// <summary>
	/// Lets go of an object so Clear no longer destroys it and Get never hands it out again.
	/// </summary>
	public void AttemptUnlink(GameObject go)
	{
		LiveList.Remove(go);
		_freeList.Remove(go);
	}

	/// <summary>
	/// Destroys every object the pool still holds, live or spare.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < LiveList.Count; ++i)
		{
			if (LiveList[i] != null)
			{
				Object.Destroy(LiveList[i]);
			}
		}
		for (int i = 0; i < _freeList.Count; ++i)
		{
			if (_freeList[i] != null)
			{
				Object.Destroy(_freeList[i]);
			}
		}
		LiveList.Clear();
		_freeList.Clear();
	}
}
