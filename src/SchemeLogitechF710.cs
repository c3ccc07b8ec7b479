/// <summary>
/// Implements IControlScheme with constant getters, so an instance holds no state and every call
/// returns the same value. Several names cross over: Accept returns "Square", Decline "X", Square
/// "Circle", the left stick reads "RightStickY" and "SeventhAxis", the right stick "ForthAxis" and
/// "FifthAxis", and the d-pad reads the two "LeftStick" names. Options, Share and R2 all return
/// "R2". Every modifier is 1 except RightStickXModifier, which is -1. L2 and R2 are reported as
/// buttons, IsDpadAnAxis is true, and the four d-pad direction names are empty strings.
/// </summary>
public class SchemeLogitechF710 : IControlScheme
{
    public const string Id = "Controller (Wireless Gamepad F710)";
    public string Accept
    {
        get { return "Square"; }
    }

    public string Decline
    {
        get { return "X"; }
    }

    public string Triangle
    {
        get { return "Triangle"; }
    }

    public string Options
    {
        get { return "R2"; }
    }

    public string Share
    {
        get { return "R2"; }
    }

    public string Square
    {
        get { return "Circle"; }
    }

    public string L1
    {
        get { return "L1"; }
    }

    public string R1
    {
        get { return "R1"; }
    }

    public string LeftStickX
    {
        get { return "RightStickY"; }
    }

    public string LeftStickY
    {
        get { return "SeventhAxis"; }
    }

    public string RightStickX
    {
        get { return "ForthAxis"; }
    }

    public string RightStickY
    {
        get { return "FifthAxis"; }
    }

    public string DPadY
    {
        get { return "LeftStickY"; }
    }

    public string DPadX
    {
        get { return "LeftStickX"; }
    }

    public string L2
    {
        get { return "L2"; }
    }

    public string R2
    {
        get { return "R2"; }
    }

    public string R3
    {
        get { return "R3"; }
    }

    public string L3
    {
        get { return "L3"; }
    }

    public string Touchpad
    {
        get { return "Touchpad"; }
    }

    public eAxisOrButton L2AsAxis
    {
	get { return eAxisOrButton.Button; }
    }

    public eAxisOrButton R2AsAxis
    {
	get { return eAxisOrButton.Button; }
    }

    public float LeftStickXModifier
    {
        get { return 1.0f; }
    }

    public float LeftStickYModifier
    {
        get { return 1.0f; }
    }

    public float RightStickYModifier
    {
        get { return 1.0f; }
    }

    public float RightStickXModifier
    {
        get { return -1.0f; }
    }

    public float DpadXModifier
    {
        get { return 1.0f; }
    }

    public float DpadYModifier
    {
        get { return 1.0f; }
    }

    public string DpadUp
    {
        get { return string.Empty; }
    }

    public string DpadDown
    {
        get { return string.Empty; }
    }

    public string DpadLeft
    {
        get { return string.Empty; }
    }

    public string DpadRight
    {
        get { return string.Empty; }
    }

    public bool IsDpadAnAxis
    {
	get { return true; }
    }

    public string FriendlyName
    {
	get { return "Logitech F710";}
    }

}
