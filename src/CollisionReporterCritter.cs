/*
 * Empty component with only a parameterless constructor and no behaviour of its own.
 */
using UnityEngine;

public class CollisionReporterCritter : MonoBehaviour
{
	public CollisionReporterCritter()
	{
	}

}
