/*
 * Moves one spike of a MoveMulti Blocker vertically relative to its locator's height. The offset
 * is the tween value times the spike height, applied after a short random delay. Assigning Tween
 * re-rolls that delay, from 0 to 0.15 s, so spikes start out of step.
 */
using UnityEngine;

[System.Serializable]
public class LogSpike
{
    private Tween _tween;
    /// <summary>
    /// The setter resets the delay. The Blocker's new open or close tween starts after a fresh
    /// stagger.
    /// </summary>
    public Tween Tween { get { return _tween; } set { _tween = value; ResetDelay(); } }
    private float _height;
    private float _delay;

    private GameObject _spike;
    private GameObject _locator;

    public LogSpike(GameObject spike, GameObject locator, float height)
    {
        _spike = spike;
        _height = height;
        _locator = locator;

        ResetDelay();
    }

    public void ResetDelay()
    {
        _delay = UnityEngine.Random.value * 0.15f;
    }

    public void OpenInstant()
    {
        var p = _spike.transform.position;
        // The fully open pose places the spike _height below the locator, which matches a tween
        // value of 1.
        p.y = _locator.transform.position.y + 1 * -_height;
        _spike.transform.position = p;
    }

    public void Update()
    {
        // The delay counts down each call. The tween is not touched until the delay is used up.
        _delay -= Time.deltaTime;
        if (_delay > 0)
        {
            return;
        }

        _tween.Update(Time.deltaTime);
        var pos = _spike.transform.position;
        // A value of 0 puts the spike at the locator's height, and 1 puts it _height below. With a
        // height of 5 and a value of 0.4, the spike sits 2 units below.
        pos.y = _locator.transform.position.y + _tween.Value * -_height;
        _spike.transform.position = pos;
    }
}
