using UnityEngine;

/// <summary>
/// The pause menu: a title that pulses in scale and the list of options StatePause highlights.
/// </summary>
public class ScreenPause : MonoBehaviour
{
	public dfControl Control;
	public dfLabel PauseTitle;
	public dfLabel[] PauseOptions;
	public float ScaleAmount = 0.05f;
	public float ScaleSpeed = 4.0f;
}
