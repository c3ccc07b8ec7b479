using UnityEngine;

/// <summary>
/// The island map screen. StateMap builds the tiles under MapParent (panned through
/// MapParentScroll), places icons from PrefabMapIcon and fills the legend rows in KeyEntryList.
/// </summary>
public class ScreenMap : MonoBehaviour
{
	/// <summary>
	/// One legend row: the localised name and the found/total count beside it.
	/// </summary>
	[System.Serializable]
	public class KeyEntry
	{
		public dfLabel Label;
		public dfLabel Count;
	}

	public dfControl Control;
	public dfControl Foreground;
	public dfControl MapParent;
	public dfControl MapParentScroll;
	public dfControl CenterLocator;
	public dfControl TopLeft;
	public dfControl BottomRight;
	public dfAtlas MapTextureAtlas;
	public MapIcon PrefabMapIcon;
	public KeyEntry[] KeyEntryList;
	public float HexSize = 64.0f;
	public float HexPlacementConstant = 64.0f;
	public int RotationOffset;
	/// <summary>Space between a legend label and its count.</summary>
	public float LabelPadding = 8.0f;

	public StateMap MapState { get; set; }
	public Vector3 OriginalMapParentPos { get; set; }

	void Awake()
	{
		OriginalMapParentPos = MapParent.Position;
	}

	/// <summary>
	/// Horizontal shift that puts the middle of minX..maxX on the centre locator.
	/// </summary>
	public float GetXDiff(float minX, float maxX)
	{
		return CenterLocator.transform.position.x - (minX + maxX) / 2;
	}

	/// <summary>
	/// Vertical shift that puts the middle of minY..maxY on the centre locator.
	/// </summary>
	public float GetYDiff(float minY, float maxY)
	{
		return CenterLocator.transform.position.y - (minY + maxY) / 2;
	}

	/// <summary>
	/// Puts a legend row's count just after its label's text.
	/// </summary>
	public void PositionLabel(int index)
	{
		KeyEntry entry = KeyEntryList[index];
		Vector3 pos = entry.Count.RelativePosition;
		pos.x = entry.Label.RelativePosition.x + entry.Label.Width + LabelPadding;
		entry.Count.RelativePosition = pos;
	}
}
