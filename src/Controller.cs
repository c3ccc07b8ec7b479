/*
 * Combines gamepad and keyboard input into one controller. A static table maps reported joystick
 * names to control schemes, and Init or CheckForGamepadEngage picks a scheme and builds Axis
 * objects for the sticks, the d-pad and any analog triggers. Each Axis reads Input live, adding
 * gamepad and keyboard values, and UpdateFlicks turns those values into flick, repeat and release
 * flags that last until the next update. Update must run once per frame, after Init, so that Zoom,
 * RightAxisX, Rotation and the flags are current before menu and trigger properties read them.
 * Button properties query Input directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Controller
{
    /// <summary>
    /// One two-dimensional input (stick, d-pad or trigger) built from a scheme's axis names plus
    /// keyboard keys. It keeps the previous frame's values so it can detect edges.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// The declared order matters only as the tie-break order in GetCardinalAxis, where an
        /// earlier direction wins an equal angle.
        /// </summary>
        public enum eCardinalAxis
        {
            Up = 0,
            Down,
            Left,
            Right,
        }

        /// <summary>
        /// Seconds a direction must stay past FlickThreshold between repeat flags.
        /// </summary>
        const float FlickRepeatTime = 0.3f;
        /// <summary>
        /// Dead zone for flicks and releases: only values beyond ±0.1 count as pushed.
        /// </summary>
        const float FlickThreshold = 0.1f;

        private IControlScheme _scheme;
        /// <summary>
        /// Shared by every direction's repeat check, so switching from Up to Right while held
        /// carries the accumulated time over.
        /// </summary>
        private float _flickCounter;
        private float _prevAxisX, _prevAxisY;

        public bool FlickLeft
        {
            get;
            internal set;
        }

        public bool FlickRight
        {
            get;
            internal set;
        }

        public bool FlickUp
        {
            get;
            internal set;
        }

        public bool FlickDown
        {
            get;
            internal set;
        }

        public bool FlickUpRepeat
        {
            get;
            internal set;
        }

        public bool FlickDownRepeat
        {
            get;
            internal set;
        }

        public bool FlickLeftRepeat
        {
            get;
            internal set;
        }

        public bool FlickRightRepeat
        {
            get;
            internal set;
        }

        public bool ReleasedUp { get; internal set; }
        public bool ReleasedDown { get; internal set; }

        /// <summary>
        /// Uses zero, not FlickThreshold, so any non-zero reading, stick drift included, counts as
        /// held.
        /// </summary>
        public bool FlickLeftHeld { get { return X < 0f; } }
        public bool FlickRightHeld { get { return X > 0f; } }
        public bool FlickUpHeld { get { return Y > 0f; } }
        public bool FlickDownHeld { get { return Y < 0f; } }

		private string _axisXId, _axisYId;

        public Vector2 AsVector2
        {
            get { return new Vector2(X, Y); }
        }

        /// <summary>
        /// Reused buffer overwritten on every GetCardinalAxis call; its initial value is never
        /// read.
        /// </summary>
        private Vector2 _stick = Vector2.one;

        private float _modifierX;
        private float _modifierY;
		private eAxisType _axisType;

        /// <summary>
        /// modifierX and modifierY scale the gamepad axis, for example -1 to invert it; they do not
        /// scale keyboard input.
        /// </summary>
        public Axis(IControlScheme scheme, string xAxis, string yAxis, float modifierX = 1, float modifierY = 1, eAxisType axisType = eAxisType.Dpad)
        {
            _scheme = scheme;
            _axisXId = xAxis;
            _axisYId = yAxis;
            _modifierX = modifierX;
            _modifierY = modifierY;
            _axisType = axisType;
        }

        /// <summary>
        /// Gamepad and keyboard values are added and not clamped, so the result can reach ±2 (stick
        /// at 1 plus a held key at 1). A d-pad whose scheme reports buttons instead of an axis is
        /// read through ButtonAsAxisX.
        /// </summary>
        public float X
        {
            get 
            {
                if (_axisType == eAxisType.Dpad && (!_scheme.IsDpadAnAxis))
                {
                    return ButtonAsAxisX + KeyboardAsAxisX();
                }
                else
                {
                    return (Input.GetAxis(_axisXId) * _modifierX) + KeyboardAsAxisX();
                }
            }
        }

        public float Y
        {
            get
            {
                if (_axisType == eAxisType.Dpad && (!_scheme.IsDpadAnAxis))
                {
                    return ButtonAsAxisY + KeyboardAsAxisY();
                }
                else
                {
                    return (Input.GetAxis(_axisYId) * _modifierY) + KeyboardAsAxisY();
                }

            }
        }

        /// <summary>
        /// Opposite buttons held together cancel to 0, so the value is always -1, 0 or 1.
        /// </summary>
        private float ButtonAsAxisY
        {
            get
            {
                var down = Input.GetButton(_scheme.DpadDown);
                var up = Input.GetButton(_scheme.DpadUp);

                if (down && up)
                    return 0f;
                else if (up)
                    return 1f;
                else if (down)
                    return -1f;
                else
                    return 0f;
            }
        }

        private float ButtonAsAxisX
        {
            get
            {
                var left = Input.GetButton(_scheme.DpadLeft);
                var right = Input.GetButton(_scheme.DpadRight);

                if (left && right)
                    return 0f;
                else if (right)
                    return 1f;
                else if (left)
                    return -1f;
                else
                    return 0f;
            }
        }

        /// <summary>
        /// Rotate and Trigger axes have no vertical keys and return 0 here.
        /// </summary>
        private float KeyboardAsAxisY()
        {
            switch (_axisType)
            {
                case eAxisType.Dpad:
                    {
                        var down = Input.GetKey(SchemeKeyboard.DpadDown);
                        var up = Input.GetKey(SchemeKeyboard.DpadUp);

                        if (down && up)
                            return 0f;
                        else if (up)
                            return 1f;
                        else if (down)
                            return -1f;
                        else
                            return 0f;
                    }
                case eAxisType.Move:
                    {
                        var down = Input.GetKey(SchemeKeyboard.MoveDown);
                        var up = Input.GetKey(SchemeKeyboard.MoveUp);

                        if (down && up)
                            return 0f;
                        else if (up)
                            return 1f;
                        else if (down)
                            return -1f;
                        else
                            return 0f;
                    }
                // Rotate has no vertical keys, so it leaves the switch and returns the 0 below.
                case eAxisType.Rotate:
                    {
                        break;
                    }
            }
            return 0f;
        }

        private float KeyboardAsAxisX()
        {
            switch (_axisType)
            {
                case eAxisType.Dpad:
                    {
                        var left = Input.GetKey(SchemeKeyboard.DpadLeft);
                        var right = Input.GetKey(SchemeKeyboard.DpadRight);

                        if (left && right)
                            return 0f;
                        else if (right)
                            return 1f;
                        else if (left)
                            return -1f;
                        else
                            return 0f;
                    }
                case eAxisType.Move:
                    {
                        var left = Input.GetKey(SchemeKeyboard.MoveLeft);
                        var right = Input.GetKey(SchemeKeyboard.MoveRight);

                        if (left && right)
                            return 0f;
                        else if (right)
                            return 1f;
                        else if (left)
                            return -1f;
                        else
                            return 0f;
                    }
                // Rotation keys give only ±0.5, half a full stick push.
                case eAxisType.Rotate:
                    {
                        var left = Input.GetKey(SchemeKeyboard.RotateLeft);
                        var right = Input.GetKey(SchemeKeyboard.RotateRight);

                        if (left && right)
                            return 0f;
                        else if (right)
                            return 0.5f;
                        else if (left)
                            return -0.5f;
                        else
                            return 0f;
                    }
            }
            // Reached for Trigger axes, which have no keyboard mapping on X.
            return 0f;
        }


        internal void ClearFlickFlags()
        {
            this.FlickUp = false;
            this.FlickDown = false;
            this.FlickLeft = false;
            this.FlickRight = false;
            this.FlickUpRepeat = false;
            this.FlickDownRepeat = false;
            this.FlickLeftRepeat = false;
            this.FlickRightRepeat = false;
        }

        internal void SetPrevAxis()
        {
            _prevAxisX = this.X;
            _prevAxisY = this.Y;
        }

        /// <summary>
        /// Returns true once every FlickRepeatTime seconds of continuous push. With dt of 0.1, the
        /// value stays above 0.1 for three frames and the counter reaches 0.3 on the third, fires
        /// and restarts. Dropping inside the threshold resets the counter.
        /// </summary>
        internal bool WasFlickedRepeat(float value, float dt)
        {
            if (value > FlickThreshold)
            {
                _flickCounter += dt;
                if (_flickCounter >= FlickRepeatTime)
                {
                    _flickCounter = 0f;
                    return true;
                }
            }
            else
            {
                _flickCounter = 0f;
            }

            return false;
        }

        /// <summary>
        /// Mirror of WasFlickedRepeat for the negative side, using the same shared counter.
        /// </summary>
        internal bool WasFlickedNegativeRepeat(float value, float dt)
        {
            if (value < -FlickThreshold)
            {
                _flickCounter += dt;
                if (_flickCounter >= FlickRepeatTime)
                {
                    _flickCounter = 0f;
                    return true;
                }
            }
            else
            {
                _flickCounter = 0f;
            }

            return false;
        }

        #region Flicks

        /// <summary>
        /// Picks the direction nearest to the current X, Y in angle. The strict less-than keeps the
        /// earlier candidate on a tie, so Up wins ties with all three others and Down wins ties
        /// with Left and Right. A trigger axis has equal X and Y, so it always resolves to Up for
        /// positive values or Down for negative ones.
        /// </summary>
        private eCardinalAxis GetCardinalAxis()
        {
            _stick.x = this.X;
            _stick.y = this.Y;
            _stick.Normalize();

            eCardinalAxis cardinalAxis = eCardinalAxis.Up;
            float minAngle = Vector2.Angle(_stick, Vector2.up);

            float a = Vector2.Angle(_stick, Vector2.up * -1);
            if (a < minAngle)
            {
                minAngle = a;
                cardinalAxis = eCardinalAxis.Down;
            }

            float b = Vector2.Angle(_stick, Vector2.right * -1);
            if (b < minAngle)
            {
                minAngle = b;
                cardinalAxis = eCardinalAxis.Left;
            }

            float c = Vector2.Angle(_stick, Vector2.right);
            if (c < minAngle)
            {
                minAngle = c;
                cardinalAxis = eCardinalAxis.Right;
            }

            return cardinalAxis;
        }

        /// <summary>
        /// A rising edge: true only on the frame the value crosses above 0.1 from at or below it.
        /// For example, prev 0.05 and now 0.8 gives true, and the next frame, with prev 0.8, gives
        /// false.
        /// </summary>
        private bool WasFlickedPositive(float value, float prevAxisValue)
        {
            return (value > FlickThreshold) && (prevAxisValue < FlickThreshold);
        }

        private bool WasFlickedNegative(float value, float prevAxisValue)
        {
            return (value < -FlickThreshold) && (prevAxisValue > -FlickThreshold);
        }

        /// <summary>
        /// Runs once per frame. Only the dominant direction can flick, so a diagonal push fires a
        /// single flag. Flags are cleared first, so each lasts one update. The previous values are
        /// stored last, so the next call compares against this frame.
        /// </summary>
        internal void UpdateFlicks(float dt)
        {
            var axis = GetCardinalAxis();

            this.ClearFlickFlags();

            switch (axis)
            {
                case eCardinalAxis.Up:
                    this.FlickUp = this.WasFlickedPositive(Y, _prevAxisY);
                    this.FlickUpRepeat = this.WasFlickedRepeat(Y, dt);
                    break;
                case eCardinalAxis.Down:
                    this.FlickDown = this.WasFlickedNegative(Y, _prevAxisY);
                    this.FlickDownRepeat = this.WasFlickedNegativeRepeat(Y, dt);
                    break;
                case eCardinalAxis.Right:
                    this.FlickRight = this.WasFlickedPositive(X, _prevAxisX);
                    this.FlickRightRepeat = this.WasFlickedRepeat(X, dt);
                    break;
                case eCardinalAxis.Left:
                    this.FlickLeft = this.WasFlickedNegative(X, _prevAxisX);
                    this.FlickLeftRepeat = this.WasFlickedNegativeRepeat(X, dt);
                    break;
            }

            // Release flags are computed for every direction, not only the dominant one.
            // ReleasedUp is true only on the frame Y falls back to 0.1 or below after being above
            // it.
            this.ReleasedUp = (Y <= FlickThreshold) && (_prevAxisY > FlickThreshold);
            this.ReleasedDown = (Y >= -FlickThreshold) && (_prevAxisY < -FlickThreshold);

            this.SetPrevAxis();
        }
        #endregion
    }

    public int PS4ControllerId;
    public IControlScheme Scheme;
    /// <summary>
    /// Keyed by the exact joystick name Unity reports. The fallback in UpdateDateGamepadInput
    /// relies on the Xbox 360 key being present.
    /// </summary>
    private static readonly Dictionary<string, IControlScheme> _controlSchemes;

    static Controller()
    {
        _controlSchemes = new Dictionary<string, IControlScheme>();

		/*
		Names on Windows:

		360
		DS4

		MBP (running via bootcamp):
		Controller (XBOX 360 For Windows)
		Wireless Controller
		*/
		_controlSchemes.Add("Controller (XBOX 360 For Windows)", new SchemeXbox360());
        _controlSchemes.Add("Wireless Controller", new SchemePS4());
        _controlSchemes.Add("True PS4 Controller", new SchemePS4True());
        _controlSchemes.Add("Controller (Wireless Gamepad F710)", new SchemeLogitechF710());
		_controlSchemes.Add("Logitech Cordless RumblePad 2", new SchemeLogitechRumble());
	}

    public float Zoom;
    public float ZoomMax = 1.0f;
    public float ZoomMin = -1.0f;

    public float ZoomExponent = 1f;

    public float RightAxisX;
    public float RightAxisXMax = 1.0f;
    public float RightAxisXMin = -1.0f;
    public float RightAxisXExponent = 1;

    public float Rotation;
    public float RotationMax = 1.0f;
    public float RotationMin = -1.0f;
    public float RotationExponent = 1f;

    public float ZoomRange
    {
        get
        {
            return this.ZoomMax - this.ZoomMin;
        }
    }

    public float RotationRange
    {
        get
        {
            return this.RotationMax - this.RotationMin;
        }
    }

    /// <summary>
    /// Raises the magnitude to p while keeping the sign. For v -0.5 and p 2 it gives -0.25, where
    /// Mathf.Pow would give 0.25, and it avoids NaN from a negative base with a fractional
    /// exponent.
    /// </summary>
    public static float SuperPower(float v, float p)
    {
        if (v < 0f)
        {
            return -Mathf.Pow(-v, p);
        }
        else
        {
            return Mathf.Pow(v, p);
        }
    }

    public Controller()
    {
        this.ZoomMax = 1.0f;
        this.ZoomMin = -1.0f;
        this.ZoomExponent = 1f;

        this.RightAxisXMax = 1.0f;
        this.RightAxisXMin = -1.0f;
        this.RightAxisXExponent = 1;
    }

	public Axis Right;
	public Axis Left;
	public Axis Dpad;
    public Axis L2;
    public Axis R2;

	private string[] _joystickNames = new string[0];

    public SchemeKeyboard KeyboardScheme = new SchemeKeyboard();

    /// <summary>
    /// Must run before Update or any axis-based property, because Left, Right and Dpad stay null
    /// until UpdateDateGamepadInput builds them.
    /// </summary>
    public void Init()
    {
        this.KeyboardScheme.AttemptToLoadSettings();
        this.UpdateDateGamepadInput(this.GetJostickNamesFiltered());
    }

    /// <summary>
    /// Rebuilds only when the filtered name list changed and is not empty, so unplugging every pad
    /// keeps the current scheme and axes.
    /// </summary>
    public void CheckForGamepadEngage()
    {
        var names = this.GetJostickNamesFiltered();
        if ((!names.SequenceEqual(_joystickNames)) && names.Length >= 1)
        {
            Debug.Log("Calling reconnect. " + U.ListToString(names));
            this.UpdateDateGamepadInput(names);
        }
    }

    public void Update()
    {
        Update(Time.deltaTime);
    }

    /// <summary>
    /// Drops null or empty entries so that name comparison and scheme lookup see only real device
    /// names.
    /// </summary>
    public string[] GetJostickNamesFiltered()
    {
		string[] names = Input.GetJoystickNames();
		var filtered = new List<string>();
		for (var i = 0; i < names.Length; i++)
		{
			if (string.IsNullOrEmpty(names[i]) == false)
				filtered.Add(names[i]);
		}
		return filtered.ToArray();
    }

    /// <summary>
    /// Stores a copy of the names so later changes to the caller's array cannot make the
    /// SequenceEqual check in CheckForGamepadEngage miss a change.
    /// </summary>
    private void UpdateDateGamepadInput(string[] names)
    {
        _joystickNames = (string[])names.Clone();

        // Find control scheme 
        for (var i = 0; i < _joystickNames.Length; i++)
        {
            var name = _joystickNames[i];
            if (_controlSchemes.ContainsKey(name))
            {
                Debug.Log("Using control scheme for: " + _controlSchemes[name].FriendlyName);
                this.Scheme = _controlSchemes[name];
                break;
            }
        }

        // Scheme is never cleared, so on a reconnect with no matching name the previously chosen
        // scheme stays in use; the Xbox 360 default applies only when no scheme was ever set.
        if (this.Scheme == null)
        {
            Debug.Log("Couldn't find control scheme defaulting to Xbox 360");
            for (var i = 0; i < _joystickNames.Length; i++)
            {
                Debug.Log("Joystick Found:" + _joystickNames[i]);
            }
            this.Scheme = _controlSchemes["Controller (XBOX 360 For Windows)"];
        }

        this.Left = new Axis(this.Scheme,
            this.Scheme.LeftStickX,
            this.Scheme.LeftStickY,
            this.Scheme.LeftStickXModifier,
            this.Scheme.LeftStickYModifier,
            eAxisType.Move);

        this.Right = new Axis(this.Scheme,
            this.Scheme.RightStickX,
            this.Scheme.RightStickY,
            this.Scheme.RightStickXModifier,
            this.Scheme.RightStickYModifier,
            eAxisType.Rotate);

        this.Dpad = new Axis(this.Scheme,
            this.Scheme.DPadX,
            this.Scheme.DPadY,
            this.Scheme.DpadXModifier,
            this.Scheme.DpadYModifier,
            eAxisType.Dpad);

        // A trigger gets an Axis only when the scheme reports it as a half-axis; passing the same
        // name for X and Y makes both components read that one axis. When it is a button, L2 keeps
        // whatever it held before, possibly null.
        if (this.Scheme.L2AsAxis != eAxisOrButton.Button)
        {

            this.L2 = new Axis(this.Scheme,
                this.Scheme.L2,
                this.Scheme.L2,
                1,
                1,
                eAxisType.Trigger);
        }

        if (this.Scheme.R2AsAxis != eAxisOrButton.Button)
        {

            this.R2 = new Axis(this.Scheme,
                this.Scheme.R2,
                this.Scheme.R2,
                1,
                1,
                eAxisType.Trigger);
        }

        // Resets derived values so nothing from the previous scheme is carried into the next
        // Update.
        this.Rotation = this.Zoom = this.RightAxisX = 0f;
    }

    public void Update(float dt)
    {
        // Right.Y can exceed ±1 with keyboard input added, so the shaped value is clamped. With
        // ZoomExponent 2 and Right.Y 0.5, Zoom is 0.25.
        this.Zoom = Mathf.Clamp(SuperPower(Right.Y, ZoomExponent), ZoomMin, ZoomMax);
        this.RightAxisX = Mathf.Clamp(SuperPower(Right.X, RightAxisXExponent), RightAxisXMin, RightAxisXMax);
        // Rotation uses Right.X without an exponent, unlike RightAxisX.
        this.Rotation = Mathf.Clamp(Right.X, RotationMin, RotationMax);

        this.UpdateAxisFlicks(dt);
    }

    private void UpdateAxisFlicks(float dt)
    {
        this.Left.UpdateFlicks(dt);
        this.Dpad.UpdateFlicks(dt);

        // Guarded the same way as the Axis creation, since L2 and R2 exist only for half-axis
        // schemes.
        if (this.Scheme.L2AsAxis != eAxisOrButton.Button)
        {
            this.L2.UpdateFlicks(dt);
        }

        if (this.Scheme.R2AsAxis != eAxisOrButton.Button)
        {
            this.R2.UpdateFlicks(dt);
        }
    }

    /// <summary>
    /// Each button property checks the scheme's gamepad button and its keyboard key(s) straight
    /// from Input, so it needs no Update call. Released, Pressed and Held map to Unity's Up, Down
    /// and held-state queries.
    /// </summary>
    public bool AcceptReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Accept) || Input.GetKeyUp(KeyboardScheme.Accept);
        }
    }

    public bool AcceptPressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Accept) || Input.GetKeyDown(KeyboardScheme.Accept);
        }
    }

    public bool AcceptHeld
    {
        get
        {
            return Input.GetButton(Scheme.Accept) || Input.GetKey(KeyboardScheme.Accept);
        }
    }

    public bool DeclineReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Decline) || Input.GetKeyUp(KeyboardScheme.Decline) || Input.GetKeyUp(KeyboardScheme.DeclineAlt);
        }
    }

    public bool DeclinePressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Decline) || Input.GetKeyDown(KeyboardScheme.Decline) || Input.GetKeyDown(KeyboardScheme.DeclineAlt);
        }
    }

    public bool DeclineHeld
    {
        get
        {
            return Input.GetButton(Scheme.Decline) || Input.GetKey(KeyboardScheme.Decline) || Input.GetKey(KeyboardScheme.DeclineAlt);
        }
    }

    public bool SquareReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Square) || Input.GetKeyUp(KeyboardScheme.Square) || Input.GetKeyUp(KeyboardScheme.SquareAlt);
        }
    }

    public bool SquarePressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Square) || Input.GetKeyDown(KeyboardScheme.Square) || Input.GetKeyDown(KeyboardScheme.SquareAlt);
        }
    }

    public bool SquareHeld
    {
        get
        {
            return Input.GetButton(Scheme.Square) ||  Input.GetKey(KeyboardScheme.Square) || Input.GetKey(KeyboardScheme.SquareAlt);
        }
    }

    public bool TriangleReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Triangle) || Input.GetKeyUp(KeyboardScheme.Triangle);
        }
    }

    public bool TrianglePressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Triangle) || Input.GetKeyDown(KeyboardScheme.Triangle);
        }
    }

    public bool TriangleHeld
    {
        get
        {
            return Input.GetButton(Scheme.Triangle) ||  Input.GetKey(KeyboardScheme.Triangle);
        }
    }

    public bool TouchpadPressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Touchpad) || Input.GetKeyDown(KeyboardScheme.Touchpad);
        }
    }

    public bool TouchpadReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Touchpad) || Input.GetKeyUp(KeyboardScheme.Touchpad);
        }
    }

    public bool L1Released
    {
        get
        {
            return Input.GetButtonUp(Scheme.L1) || Input.GetKeyUp(KeyboardScheme.L1) || Input.GetKeyUp(KeyboardScheme.L1Alt);
        }
    }

    public bool L1Pressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.L1) || Input.GetKeyDown(KeyboardScheme.L1) || Input.GetKeyDown(KeyboardScheme.L1Alt);
        }
    }

    public bool L1Held
    {
        get
        {
            return Input.GetButton(Scheme.L1) || Input.GetKey(KeyboardScheme.L1) || Input.GetKey(KeyboardScheme.L1Alt);
        }
    }

    public bool R1Pressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.R1) || Input.GetKeyDown(KeyboardScheme.R1);
        }
    }

    /// <summary>
    /// For half-axis triggers a press is the rising-edge flick from UpdateFlicks, so it depends on
    /// Update having run this frame. HalfAxisMinus means the trigger pushes the axis negative and
    /// HalfAxisPlus positive. Any other mode returns false.
    /// </summary>
    public bool R2Pressed
    {
        get
        {
            switch (this.Scheme.R2AsAxis)
            {
                case eAxisOrButton.HalfAxisMinus:
                    return this.R2.FlickDown || Input.GetKeyDown(KeyboardScheme.R2);
                case eAxisOrButton.HalfAxisPlus:
                    return this.R2.FlickUp || Input.GetKeyDown(KeyboardScheme.R2);
                case eAxisOrButton.Button:
                    return Input.GetButtonDown(Scheme.R2) || Input.GetKeyDown(KeyboardScheme.R2);
                default:
                    return false;
            }
        }
    }

    public bool L2Pressed
    {
        get
        {
            switch (this.Scheme.L2AsAxis)
            {
                case eAxisOrButton.HalfAxisMinus:
                    return this.L2.FlickDown || Input.GetKeyDown(KeyboardScheme.L2);
                case eAxisOrButton.HalfAxisPlus:
                    return this.L2.FlickUp || Input.GetKeyDown(KeyboardScheme.L2);
                case eAxisOrButton.Button:
                    return Input.GetButtonDown(Scheme.L2) || Input.GetKeyDown(KeyboardScheme.L2);
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// A release is the frame the value returns inside the threshold from the pressed side for the
    /// same half-axis mode.
    /// </summary>
    public bool L2Released
    {
        get
        {
            switch (this.Scheme.L2AsAxis)
            {
                case eAxisOrButton.HalfAxisMinus:
                    return this.L2.ReleasedDown || Input.GetKeyUp(KeyboardScheme.L2);
                case eAxisOrButton.HalfAxisPlus:
                    return this.L2.ReleasedUp || Input.GetKeyUp(KeyboardScheme.L2);
                case eAxisOrButton.Button:
                    return Input.GetButtonUp(Scheme.L2) || Input.GetKeyUp(KeyboardScheme.L2);
                default:
                    return false;
            }
        }
    }

    public bool R3Pressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.R3) || Input.GetKeyDown(KeyboardScheme.R3);
        }
    }

    public bool L3Pressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.L3) || Input.GetKeyDown(KeyboardScheme.L3);
        }
    }

    public bool R1Held
    {
        get
        {
            return Input.GetButton(Scheme.R1) || Input.GetKey(KeyboardScheme.R1);
        }
    }

    /// <summary>
    /// Unlike R2Pressed, which needs the flick threshold, Held reads the raw axis with zero as the
    /// threshold.
    /// </summary>
    public bool R2Held
    {
        get
        {
            switch(this.Scheme.R2AsAxis)
            {
                case eAxisOrButton.HalfAxisMinus:
                    return Input.GetAxis(Scheme.R2) < 0 || Input.GetKey(KeyboardScheme.R2);
                case eAxisOrButton.HalfAxisPlus:
                    return Input.GetAxis(Scheme.R2) > 0 || Input.GetKey(KeyboardScheme.R2);
                case eAxisOrButton.Button:
                    return Input.GetButton(Scheme.R2) || Input.GetKey(KeyboardScheme.R2);
                default:
                    return false;
            }
        }
    }

    public bool L2Held
    {
        get
        {
            switch(this.Scheme.L2AsAxis)
            {
                case eAxisOrButton.HalfAxisMinus: 
                    return Input.GetAxis(Scheme.L2) < 0 || Input.GetKey(KeyboardScheme.L2);
                case eAxisOrButton.HalfAxisPlus: 
                    return Input.GetAxis(Scheme.L2) > 0 || Input.GetKey(KeyboardScheme.L2);
                case eAxisOrButton.Button:
                    return Input.GetButton(Scheme.L2) || Input.GetKey(KeyboardScheme.L2);
                default:
                    return false;
            }

        }
    }

    public bool L3Held
    {
        get
        {
            return Input.GetButton(Scheme.L3) || Input.GetKey(KeyboardScheme.L3);
        }
    }

    public bool R3Held
    {
        get
        {
            return Input.GetButton(Scheme.R3) || Input.GetKey(KeyboardScheme.R3);
        }
    }

    public bool OptionsPressed
    {
        get
        {
            return Input.GetButtonDown(Scheme.Options) || Input.GetKeyDown(KeyboardScheme.Options);
        }
    }

    public bool OptionsHeld
    {
        get
        {
            return Input.GetButton(Scheme.Options) || Input.GetKey(KeyboardScheme.Options);
        }
    }

    public bool OptionsReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Options) || Input.GetKeyUp(KeyboardScheme.Options);
        }
    }

    /// <summary>
    /// No keyboard binding exists for Share, so only the gamepad button counts.
    /// </summary>
    public bool SharePressed
    {
        get { return Input.GetButtonDown(Scheme.Share); }
    }

    public bool ShareHeld
    {
        get { return Input.GetButton(Scheme.Share); }
    }

    /// <summary>
    /// Adds menu-only keys to AcceptPressed, so gameplay Accept and menu Accept differ on the
    /// keyboard.
    /// </summary>
    public bool MenuAccept
    {
        get { return
            this.AcceptPressed || 
            Input.GetKeyDown(KeyboardScheme.MenuAccept) ||
            Input.GetKeyDown(KeyboardScheme.MenuAcceptAlt); }
    }

    public bool MenuAcceptReleased
    {
        get
        {
            return this.AcceptReleased ||
            Input.GetKeyUp(KeyboardScheme.MenuAccept) ||
            Input.GetKeyUp(KeyboardScheme.MenuAcceptAlt);
        }
    }

    public bool MenuBackReleased
    {
        get
        {
            return Input.GetButtonUp(Scheme.Decline) ||
            Input.GetKeyUp(KeyboardScheme.Decline) ||
            Input.GetKeyUp(KeyboardScheme.DeclineAlt) ||
            Input.GetKeyUp(KeyboardScheme.DeclineAlt2);
        }
    }

    /// <summary>
    /// Also accepts DeclineAlt2, which DeclinePressed does not check.
    /// </summary>
    public bool MenuBack
    {
        get
        {
            return Input.GetButtonDown(Scheme.Decline) ||
            Input.GetKeyDown(KeyboardScheme.Decline) ||
            Input.GetKeyDown(KeyboardScheme.DeclineAlt) ||
            Input.GetKeyDown(KeyboardScheme.DeclineAlt2);
        }
    }

    /// <summary>
    /// Combines d-pad and left stick: the first frame of a push steps once, then holding repeats
    /// every FlickRepeatTime seconds. Values are only as fresh as the last Update.
    /// </summary>
    public bool MenuUp
    {
        get
        {
            return (this.Dpad.FlickUp ||
                this.Dpad.FlickUpRepeat ||
                this.Left.FlickUp ||
                this.Left.FlickUpRepeat);
        }
    }

    public bool MenuDown
    {
        get
        {
            return (this.Dpad.FlickDown ||
                this.Dpad.FlickDownRepeat ||
                this.Left.FlickDown ||
                this.Left.FlickDownRepeat);
        }
    }

    public bool MenuLeft
    {
        get
        {
            return (this.Dpad.FlickLeft ||
                this.Dpad.FlickLeftRepeat ||
                this.Left.FlickLeft ||
                this.Left.FlickLeftRepeat);
        }
    }

    public bool MenuRight
    {
        get
        {
            return (this.Dpad.FlickRight ||
                this.Dpad.FlickRightRepeat ||
                this.Left.FlickRight ||
                this.Left.FlickRightRepeat);
        }
    }

    public bool VibrationEnabled { get; set; }

    #region Vibration

    public float _vibrationDuration;
    public float _vibrationFalloffDuration;
    public float _vibrationFalloffCounter;

    public int _vibrationBigMotor;
    public int _vibrationSmallMotor;
    
    /// <summary>
    /// Counts the main duration down first, then the falloff counter; nothing happens while
    /// vibration is disabled.
    /// </summary>
    public void UpdateVibration(float dt)
    {
        if (!this.VibrationEnabled)
        {
            return;
        }

        if (_vibrationDuration > 0)
        {
            _vibrationDuration -= Time.deltaTime;
        }
        else
        {
            var falloff = 0f;

            if (_vibrationFalloffCounter > 0)
            {
                falloff = _vibrationFalloffCounter / (float)_vibrationFalloffDuration;
                _vibrationFalloffCounter -= Time.deltaTime;
            }
        }
    }
    
    /// <summary>
    /// Overlapping requests take the larger of the stored and requested values, so a weaker or
    /// shorter call never cuts off a stronger one that is already running. The falloff counter
    /// restarts from the stored falloff duration.
    /// </summary>
    public void Vibrate(float duration, float falloffDuration, int big, int small)
    {
		if (!this.VibrationEnabled)
		{
			return;
		}

        _vibrationDuration = Mathf.Max(_vibrationDuration, duration);
        _vibrationFalloffDuration = Mathf.Max(_vibrationFalloffDuration, duration);
        _vibrationFalloffCounter = _vibrationFalloffDuration;

        _vibrationBigMotor = Mathf.Max(_vibrationBigMotor, big);
        _vibrationSmallMotor = Mathf.Max(_vibrationSmallMotor, small);
    }

    public void SetLightbarColor(Color c)
    {

    }

    public void PlaySound(AudioSource source)
    {
    }
    
    /// <summary>
    /// Does nothing when vibration is disabled, so any stored state remains.
    /// </summary>
    internal void SetVibrateToZero()
    {
        if (!VibrationEnabled)
        {
            return;
        }

        _vibrationBigMotor = 0;
        _vibrationSmallMotor = 0;
        _vibrationFalloffCounter = 0f;
        _vibrationDuration = 0f;
    }

    public enum eVibrationPreset
    {
        Low,
        Medium,
        High,
        Slam
    }

    /// <summary>
    /// Indexed by the eVibrationPreset ordinal, so both arrays must keep one entry per enum member
    /// in the same order; a new member without entries throws IndexOutOfRangeException.
    /// </summary>
    private readonly int[] VibrationPresetBig = { 85, 150, 255, 185 };
    private readonly int[] VibrationPresetSmall = { 150, 85, 0, 150 };

    public void Vibrate(float duration, float falloffDuration, eVibrationPreset preset)
    {
        if (!this.VibrationEnabled)
        {
            return;
        }

        _vibrationDuration = Mathf.Max(_vibrationDuration, duration);
        _vibrationFalloffDuration = Mathf.Max(_vibrationFalloffDuration, duration);
        _vibrationFalloffCounter = _vibrationFalloffDuration;

        _vibrationBigMotor = Mathf.Max(_vibrationBigMotor, VibrationPresetBig[(int)preset]);
        _vibrationSmallMotor = Mathf.Max(_vibrationSmallMotor, VibrationPresetSmall[(int)preset]);
    }

    public void VibratePulse(eVibrationPreset preset)
    {
        if (!this.VibrationEnabled)
        {
            return;
        }
    }

    #endregion

    /// <summary>
    /// Button presses are edge-triggered and checked directly. Flick checks use the last Update's
    /// flags.
    /// </summary>
    internal bool AnyInput()
    {
        if (AcceptPressed ||
        MenuBack ||
        SquarePressed ||
        TrianglePressed ||
        TouchpadPressed ||
        L1Pressed ||
        L2Pressed ||
        L3Pressed ||
        R1Pressed ||
        R2Pressed ||
        R3Pressed)
        {
            return true;
        }

        // The left stick counts when held past a magnitude of 0.21, which catches sustained pushes
        // that a one-frame flick would miss. Keyboard movement adds to this, so the magnitude can
        // exceed 1.
        if (this.Left.AsVector2.magnitude > 0.21f)
        {
            return true;
        }

        if (this.Dpad.FlickDown ||
        this.Dpad.FlickLeft ||
        this.Dpad.FlickRight ||
        this.Dpad.FlickUp
        )
        {
            return true;
        }

        return false;
    }
}
