// Stand-in for Unity's UnityEngine.CharacterController: Move shifts the transform by the motion; sideways its
// capsule stops at a solid (non-trigger) enabled collider it would enter, and slides along it, and a downward move
// stops on the top of a solid box collider below (the floor, or one up to Unity's default step offset above the
// foot). It sends trigger messages for the trigger colliders its sphere enters and leaves, and Physics' casts and
// overlaps take it as an upright capsule of Unity's default height around its centre.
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
			CollisionFlags flags = CollisionFlags.None;
			Vector3 to = from + Slide(new Vector3(motion.x, 0f, motion.z), ref flags);
			to.y += motion.y;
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

		/// <summary>Unity's default skin width, the gap kept to a collider the capsule stops at.</summary>
		private const float SkinWidth = 0.08f;

		/// <summary>
		/// The sideways part of a move, as Unity's controller makes it: the capsule (the spheres along its axis) goes
		/// along the way until it would enter a solid collider it is not already inside, stops a skin's width short of
		/// it and slides along its face with the rest of the way, a few times over.
		/// </summary>
		private Vector3 Slide(Vector3 way, ref CollisionFlags flags)
		{
			List<Collider> solids = Solids();
			Vector3 moved = Vector3.zero;
			for (int pass = 0; pass < 3 && way.sqrMagnitude > 1e-10f; pass++)
			{
				float length = way.magnitude;
				Vector3 direction = way / length;
				float nearest = float.PositiveInfinity;
				Vector3 normal = Vector3.zero;
				Vector3 bottom = NearestOnAxis(new Vector3(0f, float.NegativeInfinity, 0f)) + moved;
				float axis = NearestOnAxis(new Vector3(0f, float.PositiveInfinity, 0f)).y - bottom.y;
				for (float up = 0f; up <= axis + 1e-4f; up += Mathf.Max(radius, 0.1f))
				{
					Ray ray = new Ray(bottom + Vector3.up * Mathf.Min(up, axis), direction);
					foreach (Collider solid in solids)
					{
						float distance;
						Vector3 face;
						if (solid.Intersect(ray, radius, out distance, out face) && distance < nearest)
						{
							nearest = distance;
							normal = new Vector3(face.x, 0f, face.z).normalized;
						}
					}
				}
				if (nearest > length + SkinWidth)
					return moved + way;
				flags |= CollisionFlags.Sides;
				float go = Mathf.Clamp(nearest - SkinWidth, 0f, length);
				moved += direction * go;
				way = direction * (length - go);
				way -= normal * Vector3.Dot(way, normal);
			}
			return moved;
		}

		/// <summary>The solid colliders a sideways move can meet: enabled, on active objects, not this controller's own,
		/// and no box whose top lies within the step offset above the foot (that is stepped onto, as the floor is).</summary>
		private List<Collider> Solids()
		{
			var solids = new List<Collider>();
			float foot = transform.position.y;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!collider.enabled || collider.isTrigger || !collider.gameObject.activeInHierarchy || collider.transform.IsChildOf(transform))
					continue;
				BoxCollider box = collider as BoxCollider;
				float top;
				if (box != null && box.TopAt(box.transform.TransformPoint(box.center), out top) && top <= foot + StepOffset)
					continue;
				solids.Add(collider);
			}
			return solids;
		}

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
