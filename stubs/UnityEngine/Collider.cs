// Stand-in for Unity's UnityEngine.Collider: keeps its settings; with no physics engine it only takes part in
// the trigger checks that CharacterController.Move makes and in the casts and overlaps of Physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger;

		/// <summary>Whether this collider overlaps the world-space sphere; shapes other than box, sphere and character controller never do.</summary>
		internal virtual bool OverlapsSphere(Vector3 centre, float radius)
		{
			return false;
		}

		/// <summary>Where a sphere of the radius (0 for a ray) moved along the ray first meets this collider, with the
		/// surface normal there; false when it never does or starts inside. Shapes other than box, sphere and character
		/// controller never do.</summary>
		internal virtual bool Intersect(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>A sphere cast against a sphere: the ray against the sphere grown by the cast's radius.</summary>
		internal static bool IntersectSphere(Ray ray, Vector3 centre, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 toOrigin = ray.origin - centre;
			float c = toOrigin.sqrMagnitude - radius * radius;
			if (c <= 0f)
				return false;
			float b = Vector3.Dot(toOrigin, ray.direction);
			float discriminant = b * b - c;
			if (b > 0f || discriminant < 0f)
				return false;
			distance = -b - Mathf.Sqrt(discriminant);
			normal = (ray.GetPoint(distance) - centre).normalized;
			return true;
		}
	}
}
