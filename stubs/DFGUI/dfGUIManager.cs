// Stand-in for DFGUI's dfGUIManager (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>
/// The root of the user interface. GUI coordinates run from the top-left corner of the screen with y
/// pointing down, FixedHeight units from top to bottom; the root spans two world units in height.
/// </summary>
public class dfGUIManager : MonoBehaviour
{
	const float FixedHeight = 600f;

	/// <summary>World units per GUI unit.</summary>
	internal float PixelsToUnits()
	{
		return 2f / FixedHeight;
	}

	/// <summary>Where a world point appears through the main camera, in GUI coordinates.</summary>
	public Vector2 WorldPointToGUI(Vector3 worldPoint)
	{
		return ScreenToGui(Camera.main.WorldToScreenPoint(worldPoint));
	}

	/// <summary>A screen point (pixels, y up from the bottom) in GUI coordinates.</summary>
	internal Vector2 ScreenToGui(Vector2 screenPoint)
	{
		float scale = FixedHeight / Screen.height;
		return new Vector2(screenPoint.x * scale, (Screen.height - screenPoint.y) * scale);
	}
}
