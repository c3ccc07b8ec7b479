/// <summary>
/// Which way a ButtonScaleEffect scales: Down shrinks toward zero, Up grows back to full size.
/// </summary>
public enum ScaleDirection
{
    Down,
    Up
}
