// Stand-in for Unity's UnityEngine.SphereCollider: a sphere (centre and radius in local space) for the trigger checks and the casts and overlaps of Physics.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool OverlapsSphere(Vector3 centre, float otherRadius)
		{
			Vector3 worldCentre = transform.TransformPoint(center);
			float worldRadius = WorldRadius();
			return (worldCentre - centre).sqrMagnitude <= (worldRadius + otherRadius) * (worldRadius + otherRadius);
		}

		internal override bool Intersect(Ray ray, float castRadius, out float distance, out Vector3 normal)
		{
			return IntersectSphere(ray, transform.TransformPoint(center), WorldRadius() + castRadius, out distance, out normal);
		}

		private float WorldRadius()
		{
			Vector3 scale = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
		}
	}
}
