// Stand-in for Unity's UnityEngine.QueryTriggerInteraction: whether queries report trigger colliders.
namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}
}
