using UnityEngine;

/// <summary>
/// The screens laid out over the whole screen; where the code places things by world position,
/// its locators sit at GUI positions turned to world units.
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
}
