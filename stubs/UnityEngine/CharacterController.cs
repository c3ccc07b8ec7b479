// Stand-in for Unity's UnityEngine.CharacterController: Move shifts the transform by the motion; a downward move
// stops on the top of a solid box collider below (the floor, or one up to Unity's default step offset above the
// foot), nothing else blocks it. It sends trigger messages for the trigger colliders its sphere enters and leaves,
// and Physics' casts and overlaps take it as an upright capsule of Unity's default height around its centre.
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		/// <summary>Unity's default step offset: a floor this far above the foot still catches a downward move.</summary>
		private const float StepOffset = 0.3f;

		private Vector3 _velocity;
		private readonly List<Collider> _touching = new List<Collider>();

		public Vector3 velocity { get { return _velocity; } }

		/// <summary>Does nothing while disabled, as in Unity.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled)
				return CollisionFlags.None;
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			CollisionFlags flags = CollisionFlags.None;
			float floor;
			if (motion.y < 0f && FloorBelow(to, from.y, out floor))
			{
				to.y = floor;
				flags = CollisionFlags.Below;
			}
			transform.position = to;
			_velocity = Time.deltaTime > 0f ? (to - from) / Time.deltaTime : Vector3.zero;
			UpdateTriggers();
			return flags;
		}

		/// <summary>Unity's default height: the controller is an upright capsule of this height around its centre.</summary>
		private const float Height = 2f;

		internal override bool OverlapsSphere(Vector3 centre, float otherRadius)
		{
			float reach = radius + otherRadius;
			return (NearestOnAxis(centre) - centre).sqrMagnitude <= reach * reach;
		}

		/// <summary>A cast against the capsule: its upright body, else the sphere of its nearer end.</summary>
		internal override bool Intersect(Ray ray, float castRadius, out float distance, out Vector3 normal)
		{
			Vector3 bottom = NearestOnAxis(new Vector3(0f, float.NegativeInfinity, 0f));
			Vector3 top = NearestOnAxis(new Vector3(0f, float.PositiveInfinity, 0f));
			float reach = radius + castRadius;
			distance = 0f;
			normal = Vector3.zero;
			if ((NearestOnAxis(ray.origin) - ray.origin).sqrMagnitude <= reach * reach)
				return false;
			// The body: the ray against the circle of the capsule's radius, seen from above.
			Vector2 flatOrigin = new Vector2(ray.origin.x - bottom.x, ray.origin.z - bottom.z);
			Vector2 flatDirection = new Vector2(ray.direction.x, ray.direction.z);
			float a = flatDirection.sqrMagnitude;
			if (a > 1e-12f)
			{
				float b = Vector2.Dot(flatOrigin, flatDirection);
				float discriminant = b * b - a * (flatOrigin.sqrMagnitude - reach * reach);
				if (discriminant >= 0f)
				{
					float t = (-b - Mathf.Sqrt(discriminant)) / a;
					Vector3 point = ray.GetPoint(t);
					if (t >= 0f && point.y >= bottom.y && point.y <= top.y)
					{
						distance = t;
						normal = new Vector3(point.x - bottom.x, 0f, point.z - bottom.z).normalized;
						return true;
					}
				}
			}
			float toBottom, toTop;
			Vector3 bottomNormal, topNormal;
			bool hitsBottom = IntersectSphere(ray, bottom, reach, out toBottom, out bottomNormal);
			bool hitsTop = IntersectSphere(ray, top, reach, out toTop, out topNormal);
			if (hitsBottom && (!hitsTop || toBottom <= toTop))
			{
				distance = toBottom;
				normal = bottomNormal;
				return true;
			}
			distance = toTop;
			normal = topNormal;
			return hitsTop;
		}

		/// <summary>The point of the capsule's axis (between the centres of its end spheres) nearest to point.</summary>
		private Vector3 NearestOnAxis(Vector3 point)
		{
			Vector3 middle = transform.position + center;
			float half = Mathf.Max(Height * 0.5f - radius, 0f);
			return new Vector3(middle.x, Mathf.Clamp(point.y, middle.y - half, middle.y + half), middle.z);
		}

		/// <summary>The highest top of a solid box collider under point whose top lies between point.y and fromY plus the step offset.</summary>
		private bool FloorBelow(Vector3 point, float fromY, out float floor)
		{
			bool found = false;
			floor = float.NegativeInfinity;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || box.isTrigger || !box.gameObject.activeInHierarchy || box.transform.IsChildOf(transform))
					continue;
				float top;
				if (box.TopAt(point, out top) && top <= fromY + StepOffset && top >= point.y && top > floor)
				{
					floor = top;
					found = true;
				}
			}
			return found;
		}

		/// <summary>Checks this controller's sphere against every enabled trigger on an active object and sends
		/// OnTriggerEnter/Stay/Exit to both sides, as against the overlaps found on the previous move.</summary>
		private void UpdateTriggers()
		{
			Vector3 centre = transform.position + center;
			var now = new List<Collider>();
			foreach (Collider other in Physics.OverlapSphere(centre, radius))
			{
				if (other.isTrigger && other != this && !other.transform.IsChildOf(transform))
					now.Add(other);
			}
			foreach (Collider other in _touching.ToArray())
			{
				if (!now.Contains(other) && other != null)
				{
					Send(other.gameObject, "OnTriggerExit", this);
					Send(gameObject, "OnTriggerExit", other);
				}
			}
			foreach (Collider other in now)
			{
				string message = _touching.Contains(other) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(other.gameObject, message, this);
				Send(gameObject, message, other);
			}
			_touching.Clear();
			_touching.AddRange(now);
		}

		private static void Send(GameObject target, string message, Collider other)
		{
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
