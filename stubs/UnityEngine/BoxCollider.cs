// Stand-in for Unity's UnityEngine.BoxCollider: a box (centre and size in local space) for the trigger checks.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool OverlapsSphere(Vector3 centre, float radius)
		{
			// The point of the box nearest the sphere's centre, found in local space.
			Vector3 local = transform.InverseTransformPoint(centre);
			Vector3 half = size * 0.5f;
			Vector3 nearest = new Vector3(
				Mathf.Clamp(local.x, center.x - half.x, center.x + half.x),
				Mathf.Clamp(local.y, center.y - half.y, center.y + half.y),
				Mathf.Clamp(local.z, center.z - half.z, center.z + half.z));
			return (transform.TransformPoint(nearest) - centre).sqrMagnitude <= radius * radius;
		}
	}
}
