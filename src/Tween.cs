/*
 * Tracks elapsed time against a fixed duration and maps it through an easing curve to a value
 * between two numbers. Update advances the clock, clamped at the duration. Value passes the
 * elapsed time, the start, the change (to minus from) and the duration to the chosen curve, and
 * returns the destination itself once the clock reaches the end. Construct resets every field, so
 * one instance can be reused instead of allocated. The static curves match TweenFunction and can
 * be passed in directly.
 */
using UnityEngine;

/// <summary>
/// Moves a value from one number to another over a duration, shaped by an easing function.
/// The easing functions follow Penner's form (t, b, c, d): time so far, start value, change in
/// value and duration. Without a function the value moves linearly.
/// </summary>
public class Tween
{
    /// <summary>
    /// Value calls this only while t is below d, so a curve need not land exactly on b + c at the
    /// end.
    /// </summary>
    public delegate float TweenFunction(float t, float b, float c, float d);

    float _from;
    float _to;
    float _duration;
    float _time;
    TweenFunction _function;

    public Tween(float from, float to, float duration, TweenFunction function = null)
    {
        Construct(from, to, duration, function);
    }

    /// <summary>
    /// Restarts this tween with new values, as a new Tween would.
    /// </summary>
    public void Construct(float from, float to, float duration, TweenFunction function = null)
    {
        _from = from;
        _to = to;
        _duration = duration;
        // Zeroing the clock is what makes a reused tween start over.
        _time = 0f;
        // A null function falls back to Linear, so Value never calls a null delegate.
        _function = function ?? Linear;
    }

    public void Update(float deltaTime)
    {
        // Clamping keeps RemainingTime at zero or above and keeps IsFinished true once it is
        // reached.
        _time = Mathf.Min(_time + deltaTime, _duration);
    }

    /// <summary>
    /// The eased value; exactly the destination once finished.
    /// </summary>
    public float Value
    {
        get
        {
            // Checked first so a zero duration, as in new Tween(0, 0, 0), gives the destination
            // without the curve dividing by zero.
            if (IsFinished()) return _to;
            // Example with Linear: going from 2 to 8 over 1 second, at 0.5 seconds this gives 6 *
            // 0.5 / 1 + 2 = 5.
            return _function(_time, _from, _to - _from, _duration);
        }
    }

    public bool IsFinished()
    {
        return _time >= _duration;
    }

    public float RemainingTime
    {
        get { return _duration - _time; }
    }

    public float Destination
    {
        get { return _to; }
    }

    public static float Linear(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }

    public static float QuadEaseOut(float t, float b, float c, float d)
    {
        // Normalised to 0..1; at halfway, -c * 0.5 * (-1.5) gives three quarters of the change.
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    public static float BounceEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        // Four parabolic segments split at 1, 2 and 2.5 out of 2.75; each later segment dips less
        // below the end value (0.75, 0.9375, 0.984375 of the change).
        if (t < 1f / 2.75f)
        {
            return c * (7.5625f * t * t) + b;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }

    public static float BounceEaseIn(float t, float b, float c, float d)
    {
        // Mirrors the ease-out in both time and value: at t = 0 the inner call sees d and returns
        // c, so the result is b.
        return c - BounceEaseOut(d - t, 0f, c, d) + b;
    }

    public static float EaseInCirc(float t, float b, float c, float d)
    {
        t /= d;
        return -c * (Mathf.Sqrt(1f - t * t) - 1f) + b;
    }

    public static float EaseOutCirc(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return c * Mathf.Sqrt(1f - t * t) + b;
    }

    public static float EaseInOutCirc(float t, float b, float c, float d)
    {
        // t is scaled to 0..2 so each half of the duration runs one circular quarter.
        t /= d / 2f;
        if (t < 1f)
        {
            return -c / 2f * (Mathf.Sqrt(1f - t * t) - 1f) + b;
        }
        t -= 2f;
        return c / 2f * (Mathf.Sqrt(1f - t * t) + 1f) + b;
    }

    public static float EaseInExpo(float t, float b, float c, float d)
    {
        // Without this case, t = 0 would give b plus about a thousandth of c, since 2 to the -10
        // is not zero.
        return (t == 0f) ? b : c * Mathf.Pow(2f, 10f * (t / d - 1f)) + b;
    }

    public static float EaseOutExpo(float t, float b, float c, float d)
    {
        // Likewise, at t = d the formula alone would stop just short of b + c.
        return (t == d) ? b + c : c * (-Mathf.Pow(2f, -10f * t / d) + 1f) + b;
    }

    public static float EaseInSine(float t, float b, float c, float d)
    {
        return -c * Mathf.Cos(t / d * (Mathf.PI / 2f)) + c + b;
    }

    public static float EaseOutSine(float t, float b, float c, float d)
    {
        return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
    }

    public static float EaseOutElastic(float t, float b, float c, float d)
    {
        // The exact ends are returned directly, here and just below at t = 1.
        if (t == 0f) return b;
        t /= d;
        if (t == 1f) return b + c;
        // The oscillation period is three tenths of the duration, and its size shrinks by 2 to the
        // power -10t.
        float p = d * 0.3f;
        float s = p / 4f;
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
    }
}
