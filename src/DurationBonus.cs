using UnityEngine;

/// <summary>
/// Slides in a short notice when an item with a lasting effect is used, and slides it out again
/// after DisplayDuration seconds.
/// </summary>
public class DurationBonus : MonoBehaviour
{
	public UISlideIn SlideIn;
	public dfLabel Notice;
	public float DisplayDuration = 3.0f;

	/// <summary>
	/// Seconds left on screen; below zero when no notice is showing.
	/// </summary>
	private float _seconds = -1.0f;

	public void TriggerDurationNotice(string notice)
	{
		Notice.Text = notice;
		_seconds = DisplayDuration;
		SlideIn.MoveOnScreen();
	}

	void Update()
	{
		if (_seconds < 0.0f)
		{
			return;
		}

		_seconds -= Time.deltaTime;
		if (_seconds < 0.0f)
		{
			SlideIn.MoveOffScreen();
		}
	}
}
