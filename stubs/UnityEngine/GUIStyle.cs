// Stand-in for Unity's UnityEngine.GUIStyle and GUIStyleState: keeps the text colours a GUI label would use.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
}
