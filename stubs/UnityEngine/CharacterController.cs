// Stand-in for Unity's UnityEngine.CharacterController: Move shifts the transform by the motion; a downward move
// stops on the top of a solid box collider below (the floor, or one up to Unity's default step offset above the
// foot), nothing else blocks it. It sends trigger messages for the trigger colliders its sphere enters and leaves,
// and Physics' casts and overlaps take it as that sphere.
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

		internal override bool OverlapsSphere(Vector3 centre, float otherRadius)
		{
			float reach = radius + otherRadius;
			return (transform.position + center - centre).sqrMagnitude <= reach * reach;
		}

		internal override bool Intersect(Ray ray, float castRadius, out float distance, out Vector3 normal)
		{
			return IntersectSphere(ray, transform.position + center, radius + castRadius, out distance, out normal);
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
			foreach (Collider other in Object.FindObjectsOfType<Collider>())
			{
				if (other == this || !other.enabled || !other.isTrigger || !other.gameObject.activeInHierarchy)
					continue;
				if (other.transform.IsChildOf(transform))
					continue;
				if (other.OverlapsSphere(centre, radius))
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
