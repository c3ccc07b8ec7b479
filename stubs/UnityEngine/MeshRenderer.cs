// Stand-in for Unity's UnityEngine.MeshRenderer: a Renderer for a MeshFilter's mesh; nothing is drawn.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
