using UnityEngine;

/// <summary>
/// Scales a control toward zero or back to full size, relative to its full size, found from its size
/// when this effect was created and currentSize.
/// </summary>
public class ButtonScaleEffect
{
    dfControl _control;
    Vector2 _startSize;
    Tween _tween;

    /// <summary>
    /// currentSize lets a new effect continue from where a reversed one left off, for example from
    /// CurrentSize of the previous effect.
    /// </summary>
    public ButtonScaleEffect(dfControl button, float speed = 0.2f, ScaleDirection dir = ScaleDirection.Down, float currentSize = 1f)
    {
        _control = button;
        _startSize = currentSize > 0f ? _control.Size / currentSize : _control.Size;

        if(dir == ScaleDirection.Down)
        {
            _tween = new Tween(currentSize, 0, speed, Tween.BounceEaseIn);
        }
        else
        {
            _tween = new Tween(currentSize, 1, speed, Tween.BounceEaseOut);
        }

    }

    public void Update()
    {
        _tween.Update(Time.deltaTime);
        _control.Size = _startSize * _tween.Value;
    }

    public bool IsFinished
    {
        get { return _tween.IsFinished(); }        
    }

    public float CurrentSize
    {
        get { return _tween.Value; }
    }
}
