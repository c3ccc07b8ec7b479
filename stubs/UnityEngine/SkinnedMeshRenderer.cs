// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer: a Renderer that keeps the mesh it would skin; nothing is drawn.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
}
