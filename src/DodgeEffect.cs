/*
 * Drives the shared dodge trail, which runs from a start point to a tracked object. Trigger moves
 * the trail to this object, sets its two end points and rebuilds it. After the delay, Update moves
 * the start point towards the tracked object at 40 units per second and rebuilds the trail every
 * frame. Once the two points meet, it switches off and parks the trail at ResetPosition.
 */
using UnityEngine;

public class DodgeEffect : MonoBehaviour
{
    enum eState
    {
        On,
        Off
    };
    eState _state = eState.Off;
    Vector3 _startPos;
    GameObject _track;
    float _delay;
    FlatTrail _flatTrail;

    public void Awake()
    {
        // Gets the trail from MainScript.Main in Awake, so that object must exist before this
        // component wakes.
        _flatTrail = MainScript.Main.DodgeTrail;
    }

    public void Trigger(Vector3 startPos, GameObject track, float delay)
    {
        _flatTrail.transform.position = this.gameObject.transform.position;

        _state = eState.On;
        _startPos = startPos;
        _track = track;
        _delay = delay;

        // The trail's end points are in its local space, so world positions are converted with
        // InverseTransformPoint.
        _flatTrail.StartPos = _flatTrail.transform.InverseTransformPoint(_track.gameObject.transform.position);
        _flatTrail.EndPos = _flatTrail.transform.InverseTransformPoint(_startPos);

        _flatTrail.Recreate();
    }

    public void Update()
    {
        if (_state == eState.Off)
        {
            return;
        }

        _delay -= Time.deltaTime;
        if (_delay <= 0.0f)
        {
            // Example: after the delay, a gap of 8 units closes in 0.2 seconds.
            _startPos = Vector3.MoveTowards(_startPos, _track.transform.position, Time.deltaTime * 40f);
            if (U.V3Equal(_startPos, _track.transform.position))
            {
                _state = eState.Off;
                _flatTrail.transform.position = ActorController.ResetPosition;
                return;
            }
        }

        _flatTrail.StartPos = _flatTrail.transform.InverseTransformPoint(_track.gameObject.transform.position);
        _flatTrail.EndPos = _flatTrail.transform.InverseTransformPoint(_startPos);
        _flatTrail.Recreate();
    }

    public void OnDrawGizmos()
    {
        if (_state == eState.Off)
        {
            return;
        }

        Gizmos.DrawLine(_startPos, _track.transform.position);
    }
}
