/*
 * Fades a dfPanel's background alpha in from 0 up to 181 and back out, driven by a Tween that
 * UpdateBackPanel must advance each frame; BackPanelFadeIn has to run first, since it sets the
 * panel and the tween that the other members read.
 */
using UnityEngine;

public class StateMenuParent {
    public bool IsExiting {
        get { return _exiting; }
    }

    public bool IsExitTransitionDone {
        get { return _transTween01.Value == 0f && IsExiting; }
    }

    public void BackPanelFadeIn(dfPanel backpanel) {
        _backpanel = backpanel;
        _backpanelOriginalAlpha = 181;
        _backpanel.BackgroundColor = new Color32(
            _backpanel.BackgroundColor.r,
            _backpanel.BackgroundColor.g,
            _backpanel.BackgroundColor.b,
            0
            );
        _transTween01 = new Tween(0f, 1f, _inTime, Tween.EaseOutCirc);
        _exiting = false;
    }

    public void UpdateBackPanel() {
        _transTween01.Update(Time.deltaTime);
        _backpanel.BackgroundColor = new Color32(
            _backpanel.BackgroundColor.r,
            _backpanel.BackgroundColor.g,
            _backpanel.BackgroundColor.b,
            (byte)(_transTween01.Value * _backpanelOriginalAlpha)
            );
    }

    public void BackPanelFadeOut() {
        // Starts from the current value so an interrupted fade-in reverses smoothly, with the time
        // scaled by that value: at 0.5 the fade-out gets 0.3 * 0.5 = 0.15.
        _transTween01 = new Tween(_transTween01.Value, 0f, _outTime * _transTween01.Value, Tween.EaseInCirc);
        _exiting = true;
    }

    internal Tween _transTween01;
    internal dfPanel _backpanel;
    internal int _backpanelOriginalAlpha;
    internal bool _exiting = false;
    internal float _inTime = 1f;
    internal float _outTime = 0.3f;
}
