/*
 * Holds the keyboard bindings as KeyCode fields with built-in defaults and lets a YAML file in the
 * working directory override them. AttemptToLoadSettings either reads that file, turns it into a
 * KeyboardSettingsInFile object with YamlDotNet and passes it to ApplySettings, which rebuilds
 * each binding from its string entry, or, when the file is absent, writes out the text held by
 * MainScript.Main.KeyboardSettings so that a later call finds it. Most bindings are instance
 * fields, but the d-pad, move and rotate keys are static and shared.
 */
using System.IO;
using UnityEngine;
using YamlDotNet.Serialization;

public class SchemeKeyboard
{
    public const string Id = "Keyboard";

    /// <summary>
    /// Instance bindings start at the keys shown and change only when assigned from outside or
    /// through ApplySettings. DeclineAlt2 has no entry in either settings class, so ApplySettings
    /// never touches it.
    /// </summary>
    public KeyCode Accept = KeyCode.E;
    public KeyCode Square = KeyCode.RightControl;
    public KeyCode SquareAlt = KeyCode.LeftAlt;
    public KeyCode Triangle = KeyCode.Q;
  
    public KeyCode Decline = KeyCode.Space;
    public KeyCode DeclineAlt = KeyCode.Backspace;
    public KeyCode DeclineAlt2 = KeyCode.Escape;
  
    /// <summary>
    /// The defaults overlap: Return and KeypadEnter are the menu-accept keys and also L1Alt and L1
    /// below, and Escape is both DeclineAlt2 and Options.
    /// </summary>
    public KeyCode MenuAccept = KeyCode.Return;
    public KeyCode MenuAcceptAlt = KeyCode.KeypadEnter;
  
    public KeyCode Options = KeyCode.Escape;
    public KeyCode Touchpad = KeyCode.Tab;
    
    public KeyCode L1 = KeyCode.KeypadEnter;
    public KeyCode L1Alt = KeyCode.Return;
    public KeyCode R1 = KeyCode.Alpha1;
    
    public KeyCode L2 = KeyCode.RightShift;
    public KeyCode R2 = KeyCode.LeftShift;

    public KeyCode R3 = KeyCode.M;
    public KeyCode L3 = KeyCode.N;
    
    /// <summary>
    /// Static, unlike the fields above: one value is shared by every SchemeKeyboard, so
    /// ApplySettings on any instance overwrites it for all of them.
    /// </summary>
    public static KeyCode DpadUp = KeyCode.UpArrow;
    public static KeyCode DpadDown = KeyCode.DownArrow;
    public static KeyCode DpadLeft = KeyCode.LeftArrow;
    public static KeyCode DpadRight = KeyCode.RightArrow;
    
    public static KeyCode MoveUp = KeyCode.W;
    public static KeyCode MoveDown = KeyCode.S;
    public static KeyCode MoveLeft = KeyCode.A;
    public static KeyCode MoveRight = KeyCode.D;

    public static KeyCode RotateLeft = KeyCode.K;
    public static KeyCode RotateRight = KeyCode.L;




    public string FriendlyName { get { return "The Keyboard"; } }

    public string SettingsFileName { get { return "keyboard_settings.yaml"; } }

    /// <summary>
    /// Two outcomes. With the file present the bindings are updated from it, and any exception
    /// while reading, parsing or applying is logged as its message only and swallowed. With the
    /// file absent the default text is written and the bindings keep their current values for this
    /// call.
    /// </summary>
    public void AttemptToLoadSettings()
    {
	// Example: with the working directory /game, settingsPath becomes
	// /game/keyboard_settings.yaml.
	string currentPath = Path.GetFullPath(".");
	string settingsPath = Path.Combine(currentPath, SettingsFileName);
	if (File.Exists(settingsPath))
	{
	    Debug.Log("PATH EXISTS " + settingsPath);
	    try
	    {
		string fileText = File.ReadAllText(settingsPath);
		TextReader reader = new StringReader(fileText);
		// YamlDotNet's default Deserializer matches YAML keys to the snake_case property names
		// exactly; a key left out of the file leaves its property null.
		var deserializer = new Deserializer();
		var output = deserializer.Deserialize<KeyboardSettingsInFile>(reader);
		// Inside the try, so if ApplySettings throws partway, the fields assigned before the
		// failure keep their new values.
		ApplySettings(output);
	    }
	    catch (System.Exception ex)
	    {
		Debug.Log(ex.Message);
	    }
	}
	else
	{
	    Debug.Log("Writing to " + settingsPath);
	    // Outside the try, so a failed write is not caught here and reaches the caller; the
	    // written text is not parsed during this call.
	    File.WriteAllText(settingsPath, MainScript.Main.KeyboardSettings.text);
	}
    }

    /// <summary>
    /// Maps a KeyboardSettingsInFileMac entry by entry, with SquareAlt read from its own attack_alt
    /// key. Each line passes the field's current value as the second argument to EnumHelper.ToEnum,
    /// so how that helper treats a null or unknown name decides whether a binding keeps its value.
    /// </summary>
    void ApplySettings(KeyboardSettingsInFileMac output)
    {
	Accept = EnumHelper.ToEnum<KeyCode>(output.interact, Accept);
	Square = EnumHelper.ToEnum<KeyCode>(output.attack, Square);
	SquareAlt = EnumHelper.ToEnum<KeyCode>(output.attack_alt, SquareAlt);
	Triangle = EnumHelper.ToEnum<KeyCode>(output.order_crew, Triangle);
	Decline = EnumHelper.ToEnum<KeyCode>(output.roll, Decline);
	DeclineAlt = EnumHelper.ToEnum<KeyCode>(output.menu_back, DeclineAlt);
	MenuAccept = EnumHelper.ToEnum<KeyCode>(output.menu_accept, MenuAccept);
	MenuAcceptAlt = EnumHelper.ToEnum<KeyCode>(output.menu_accept_alt, MenuAcceptAlt);
	DpadUp = EnumHelper.ToEnum<KeyCode>(output.dpad_up, DpadUp);
	DpadDown = EnumHelper.ToEnum<KeyCode>(output.dpad_down, DpadDown);
	DpadLeft = EnumHelper.ToEnum<KeyCode>(output.dpad_left, DpadLeft);
	DpadRight = EnumHelper.ToEnum<KeyCode>(output.dpad_right, DpadRight);
	MoveUp = EnumHelper.ToEnum<KeyCode>(output.move_up, MoveUp);
	MoveDown = EnumHelper.ToEnum<KeyCode>(output.move_down, MoveDown);
	MoveLeft = EnumHelper.ToEnum<KeyCode>(output.move_left, MoveLeft);
	MoveRight = EnumHelper.ToEnum<KeyCode>(output.move_right, MoveRight);
	RotateLeft = EnumHelper.ToEnum<KeyCode>(output.rotate_left, RotateLeft);
	RotateRight = EnumHelper.ToEnum<KeyCode>(output.rotate_right, RotateRight);
	Options = EnumHelper.ToEnum<KeyCode>(output.pause, Options);
	Touchpad = EnumHelper.ToEnum<KeyCode>(output.map, Touchpad);
	L1 = EnumHelper.ToEnum<KeyCode>(output.spin_attack, L1);
	L1Alt = EnumHelper.ToEnum<KeyCode>(output.spin_attack_alt, L1Alt);
	R1 = EnumHelper.ToEnum<KeyCode>(output.crew_menu, R1);
	L2 = EnumHelper.ToEnum<KeyCode>(output.dash_attack, L2);
	R2 = EnumHelper.ToEnum<KeyCode>(output.sprint, R2);
	L3 = EnumHelper.ToEnum<KeyCode>(output.breadcrumbs, L3);
	R3 = EnumHelper.ToEnum<KeyCode>(output.reset_camera, R3);
    }

    /// <summary>
    /// Called by AttemptToLoadSettings. File keys name actions, fields name pad buttons. Example:
    /// the line "roll: LeftControl" sets output.roll to "LeftControl", which ToEnum turns into the
    /// new Decline key.
    /// </summary>
    void ApplySettings(KeyboardSettingsInFile output)
    {
	Accept = EnumHelper.ToEnum<KeyCode>(output.interact, Accept);
	Square = EnumHelper.ToEnum<KeyCode>(output.attack, Square);
	SquareAlt = EnumHelper.ToEnum<KeyCode>(output.attack, Square);
	Triangle = EnumHelper.ToEnum<KeyCode>(output.order_crew, Triangle);
	Decline = EnumHelper.ToEnum<KeyCode>(output.roll, Decline);
	DeclineAlt = EnumHelper.ToEnum<KeyCode>(output.menu_back, DeclineAlt);
	MenuAccept = EnumHelper.ToEnum<KeyCode>(output.menu_accept, MenuAccept);
	MenuAcceptAlt = EnumHelper.ToEnum<KeyCode>(output.menu_accept_alt, MenuAcceptAlt);
	DpadUp = EnumHelper.ToEnum<KeyCode>(output.dpad_up, DpadUp);
	DpadDown = EnumHelper.ToEnum<KeyCode>(output.dpad_down, DpadDown);
	DpadLeft = EnumHelper.ToEnum<KeyCode>(output.dpad_left, DpadLeft);
	DpadRight = EnumHelper.ToEnum<KeyCode>(output.dpad_right, DpadRight);
	MoveUp = EnumHelper.ToEnum<KeyCode>(output.move_up, MoveUp);
	MoveDown = EnumHelper.ToEnum<KeyCode>(output.move_down, MoveDown);
	MoveLeft = EnumHelper.ToEnum<KeyCode>(output.move_left, MoveLeft);
	MoveRight = EnumHelper.ToEnum<KeyCode>(output.move_right, MoveRight);
	RotateLeft = EnumHelper.ToEnum<KeyCode>(output.rotate_left, RotateLeft);
	RotateRight = EnumHelper.ToEnum<KeyCode>(output.rotate_right, RotateRight);
	Options = EnumHelper.ToEnum<KeyCode>(output.pause, Options);
	Touchpad = EnumHelper.ToEnum<KeyCode>(output.map, Touchpad);
	L1 = EnumHelper.ToEnum<KeyCode>(output.spin_attack, L1);
	L1Alt = EnumHelper.ToEnum<KeyCode>(output.spin_attack_alt, L1Alt);
	R1 = EnumHelper.ToEnum<KeyCode>(output.crew_menu, R1);
	L2 = EnumHelper.ToEnum<KeyCode>(output.dash_attack, L2);
	R2 = EnumHelper.ToEnum<KeyCode>(output.sprint, R2);
	L3 = EnumHelper.ToEnum<KeyCode>(output.breadcrumbs, L3);
	R3 = EnumHelper.ToEnum<KeyCode>(output.reset_camera, R3);
    }

    /// <summary>
    /// Deserialization target: each property is one key of the settings file, holding the KeyCode
    /// name as text.
    /// </summary>
    class KeyboardSettingsInFile
    {
	public string interact { get; set; }
	public string attack { get; set; }
	public string order_crew { get; set; }
	public string roll { get; set; }
	public string menu_accept { get; set; }
	public string menu_accept_alt { get; set; }
	public string menu_back { get; set; }
	public string dpad_up { get; set; }
	public string dpad_down { get; set; }
	public string dpad_left { get; set; }
	public string dpad_right { get; set; }
	public string move_up { get; set; }
	public string move_down { get; set; }
	public string move_left { get; set; }
	public string move_right { get; set; }
	public string rotate_left { get; set; }
	public string rotate_right { get; set; }
	public string pause { get; set; }
	public string map { get; set; }
	public string spin_attack { get; set; }
	public string spin_attack_alt { get; set; }
	public string crew_menu { get; set; }
	public string dash_attack { get; set; }
	public string sprint { get; set; }
	public string reset_camera { get; set; }
	public string breadcrumbs { get; set; }

	/// <summary>
	/// Reports only the interact entry.
	/// </summary>
	public override string ToString()
	{
	    return string.Format("Interact is {0}", interact);
	}
    }
    /// <summary>
    /// Same layout as KeyboardSettingsInFile plus an attack_alt key; read by the first
    /// ApplySettings overload.
    /// </summary>
    class KeyboardSettingsInFileMac
    {
	public string interact { get; set; }
	public string attack { get; set; }
	public string attack_alt { get; set; }
	public string order_crew { get; set; }
	public string roll { get; set; }
	public string menu_accept { get; set; }
	public string menu_accept_alt { get; set; }
	public string menu_back { get; set; }
	public string dpad_up { get; set; }
	public string dpad_down { get; set; }
	public string dpad_left { get; set; }
	public string dpad_right { get; set; }
	public string move_up { get; set; }
	public string move_down { get; set; }
	public string move_left { get; set; }
	public string move_right { get; set; }
	public string rotate_left { get; set; }
	public string rotate_right { get; set; }
	public string pause { get; set; }
	public string map { get; set; }
	public string spin_attack { get; set; }
	public string spin_attack_alt { get; set; }
	public string crew_menu { get; set; }
	public string dash_attack { get; set; }
	public string sprint { get; set; }
	public string reset_camera { get; set; }
	public string breadcrumbs { get; set; }

	public override string ToString()
	{
	    return string.Format("Interact is {0}", interact);
	}
    }
}
