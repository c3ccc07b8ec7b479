/// <summary>
/// Two control screens; Keyboard is zero and so the default.
/// </summary>
public enum eControlScreen
{
	Keyboard,
	Gamepad,
}
