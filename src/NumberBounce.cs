/*
 * An animated number on a dfLabel. Go shows "-n" and launches it within ±EmitAngle of straight up;
 * gravity brings it back, it fades once it starts descending, and it is deactivated when it drops
 * below its start height. Float shows "+n" and rises while velocity and its push decay toward
 * zero; it fades after a short delay and is deactivated once opacity reaches zero. Both methods
 * reset all motion state, so the same label can be reused by calling either one again.
 */
using UnityEngine;

public class NumberBounce : MonoBehaviour
{
    private const float FloatOpacityDelay = 0.5f;

    enum eState
    {
        Fall,
        Float
    }

    eState _state = eState.Fall;

    dfLabel Component;
    public float EmitAngle = 0f;
    public Vector3 Direction = new Vector3(0, 1, 0);
    public float Speed = 10.0f;
    public float Gravity = 5.0f;
    bool _on = false;
    float _prevY;
    float _yLine;
    bool _isFalling = false;
    Vector3 _velocity;
    Vector3 _gravityVector;
    float _opacityDelay = 0;

    // Use this for initialization
    public void Awake ()
    {
        Component = GetComponent<dfLabel>();
    }
    
	// Use this for initialization
	void Start ()
    {
        // Go and Float both overwrite Direction, so this normalisation only matters before either
        // has run.
        Direction.Normalize();
}
	
	public void Go (Vector3 position, int number)
    {
        // Abs gives a single minus sign: both 5 and -5 display as "-5".
        string text = string.Format("-{0}", Mathf.Abs(number));
        Component.Text = text;
        Component.Position = position;
        if (Component.Opacity < 1.0f)
        {
            Component.Opacity = 1.0f;
        }
        // Rotating about Z tilts the launch within the label's 2D plane. For example, an EmitAngle
        // of 30 gives any heading up to 30 degrees either side of vertical.
        Direction = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-EmitAngle, EmitAngle)) * Vector3.up;
        _velocity = Direction * Speed;
        // The pull scales with the upward component of the launch. At 60 degrees from vertical,
        // Direction.y is 0.5 and the pull is half of Gravity.
        _gravityVector = new Vector3(0, -Gravity * Direction.y, 0);
        // The start height is also the line below which the fall ends.
        _yLine = Component.Position.y;
        _on = true;
        _prevY = _yLine;
        _isFalling = false;
        _state = eState.Fall;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(!_on)
        {
            return;
        }

        switch (_state)
        {
            case eState.Fall: UpdateFall(); break;
            case eState.Float: UpdateFloat(); break;
        }
    }

    void UpdateFloat()
    {
        Vector4 pos = Component.Position;
        pos.y += _velocity.y * Time.deltaTime;
        _velocity += _gravityVector * Time.deltaTime;
        // Both the push and the velocity lerp toward zero every frame, so the label slows to a
        // stop instead of returning. With Float's push of +1 on y, the extra acceleration is
        // upward.
        _gravityVector = Vector3.Lerp(_gravityVector, Vector3.zero, Time.deltaTime * 10f);
        _velocity = Vector3.Lerp(_velocity, Vector3.zero, Time.deltaTime * 8f);
        Component.Position = pos;

        _opacityDelay -= Time.deltaTime;
        // Fading starts only after _opacityDelay has run out.
        if(_opacityDelay <= 0)
        {
            Component.Opacity = Mathf.Lerp(Component.Opacity, 0, Time.deltaTime * 10f);
        }

        if(Component.Opacity <= 0)
        {
            _on = false;
            this.gameObject.SetActive(false);
            Component.Opacity = 0;
        }
    }

    void UpdateFall()
    {
        Vector4 pos = Component.Position;
        pos.y += _velocity.y * Time.deltaTime;
        // Lerp(0, v, t) equals v·t with t clamped to 1, so x moves 10·velocity.x per second.
        // Gravity never changes velocity.x.
        pos.x += Mathf.Lerp(0, _velocity.x, Time.deltaTime * 10f);
        _velocity += _gravityVector * Time.deltaTime;
        Component.Position = pos;

        // Apex detection: the first frame y drops below the previous frame's y, _isFalling latches
        // true and _prevY stops updating.
        if (!_isFalling && _prevY > pos.y)
        {
            _isFalling = true;
        }
        else
        {
            _prevY = pos.y;
        }

        if (_isFalling)
        {
            Component.Opacity = Mathf.Lerp(Component.Opacity, 0, Time.deltaTime * 10f);
        }

        // The fall ends once the label is back below its start height.
        if (Component.Position.y < _yLine)
        {
            _on = false;
            Component.Opacity = 0;
            this.gameObject.SetActive(false);
        }
    }

    internal void Float(Vector3 position, int number)
    {
        // The number is shown as given after a plus sign, so 5 becomes "+5".
        string text = "+" + number.ToString();
        Component.Text = text;
        Component.Position = position;
        if (Component.Opacity < 1.0f)
        {
            Component.Opacity = 1.0f;
        }
        Direction = Vector3.up;
        _velocity = Direction * Speed;
        // The push is set to +1 on y rather than scaled by Gravity.
        _gravityVector = new Vector3(0, Direction.y, 0);
        _yLine = Component.Position.y;
        _on = true;
        _prevY = _yLine;
        _isFalling = false;
        _state = eState.Float;
        _opacityDelay = FloatOpacityDelay;
    }
}
