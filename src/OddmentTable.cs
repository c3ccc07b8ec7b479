using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A weighted random table: each item is picked with a chance of its oddment over the sum of all
/// oddments. The generic sibling of OddmentTableGo, picking the same way.
/// </summary>
public class OddmentTable<T>
{
	List<T> _items = new List<T>();
	List<int> _oddments = new List<int>();

	protected int _oddment;

	public void Add(T item, int oddment)
	{
		_items.Add(item);
		_oddments.Add(oddment);
		_oddment += oddment;
	}

	public T Pick()
	{
		int pick = Random.Range(0, _oddment);
		pick++;
		int current = 0;
		for (int i = 0; i < _items.Count; i++)
		{
			current += _oddments[i];
			if (current >= pick)
			{
				return _items[i];
			}
		}
		return _items[_items.Count - 1];
	}
}
