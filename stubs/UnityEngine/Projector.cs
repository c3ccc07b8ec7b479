// Stand-in for Unity's UnityEngine.Projector: keeps its material and size; nothing is projected.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		public Material material;
		public float orthographicSize = 10f;
	}
}
