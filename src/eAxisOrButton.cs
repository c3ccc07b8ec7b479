/// <summary>
/// Three choices; Button is zero, so an unset field holds Button.
/// </summary>
public enum eAxisOrButton
{
	Button,
	HalfAxisPlus,
	HalfAxisMinus,
}
