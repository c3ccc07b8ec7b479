// Stand-in for DFGUI's dfSlider (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>A value between MinValue and MaxValue in steps of StepSize.</summary>
public class dfSlider : dfControl
{
	float _value;

	public float MinValue = 0f;
	public float MaxValue = 1f;
	public float StepSize = 0.1f;

	/// <summary>Rounded to a whole number of steps and kept between MinValue and MaxValue.</summary>
	public float Value
	{
		get { return _value; }
		set
		{
			if (StepSize > 0f)
				value = Mathf.Round(value / StepSize) * StepSize;
			_value = Mathf.Clamp(value, MinValue, MaxValue);
		}
	}
}
