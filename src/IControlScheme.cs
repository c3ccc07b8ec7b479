/// <summary>
/// A gamepad's layout: the Input entry names that Controller reads for each button and axis, with
/// the sign to apply to each axis. L2 and R2 may be buttons or halves of an axis (L2AsAxis,
/// R2AsAxis); the d-pad is either two axes (IsDpadAnAxis) or four buttons.
/// </summary>
public interface IControlScheme
{
	string FriendlyName { get; }
	string Accept { get; }
	string Decline { get; }
	string Square { get; }
	string Triangle { get; }
	string Options { get; }
	string Share { get; }
	string Touchpad { get; }
	string L1 { get; }
	string R1 { get; }
	string L2 { get; }
	string R2 { get; }
	eAxisOrButton L2AsAxis { get; }
	eAxisOrButton R2AsAxis { get; }
	string L3 { get; }
	string R3 { get; }
	string LeftStickX { get; }
	string LeftStickY { get; }
	float LeftStickXModifier { get; }
	float LeftStickYModifier { get; }
	string RightStickX { get; }
	string RightStickY { get; }
	float RightStickXModifier { get; }
	float RightStickYModifier { get; }
	bool IsDpadAnAxis { get; }
	string DPadX { get; }
	string DPadY { get; }
	float DpadXModifier { get; }
	float DpadYModifier { get; }
	string DpadUp { get; }
	string DpadDown { get; }
	string DpadLeft { get; }
	string DpadRight { get; }
}
