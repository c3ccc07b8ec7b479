using UnityEngine;

/// <summary>
/// The screens laid out over the whole screen (the island choice, the controls page), the menus'
/// own controls and the notices that slide in over play; where the code places things by world
/// position, its locators sit at GUI positions turned to world units.
/// </summary>
public static partial class GameScene
{
	/// <summary>The screen in GUI units: dfGUIManager's 600 high, 16:9 as the 1920 x 1080 screen.</summary>
	static readonly Vector2 GuiScreen = new Vector2(600f * 16f / 9f, 600f);

	/// <summary>World units per GUI unit: the GUI root spans two world units over its 600.</summary>
	const float GuiUnit = 2f / 600f;

	/// <summary>Puts obj at a GUI position (from its parent's top-left corner, y down).</summary>
	static void PlaceAt(GameObject obj, float x, float y)
	{
		obj.transform.localPosition = new Vector3(x, -y, 0f) * GuiUnit;
	}

	/// <summary>
	/// The island choice: the hardness panel (the hardness of the island under the cursor, or a
	/// message for the tutorial's and the boss's) and the shelf shown while tablets were rolled.
	/// </summary>
	static ScreenChooseIsland BuildChooseIslandScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "ChooseIsland");
		ScreenChooseIsland screen = obj.AddComponent<ScreenChooseIsland>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.Control.Size = GuiScreen;
		GameObject panel = Child(obj, "HardnessPanel");
		screen.HardnessPanel = panel.AddComponent<UIHardnessPanel>();
		screen.HardnessPanel.Label = Child(panel, "Label").AddComponent<dfLabel>();
		screen.HardnessPanel.Icon = Child(panel, "Icon").AddComponent<dfSprite>();
		screen.HardnessPanel.Message = Child(panel, "Message").AddComponent<dfLabel>();
		screen.Shelf = Child(obj, "Shelf").AddComponent<dfControl>();
		return screen;
	}

	/// <summary>
	/// The controls page: the keyboard's and the gamepad's pictures, each with the labels of
	/// UIController's controls. The keyboard's labels are named after the keys they point at (the
	/// key map's defaults, SchemeKeyboard's), and the hint to use a gamepad.
	/// </summary>
	static ScreenControls BuildControlsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Controls");
		ScreenControls screen = obj.AddComponent<ScreenControls>();
		screen.Control = obj.AddComponent<dfControl>();
		SchemeKeyboard keys = new SchemeKeyboard();
		string[] keyNames =
		{
			string.Join(" ", SchemeKeyboard.DpadUp, SchemeKeyboard.DpadLeft, SchemeKeyboard.DpadDown, SchemeKeyboard.DpadRight),
			string.Join(" ", SchemeKeyboard.MoveUp, SchemeKeyboard.MoveLeft, SchemeKeyboard.MoveDown, SchemeKeyboard.MoveRight),
			string.Join(" ", SchemeKeyboard.RotateLeft, SchemeKeyboard.RotateRight),
			keys.Accept.ToString(),
			keys.Decline.ToString(),
			keys.Triangle.ToString(),
			keys.Square.ToString(),
			keys.R1.ToString(),
			keys.R2.ToString(),
			keys.Options.ToString(),
			keys.Touchpad.ToString(),
			"NoUse1",
			"NoUse2",
			keys.L3.ToString(),
		};
		GameObject keyboard = Child(obj, "ControlsKeyboard");
		screen.ControlsKeyboard = keyboard.AddComponent<dfControl>();
		dfLabel[] keyLabels = new dfLabel[keyNames.Length];
		for (int i = 0; i < keyLabels.Length; i++)
		{
			keyLabels[i] = Child(keyboard, keyNames[i]).AddComponent<dfLabel>();
		}
		keyboard.AddComponent<UIController>().ControlLabelList = keyLabels;
		GameObject pad = Child(obj, "ControlsXboxOne");
		screen.ControlsXboxOne = pad.AddComponent<dfControl>();
		pad.AddComponent<UIController>().ControlLabelList = Labels(pad, "Control", keyNames.Length);
		screen.GamepadRecommended = Child(obj, "GamepadRecommended").AddComponent<dfLabel>();
		// Built hidden: the labels take their text when it first shows, once the text table is read.
		obj.SetActive(false);
		return screen;
	}

	/// <summary>
	/// The menus' own parts: the control the message boxes are placed in, centred or low on it, and
	/// the quad that fades the screen to and from black.
	/// </summary>
	static void AddMenusControls(Menus menus)
	{
		menus.Control = Child(menus.gameObject, "Control").AddComponent<dfControl>();
		menus.Control.Size = GuiScreen;
		menus.FadeQuad = Child(menus.gameObject, "FadeQuad").AddComponent<dfPanel>();
		menus.FadeQuad.Size = GuiScreen;
	}

	/// <summary>
	/// The bonus message and the item's duration notice: each slides in a panel holding its labels
	/// (UISlideIn hides the panel until it is sent on screen).
	/// </summary>
	static void BuildNotices(Menus menus, GameObject ui)
	{
		GameObject bonus = Child(ui, "BonusMessage");
		menus.BonusMessage = bonus.AddComponent<UIBonusMessage>();
		GameObject bonusPanel = Child(bonus, "Panel");
		bonusPanel.AddComponent<dfControl>();
		menus.BonusMessage.SlideIn = bonusPanel.AddComponent<UISlideIn>();
		menus.BonusMessage.Title = Child(bonusPanel, "Title").AddComponent<dfLabel>();
		menus.BonusMessage.Desc = Child(bonusPanel, "Desc").AddComponent<dfLabel>();
		GameObject duration = Child(ui, "DurationBonus");
		menus.DurationBonus = duration.AddComponent<DurationBonus>();
		GameObject durationPanel = Child(duration, "Panel");
		durationPanel.AddComponent<dfControl>();
		menus.DurationBonus.SlideIn = durationPanel.AddComponent<UISlideIn>();
		menus.DurationBonus.Notice = Child(durationPanel, "Notice").AddComponent<dfLabel>();
	}
}
