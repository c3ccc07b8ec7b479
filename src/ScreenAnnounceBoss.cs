using UnityEngine;

/// <summary>
/// The banner that names the boss as a boss room starts.
/// </summary>
public class ScreenAnnounceBoss : MonoBehaviour
{
	public dfControl Control;
	public dfControl Backing;
	public dfLabel BossName;
}
