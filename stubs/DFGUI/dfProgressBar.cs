// Stand-in for DFGUI's dfProgressBar (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>A bar filled from MinValue to MaxValue.</summary>
public class dfProgressBar : dfControl
{
	float _value;

	public float MinValue = 0f;
	public float MaxValue = 1f;

	/// <summary>Kept between MinValue and MaxValue.</summary>
	public float Value
	{
		get { return _value; }
		set { _value = Mathf.Clamp(value, MinValue, MaxValue); }
	}
}
