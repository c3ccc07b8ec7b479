// Stand-in for Unity's UnityEngine.CharacterController: Move shifts the transform by the motion (nothing blocks it)
// and sends trigger messages for the trigger colliders its sphere enters and leaves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		private Vector3 _velocity;
		private readonly List<Collider> _touching = new List<Collider>();

		public Vector3 velocity { get { return _velocity; } }

		/// <summary>Does nothing while disabled, as in Unity.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled)
				return CollisionFlags.None;
			transform.position += motion;
			_velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			UpdateTriggers();
			return CollisionFlags.Below;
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
