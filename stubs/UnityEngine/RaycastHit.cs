// Stand-in for Unity's UnityEngine.RaycastHit: what a cast found (the stand-in's casts find nothing).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}
}
