/*
 * Slides a UI control up into place while fading it in, and reverses both to hide it, using two
 * separate tweens. TurnOn and TurnOff only start the tweens. Update must be called each frame to
 * apply the position and opacity, and it disables the control once the fade-out ends.
 */
using UnityEngine;

public class TransistionFadeY
{
    // Hardcoded
    const float     _controlYDiff      = 150.0f;

    Tween           _controlTweenMove  = new Tween(0,0,0);
    Tween           _controlTweenFade  = new Tween(0,0,0);

    dfControl       _control;
    /// <summary>
    /// Resting y captured in the constructor. Every position write is measured from this value.
    /// </summary>
    float           _controlYOriginal;
    float           _moveTime;
    float           _fadeTime;

    public TransistionFadeY(dfControl control, float fadeTime, float moveTime)
    {
        _control          = control;
        _controlYOriginal = _control.Position.y;
        _moveTime         = moveTime;
        _fadeTime         = fadeTime;
    }

    public bool IsFinishedAndOut
    {
        // True only after a fade towards 0 has finished. A finished fade-in does not count.
        get { return _controlTweenFade.IsFinished() && _controlTweenFade.Destination == 0.0f; }
    }
    public void Update()
    {
        if (_control.enabled)
        {
            _controlTweenMove.Update(Time.deltaTime);
            _controlTweenFade.Update(Time.deltaTime);
            // The y value is original - 150 + 150 × move. For example, move 0 gives 150 below
            // rest, 0.5 gives 75 below, and 1 gives the resting position.
            _control.Position = new Vector3(_control.Position.x, ((_controlYOriginal - _controlYDiff) + (_controlYDiff * _controlTweenMove.Value)), _control.Position.z);
            _control.Opacity  = _controlTweenFade.Value;

            // The control is disabled and put back at its resting y, so later Updates skip it
            // until TurnOn enables it again.
            if(_controlTweenFade.IsFinished() && _controlTweenFade.Destination == 0.0f)
            {
                _control.enabled  = false;
                _control.Position = new Vector3(_control.Position.x, _controlYOriginal, _control.Position.z);
            }
        }
    }

    public void TurnOn()
    {
        _control.enabled = true;
        // The control is snapped to the hidden offset before the tweens start.
        _control.Position = new Vector3(_control.Position.x, _controlYOriginal - _controlYDiff, _control.Position.z);
        _controlTweenMove = new Tween(_controlTweenMove.Value, 1.0f, _moveTime, Tween.EaseOutCirc);
        // Both tweens start from the move tween's current value, so the fade-in begins at that
        // opacity.
        _controlTweenFade = new Tween(_controlTweenMove.Value, 1.0f, _fadeTime, Tween.EaseOutCirc);
    }

    public void TurnOff()
    {
        _controlTweenMove = new Tween(_controlTweenMove.Value, 0f, _moveTime, Tween.EaseInCirc);
        // The fade-out also starts from the move tween's value, not from the fade tween's.
        _controlTweenFade = new Tween(_controlTweenMove.Value, 0f, _fadeTime, Tween.EaseInCirc);
    }

    internal void ResetPosition()
    {
        _control.Position = new Vector3(_control.Position.x, _controlYOriginal, _control.Position.z);
    }

}
