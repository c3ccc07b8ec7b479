// Stand-in for Unity's UnityEngine.GUI (immediate-mode GUI): nothing is drawn and no control is ever used, so a
// slider gives back its value. The texts of the labels and boxes given in the frame's OnGUI pass are kept, with
// their style, for the host to read (Shown).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>A label or box given in the last OnGUI pass: its text and its style (null for the default).</summary>
		public struct ShownText
		{
			public string Text;
			public GUIStyle Style;
		}

		/// <summary>The labels and boxes of the last OnGUI pass, in the order they were given.</summary>
		public static readonly List<ShownText> Shown = new List<ShownText>();

		/// <summary>Called by EngineLoop before each frame's OnGUI calls.</summary>
		internal static void BeginPass() { Shown.Clear(); }

		public static void Label(Rect position, string text) { Shown.Add(new ShownText { Text = text }); }
		public static void Label(Rect position, string text, GUIStyle style) { Shown.Add(new ShownText { Text = text, Style = style }); }
		public static void Box(Rect position, string text) { Shown.Add(new ShownText { Text = text }); }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return leftValue <= rightValue ? Mathf.Clamp(value, leftValue, rightValue) : Mathf.Clamp(value, rightValue, leftValue);
		}
	}
}
