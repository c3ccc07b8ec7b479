/*
 * Plays a button press: the control jumps to initialScale times its size, then shrinks back along
 * an ease-in-expo tween.
 */
using UnityEngine;

public class ButtonPressEffect
{
    dfControl _control;
    Vector2 _diff, _startSize;
    Tween _tween;

    public ButtonPressEffect(dfControl button, float initialScale = 1.1f, float deflateTime = 0.2f)
    {
        _control = button;
        // With a 100x40 button and scale 1.1, _diff is 10x4. The size starts at 110x44 and tends
        // to 100x40 as the tween value falls from 1 to 0.
        _diff = button.Size * (initialScale - 1);
        _startSize = _control.Size;
        _control.Size = _control.Size * initialScale;
        _tween = new Tween(1, 0, deflateTime, Tween.EaseInExpo);
    }

    public void Update(float dt)
    {
        _tween.Update(dt);
        _control.Size = _startSize + _diff * _tween.Value;

        if (_tween.IsFinished())
        {
            _control.Size = _startSize;
        }
    }

    public bool IsFinished
    {
        get { return _tween.IsFinished(); }
    }

    /// <summary>
    /// Snaps the control back to its starting size without waiting for the tween to finish.
    /// </summary>
    internal void Finish()
    {
        _control.Size = _startSize;
    }
}
