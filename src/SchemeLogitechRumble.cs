/// <summary>
/// Implements IControlScheme with constant getters, so an instance holds no state and every call
/// returns the same value. Accept returns "X" and Decline "Circle"; the other buttons return their
/// own names except Share, which returns "R2", the same as R2. The sticks are crossed: LeftStickX
/// reads "FifthAxis", LeftStickY "RightStickY", RightStickY "ForthAxis", and the d-pad axes read
/// the two "LeftStick" names. Modifiers are -1 for LeftStickY, RightStickY, RightStickX and DpadX
/// and 1 for LeftStickX and DpadY. L2 and R2 are buttons, IsDpadAnAxis is true, and the d-pad
/// direction names are empty.
/// </summary>
public class SchemeLogitechRumble : IControlScheme
{
    public const string Id = "Logitech Cordless RumblePad 2";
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
        get { return "R2"; }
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

    public string LeftStickX
    {
        get { return "FifthAxis"; }
    }

    public string LeftStickY
    {
        get { return "RightStickY"; }
    }

    public string RightStickX
    {
        get { return "RightStickX"; }
    }

    public string RightStickY
    {
        get { return "ForthAxis"; }
    }

    public string DPadY
    {
        get { return "LeftStickY"; }
    }

    public string DPadX
    {
        get { return "LeftStickX"; }
    }

    public float LeftStickXModifier
    {
        get { return 1.0f; }
    }

    public float LeftStickYModifier
    {
        get { return -1.0f; }
    }

    public float RightStickYModifier
    {
        get { return -1.0f; }
    }

    public float RightStickXModifier
    {
        get { return -1.0f; }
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
	get { return "Logitech Rumnle Pad 2";}
    }

}
