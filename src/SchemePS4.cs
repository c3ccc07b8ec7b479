/// <summary>
/// Implements IControlScheme with constant getters, so an instance holds no state and every call
/// returns the same value. Nearly every control returns the name it is called by: Accept returns
/// "X" and Decline "Circle", while every other button, stick and trigger returns its own name, with
/// the d-pad axes as "DpadX" and "DpadY". All modifiers are 1 except DpadXModifier, which is -1, so
/// only the horizontal d-pad has its sign reversed. L2 and R2 are reported as buttons, IsDpadAnAxis
/// is true, and the four d-pad direction names are empty strings.
/// </summary>
public class SchemePS4 : IControlScheme
{
    public const string Id = "Wireless Controller";
    public string Accept
    {
        get { return "X"; }
    }

    public string Square
    {
        get { return "Square"; }
    }

    public string Decline
    {
        get { return "Circle"; }
    }

    public string Triangle
    {
        get { return "Triangle"; }
    }

    public string Options
    {
        get { return "Options"; }
    }

    public string Share
    {
        get { return "Share"; }
    }

    public string LeftStickX
    {
        get { return "LeftStickX"; }
    }

    public string LeftStickY
    {
        get { return "LeftStickY"; }
    }

    public string RightStickX
    {
        get { return "RightStickX"; }
    }

    public string RightStickY
    {
        get { return "RightStickY"; }
    }

    public string DPadX
    {
        get { return "DpadX"; }
    }

    public string DPadY
    {
        get { return "DpadY"; }
    }

    public string L1
    {
        get { return "L1"; }
    }

    public string R1
    {
        get { return "R1"; }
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
        get { return 1.0f; }
    }

    public float DpadXModifier
    {
        get { return -1.0f; }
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
	get { return "PlayStation 4 Controller";}
    }

}
