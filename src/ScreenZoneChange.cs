/*
 * Holds the zone-change screen's control and its text label.
 */
using UnityEngine;

public class ScreenZoneChange : MonoBehaviour
{
	public dfControl Control;
	public dfLabel Text;
}
