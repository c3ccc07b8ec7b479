using UnityEngine;

/// <summary>
/// The choose-island screen: the hardness panel for the island under the cursor, the tablet shelf,
/// the treasure icon put over islands that still hold treasure, and the height of the links drawn
/// between islands.
/// </summary>
public class ScreenChooseIsland : MonoBehaviour
{
	public dfControl Control;
	public UIHardnessPanel HardnessPanel;
	public dfControl Shelf;
	public GameObject PrefabTreasureIcon;
	public float LinkHeight = 0.1f;
}
