/*
 * Slides a UI logo between its scene position and a point Distance above it, then optionally bobs
 * it. Awake records both points and parks the logo at the upper one. Trigger eases the logo down
 * after an optional delay, and TriggerReverse eases it up from wherever it is. Update runs the
 * state machine and advances the shared tween by frame time. Hold has no case in Update, so the
 * logo stays where it is.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
    public bool Bob;
    public dfSprite _sprite;

    public float BobSpeed = 0.9f;
    public float BobDistance = 0.02f;

    public float Distance = 1.5f;

    Vector3 _startPos;
    Vector3 _endPos;
    Tween _inTween;

    Vector3 _catchUp;
    Vector3 _startWarp;
    Vector3 _endWarp;

    eState _state = eState.HoldOffScreen;

    float _wait;

    public dfSprite Sprite { get { if (_sprite == null) { _sprite = GetComponent<dfSprite>(); } return _sprite; } set { _sprite = value; } }

    public enum eState
    {
        HoldOffScreen,
        Wait,
        WaitReverse,
        BringOnScreen,
        BringOffScreen,
        Bob,
        Hold
    }

    void Awake()
    {
        // _startPos is the resting position and _endPos the parked one above it. With Distance 1.5
        // the logo starts 1.5 units higher.
        _startPos = gameObject.transform.position;
        _endPos = gameObject.transform.position + (Vector3.up * Distance);
        gameObject.transform.position = _endPos;
        Sprite = GetComponent<dfSprite>();
    }

    // Update is called once per frame
    void Update()
    {
        switch(_state)
        {
            case eState.HoldOffScreen:
                gameObject.transform.position = _endPos;
                break;

            case eState.Wait:
                {
                    gameObject.transform.position = _endPos;
                    _wait -= Time.deltaTime;
                    // Any time past zero is discarded, and the slide begins on the next frame.
                    if(_wait <= 0.0f)
                    {
                        _state = eState.BringOnScreen;
                    }
                }
                break;

            case eState.WaitReverse:
                {
                    _wait -= Time.deltaTime;
                    if(_wait <= 0.0f)
                    {
                        _state = eState.BringOffScreen;
                    }
                }
                break;

            case eState.BringOffScreen:
                {
                    _inTween.Update(Time.deltaTime);
                    float value = _inTween.Value;
                    gameObject.transform.position = Vector3.Lerp(_startWarp, _endWarp, value);
                    if(_inTween.IsFinished())
                    {
                        // After sliding off, the logo holds where it stopped, even when Bob is set,
                        // so it stays off screen.
                        _state = eState.Hold;
                    }
                }
                break;

            case eState.BringOnScreen:
                {
                    _inTween.Update(Time.deltaTime);
                    float value = _inTween.Value;
                    // Moves from the parked point down to the resting point, so a tween value of 0
                    // is parked and 1 is at rest.
                    gameObject.transform.position = Vector3.Lerp(_endPos, _startPos, value);
                    if(_inTween.IsFinished())
                    {
                        if( Bob )
                        {
                            _catchUp = gameObject.transform.position;
                            _state = eState.Bob;
                        }
                        else
                            _state = eState.Hold;
                    }
                }
                break;

            case eState.Bob:
                {
                    // Calculates our Sine coefficient
                    float bob = Mathf.Sin(Time.time * BobSpeed) * BobDistance;
                    
                    // Calculates our target position
                    _catchUp = _startPos + Vector3.up * bob;
                    
                    // Moves a portion of the way there based on our smoothing
                    gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, _catchUp, UnityEngine.Time.deltaTime * 5);
                }
                break;
        }
    }

    public void Trigger(float dur, float delay = 0f)
    {
        _inTween = new Tween(0f, 1f, dur, Tween.EaseOutSine);

        // Only an exact 0 skips the wait. A negative delay goes through Wait and ends on the next
        // frame.
        if(delay == 0.0f)
            _state = eState.BringOnScreen;
        else
        {
            _wait = delay;
            _state = eState.Wait;
        }
        // Snaps to the parked point, so a replay always starts from above, even mid-bob.
        gameObject.transform.position = _endPos;
    }

	public void TriggerReverse(float dur, float delay = 0f)
    {
        _inTween = new Tween(0f, 1f, dur, Tween.EaseOutSine);

		if(delay == 0.0f)
			_state = eState.BringOffScreen;
		else
		{
			_wait = delay;
			_state = eState.WaitReverse;
		}
		// Starts from the current position rather than _startPos, so reversing mid-bob or
		// mid-slide still moves up by exactly Distance.
		_startWarp = gameObject.transform.position;
		_endWarp =  gameObject.transform.position + (Vector3.up * Distance);
    }
}
