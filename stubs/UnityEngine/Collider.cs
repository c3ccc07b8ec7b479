// Stand-in for Unity's UnityEngine.Collider: keeps its settings; with no physics engine it only takes part in
// the trigger checks that CharacterController.Move makes.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger;

		/// <summary>Whether this collider overlaps the world-space sphere; shapes other than box and sphere never do.</summary>
		internal virtual bool OverlapsSphere(Vector3 centre, float radius)
		{
			return false;
		}
	}
}
