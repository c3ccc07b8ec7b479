using UnityEngine;

/// <summary>
/// The controls screen: a keyboard layout and a gamepad layout, one shown at a time.
/// </summary>
public class ScreenControls : MonoBehaviour
{
	public dfControl Control;
	public dfControl ControlsKeyboard;
	public dfControl ControlsXboxOne;
	public dfLabel GamepadRecommended;
}
