/*
 * Checks Tween's easing curves and its time stepping. Each named curve is bound by reflection to
 * the TweenFunction delegate and must return the start value at time zero and start plus change at
 * the full duration. A Tween instance advances through Update, holds its destination once the
 * duration is spent, and counts a zero duration as already finished.
 */
using Xunit;

public class TweenTests
{
	public static TheoryData<string> Curves = new TheoryData<string>
	{
		"Linear", "QuadEaseOut", "BounceEaseOut", "BounceEaseIn", "EaseInCirc", "EaseOutCirc", "EaseInOutCirc",
		"EaseInExpo", "EaseOutExpo", "EaseInSine", "EaseOutSine", "EaseOutElastic"
	};

	[Theory]
	[MemberData(nameof(Curves))]
	public void CurveStartsAtFromAndEndsAtTo(string name)
	{
		var curve = (Tween.TweenFunction)System.Delegate.CreateDelegate(typeof(Tween.TweenFunction), typeof(Tween).GetMethod(name));
		// The arguments are time, start, change and duration, so the curve gives 3 at t=0 and 3 +
		// (-5) = -2 at t=2.
		Assert.Equal(3f, curve(0f, 3f, -5f, 2f), 4);
		Assert.Equal(-2f, curve(2f, 3f, -5f, 2f), 4);
	}

	[Fact]
	public void TweenRunsItsDurationThenHoldsTheDestination()
	{
		var tween = new Tween(10f, 20f, 2f);
		Assert.False(tween.IsFinished());
		Assert.Equal(10f, tween.Value, 4);

		tween.Update(0.5f);
		// 12.5 is 10 + 10 × (0.5 / 2), which shows that the default curve is linear.
		Assert.Equal(12.5f, tween.Value, 4);
		Assert.Equal(1.5f, tween.RemainingTime, 4);
		Assert.False(tween.IsFinished());

		// Overshooting by 3.5 seconds clamps RemainingTime to zero and Value to exactly 20.
		tween.Update(5f);
		Assert.True(tween.IsFinished());
		Assert.Equal(0f, tween.RemainingTime);
		Assert.Equal(20f, tween.Value);

		// A tween of no duration is finished from the start and never divides by its zero duration.
		tween.Construct(0f, 7f, 0f, Tween.QuadEaseOut);
		Assert.True(tween.IsFinished());
		Assert.Equal(7f, tween.Value);
	}
}
