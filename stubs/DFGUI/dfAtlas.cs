// Stand-in for DFGUI's dfAtlas (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A texture atlas: a list of named sprites and their sizes.</summary>
public class dfAtlas : MonoBehaviour
{
	/// <summary>One sprite in the atlas.</summary>
	public class ItemInfo
	{
		public string name;
		public Vector2 sizeInPixels;
	}

	public List<ItemInfo> items = new List<ItemInfo>();

	/// <summary>The sprite with this name, or null when the atlas has none.</summary>
	public ItemInfo this[string key]
	{
		get
		{
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].name == key)
					return items[i];
			}
			return null;
		}
	}
}
