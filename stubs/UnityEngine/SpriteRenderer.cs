// Stand-in for Unity's UnityEngine.SpriteRenderer: a Renderer that keeps its tint colour; nothing is drawn.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}
}
