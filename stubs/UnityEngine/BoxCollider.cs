// Stand-in for Unity's UnityEngine.BoxCollider: a box (centre and size in local space) for the trigger checks and, when solid, a floor CharacterController stands on, and a shape for the casts and overlaps of Physics.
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

		internal override bool Intersect(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			// The slab test in local space, the box grown by the cast's radius along each axis. A point
			// origin + t * direction maps to local origin + t * local direction, so t stays the world distance.
			distance = 0f;
			normal = Vector3.zero;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformVector(ray.direction);
			Vector3 scale = transform.lossyScale;
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			int enterAxis = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = size[axis] * 0.5f + (radius > 0f ? radius / Mathf.Max(Mathf.Abs(scale[axis]), 1e-6f) : 0f);
				float low = center[axis] - half, high = center[axis] + half;
				if (Mathf.Abs(direction[axis]) < 1e-9f)
				{
					if (origin[axis] < low || origin[axis] > high)
						return false;
					continue;
				}
				float t1 = (low - origin[axis]) / direction[axis];
				float t2 = (high - origin[axis]) / direction[axis];
				if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
				if (t1 > enter) { enter = t1; enterAxis = axis; }
				if (t2 < leave) leave = t2;
			}
			if (enter > leave || enter < 0f)
				return false;
			Vector3 localNormal = Vector3.zero;
			localNormal[enterAxis] = direction[enterAxis] > 0f ? -1f : 1f;
			distance = enter;
			normal = transform.TransformDirection(localNormal).normalized;
			return true;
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
