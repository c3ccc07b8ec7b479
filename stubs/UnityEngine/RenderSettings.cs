// Stand-in for Unity's UnityEngine.RenderSettings: keeps the scene's lighting settings; nothing is drawn.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
