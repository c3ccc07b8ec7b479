// Stand-in for Unity's UnityEngine.BoxCollider: a box (centre and size in local space) for the trigger checks and, when solid, a floor CharacterController stands on.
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

		/// <summary>The world height of the box's top face over point, if point lies within the box's x/z extent.</summary>
		internal bool TopAt(Vector3 point, out float top)
		{
			Vector3 local = transform.InverseTransformPoint(point);
			Vector3 half = size * 0.5f;
			top = 0f;
			if (Mathf.Abs(local.x - center.x) > half.x || Mathf.Abs(local.z - center.z) > half.z)
				return false;
			top = transform.TransformPoint(new Vector3(local.x, center.y + half.y, local.z)).y;
			return true;
		}
	}
}
