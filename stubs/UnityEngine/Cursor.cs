// Stand-in for Unity's UnityEngine.Cursor: stored visibility; nothing is drawn.
namespace UnityEngine
{
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
