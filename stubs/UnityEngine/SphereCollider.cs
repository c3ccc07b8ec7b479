// Stand-in for Unity's UnityEngine.SphereCollider: a sphere (centre and radius in local space) for the trigger checks.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool OverlapsSphere(Vector3 centre, float otherRadius)
		{
			Vector3 scale = transform.lossyScale;
			float worldRadius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 worldCentre = transform.TransformPoint(center);
			return (worldCentre - centre).sqrMagnitude <= (worldRadius + otherRadius) * (worldRadius + otherRadius);
		}
	}
}
