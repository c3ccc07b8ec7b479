// Stand-in for Unity's UnityEngine.GUI (immediate-mode GUI): nothing is drawn and no control is ever used, so a
// slider gives back its value.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return leftValue <= rightValue ? Mathf.Clamp(value, leftValue, rightValue) : Mathf.Clamp(value, rightValue, leftValue);
		}
	}
}
