/*
 * Empty component with only a parameterless constructor and no behaviour of its own.
 */
using UnityEngine;

public class CollisionReporterPlayer : MonoBehaviour
{
	public CollisionReporterPlayer()
	{
	}

}
