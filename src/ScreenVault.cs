using UnityEngine;

/// <summary>
/// References for the treasure vault screen, plus static label baselines shared by all
/// StateMenuVault instances.
/// </summary>
public class ScreenVault : MonoBehaviour
{
    public dfControl Control;
	public dfPanel Backing;
	public dfLabel DiscoveredLabel;
	public dfLabel DiscoveredValue;
	public UITreasureCollection[] CollectionList;

	public static float LabelPosY;
	public static float ValuePosY;
	public static bool FirstTime = true;
}
