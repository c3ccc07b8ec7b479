/*
 * Shows the connected joystick names once at start, then each frame writes every named axis value
 * and button state to on-screen text and logs when the controller reports L2 or R2 pressed. The
 * names in AxisNames and ButtonNames must exist in Unity's Input Manager, because Input.GetAxis
 * and Input.GetButton throw for unknown names.
 */
using UnityEngine;

public class JoystickTester : MonoBehaviour {
	public TextMesh joysticks;
	public TextMesh[] inputText;
	public TextMesh[] buttonText;
	string[] ButtonNames = new string[] {
		"Square",
		"X",
		"Circle",
		"Triangle",
		"L1",
		"R1",
		"R2",
		"L2",
		"Share",
		"Options",
		"L3",
		"R3",
		"PS"};
	public string[] AxisNames = new string[] {
		"LeftStickX",
		"LeftStickY",
		"RightStickX",
		"RightStickY",
		"DpadX",
		"DpadY",
		"SeventhAxis",
		"ForthAxis",
		"FifthAxis",
	};
	public int numSticks;

	Controller _controller;

	// Use this for initialization
	void Start () {
		int n = 0;
		string joystickString = "Joysticks\n";
		foreach (string s in Input.GetJoystickNames ()) {
			joystickString += n.ToString () + ":" + s + "\n";
			n++;
		}
		joysticks.text = joystickString;
		numSticks = n;

		_controller = new Controller ();
		_controller.Init ();
	}
	
	void Update () {
		int n = 0;
		// n is read before the loop, so the header always says Joystick 0.
		string joyStateTop = "Joystick " + n + "\n";


		foreach (string axis in AxisNames) {
			joyStateTop += "Axis " + axis + ":" + Input.GetAxis (axis).ToString ("0.00") + "\n";
			n++;
		}

		// Axis readings go to buttonText[0], and button states go to inputText[0].
		buttonText [0].text = joyStateTop;

		string buttonStateTop = "Buttons\n";
		foreach (string button in ButtonNames) {
			buttonStateTop += "Btn " + button + ":" + Input.GetButton (button) + "\n";
		}

		inputText [0].text = buttonStateTop;


		_controller.Update ();

		if (_controller.L2Pressed)
			Debug.Log ("L2 PRESSED");
		if (_controller.R2Pressed)
			Debug.Log ("R2 PRESSED");

	}
}
