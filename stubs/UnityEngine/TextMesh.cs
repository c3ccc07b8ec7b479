// Stand-in for Unity's UnityEngine.TextMesh: keeps its text and colour; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
