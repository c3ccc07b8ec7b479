// Stand-in for Unity's UnityEngine.CollisionFlags: which sides of a CharacterController touched something in Move.
namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}
}
