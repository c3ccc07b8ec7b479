// Stand-in for Unity's UnityEngine.Physics: there is no physics engine and nothing is simulated; casts and overlaps
// are answered against the scene's enabled colliders on active objects (boxes, spheres, and character controllers
// taken as upright capsules), within the layer mask, triggers included unless QueryTriggerInteraction.Ignore says otherwise.
// As in Unity, a cast finds no collider that it starts inside.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		private const int DefaultRaycastLayers = -5;

		public static float defaultContactOffset = 0.01f;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hitInfo;
			return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hitInfo;
			return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var found = new List<Collider>();
			foreach (Collider collider in Candidates(layerMask, queryTriggerInteraction))
			{
				if (collider.OverlapsSphere(position, radius))
					found.Add(collider);
			}
			return found.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
		}

		/// <summary>The enabled colliders on active objects, on a layer in the mask, without triggers when the query ignores them.</summary>
		private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				if (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
					continue;
				yield return collider;
			}
		}

		/// <summary>The nearest collider that a sphere of the radius (0 for a ray) meets, moved from origin along direction.</summary>
		private static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude == 0f)
				return false;
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider collider in Candidates(layerMask, queryTriggerInteraction))
			{
				float distance;
				Vector3 normal;
				if (!collider.Intersect(ray, radius, out distance, out normal) || distance > maxDistance || (found && distance >= hitInfo.distance))
					continue;
				found = true;
				hitInfo.collider = collider;
				hitInfo.distance = distance;
				hitInfo.normal = normal;
				hitInfo.point = ray.GetPoint(distance) - normal * radius;
			}
			return found;
		}
	}
}
