/*
 * Slides a UI object between its scene position and a point MoveDistance away along x or y, using
 * a tween whose value runs from 0 at the scene position to 1 at the offset point. MoveOnScreen and
 * MoveOffScreen start eased tweens from the current value, so a slide can reverse midway, and
 * Update advances them each frame. The listener is told when an on-screen slide completes, or when
 * MoveOnScreen is called while already on screen.
 */
using UnityEngine;

public interface ISlideInListener
{
	void OnMoveOut();
}

/// <summary>
/// Moves a gameobject onto the screen when sent a message from another script.
/// Designed to use the gameobject's original position in the scene as a the point
/// that it slides to when sent MoveOnScreen. 
/// </summary>
public class UISlideIn : MonoBehaviour
{
	public ISlideInListener Listener { get; set; }

    public enum eDirection
    {
        Right, Up
    }

    public eDirection Direction;

    public float MoveDistance = 0.9f;

    public float TransTime = 1.0f;

    /// <summary>
    /// Tween value 0 means the stored scene position and 1 means fully offset by MoveDistance.
    /// </summary>
    Tween _tween = new Tween(0f, 0f, 0);

    public bool IsOffScreen { get { return _state == eState.OffScreen; } }

    public bool IsOut { get { return _state == eState.OnScreen; } }

    public bool IsMovingOut { get { return _state == eState.MovingOnScreen; } }

    public eState State { get { return _state; } set { _state = value; } }

    Vector3 _originalPos;

    float _currentTime;

    float _previousTime;

    public bool IgnorePause;

    public eState _state = eState.OffScreen;

    public void Start()
    {
        // Records the scene position as the base for every offset and starts hidden.
        _originalPos = transform.position;
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        // Hidden until now: the real-time delta starts from this reactivation.
        _previousTime = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;

        // Ignores time scale when IgnorePause is set; the delta is measured from the previous frame
        // or from reactivation.
        if (IgnorePause)
        {
            _currentTime = Time.realtimeSinceStartup;
            // Check to make sure we're always getting the correct delta time when compensating for the timeScale value
            deltaTime = _currentTime - _previousTime;
            _previousTime = _currentTime;
        }

        switch (_state)
        {
            case eState.OffScreen:
                break;
            case eState.OnScreen:
                break;
            case eState.MovingOffScreen:
                _tween.Update(deltaTime);

                if (Direction == eDirection.Right)
                {
                    transform.position = _originalPos + new Vector3(MoveDistance * _tween.Value, 0, 0);
                }
                else
                {
                    transform.position = _originalPos + new Vector3(0, MoveDistance * _tween.Value, 0);
                }

                if (_tween.IsFinished())
                {
                    // The object is deactivated once it is fully back at the base position.
                    gameObject.SetActive(false);
                    _state = eState.OffScreen;
                }
                break;
            case eState.MovingOnScreen:
                _tween.Update(deltaTime);
                if (Direction == eDirection.Right)
                {
                    transform.position = _originalPos + new Vector3(MoveDistance * _tween.Value, 0, 0);
                }
                else
                {
                    transform.position = _originalPos + new Vector3(0, MoveDistance * _tween.Value, 0);
                }
                if (_tween.IsFinished())
                {
                    _state = eState.OnScreen;
                    if (Listener != null)
                    {
                        Listener.OnMoveOut();
                    }
                }
                break;
        }
    }

    public void MoveOffScreen()
    {
        _state = eState.MovingOffScreen;
        // The duration scales with the distance left. From a value of 0.6 with TransTime 1, the
        // slide takes 0.6 seconds.
        _tween = 
            new Tween(_tween.Value, 0.0f, 
                      _tween.Value * TransTime, Tween.EaseInCirc);
    }

    public void MoveOffScreenNow()
    {
        _state = eState.OffScreen;
        transform.position = _originalPos;
        // Zeroes the tween so the next MoveOnScreen starts from value 0.
        _tween.Construct(0f, 0f, 0, Tween.Linear);
    }

    public void MoveOnScreen()
    {
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        if (_state == eState.OnScreen)
        {
            if (Listener != null)
            {
                Listener.OnMoveOut();
            }
        }

        // The duration covers only the remaining part. From a value of 0.6 with TransTime 1, the
        // slide takes 0.4 seconds.
        _state = eState.MovingOnScreen;
        _tween = 
            new Tween(_tween.Value, 1.0f, 
                      TransTime - (_tween.Value) * TransTime, Tween.EaseOutCirc);
    }

	public void OnDrawGizmosSelected() {
        // In the editor, draws the start point, the offset point and the line between them.
        Gizmos.DrawWireSphere(transform.position, .1f);
        if (Direction == eDirection.Right)
        {
            Gizmos.DrawWireSphere(transform.position + new Vector3(MoveDistance, 0, 0), .1f);
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(MoveDistance, 0, 0));
        }
        else if (Direction == eDirection.Up)
        {
            Gizmos.DrawWireSphere(transform.position + new Vector3(0, MoveDistance, 0), .1f);
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, MoveDistance, 0));
        }
    }

    public enum eState
    {
        MovingOnScreen,
        MovingOffScreen,
        OffScreen, OnScreen
    };
}
