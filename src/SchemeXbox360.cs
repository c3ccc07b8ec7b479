/// <summary>
/// Implements IControlScheme with constant getters, so an instance holds no state and every call
/// returns the same value. Apart from Id and FriendlyName, it matches SchemePS4True except in two
/// getters: Share returns "L2", the same name as Touchpad, and L2 returns "RightStickX", the same
/// name as R2. The two triggers therefore read one input and differ only in L2AsAxis being
/// HalfAxisPlus and R2AsAxis HalfAxisMinus. Both d-pad modifiers are -1, the stick modifiers 1,
/// IsDpadAnAxis is true, and the four d-pad direction names are empty strings.
/// </summary>
public class SchemeXbox360 : IControlScheme
{
    public const string Id = "Controller (XBOX 360 For Windows)";
    public string Accept
    {
        get { return "Square"; }
    }

    public string Square
    {
        get { return "Circle"; }
    }

    public string Triangle
    {
        get { return "Triangle"; }
    }

    public string Decline
    {
        get { return "X"; }
    }

    public string Options
    {
        get { return "R2"; }
    }

    public string Share
    {
        get { return "L2"; }
    }

    public string L1
    {
        get { return "L1"; }
    }

    public string R1
    {
        get { return "R1"; }
    }

    public string R3
    {
        get { return "Options"; }
    }

    public string L3
    {
        get { return "Share"; }
    }

    public string Touchpad
    {
        get { return "L2"; }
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
        get { return "ForthAxis"; }
    }

    public string RightStickY
    {
        get { return "FifthAxis"; }
    }

    public string DPadY
    {
        get { return "DpadX"; }
    }

    public string DPadX
    {
        get { return "RightStickY"; }
    }

    public string L2
    {
        get { return "RightStickX"; }
    }

    public string R2
    {
        get { return "RightStickX"; }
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

    public eAxisOrButton L2AsAxis
    {
	get { return eAxisOrButton.HalfAxisPlus; }
    }

    public eAxisOrButton R2AsAxis
    {
	get { return eAxisOrButton.HalfAxisMinus; }
    }

    public float DpadXModifier
    {
        get { return -1.0f; }
    }

    public float DpadYModifier
    {
        get { return -1.0f; }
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
	get { return "Xbox360 Controller";}
    }

}
