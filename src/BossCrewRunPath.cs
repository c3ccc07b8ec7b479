using UnityEngine;

/// <summary>
/// The path one crew member runs into the boss arena: node 0 is where they are placed, node 1 sets
/// their facing, and they run through the rest in order.
/// </summary>
public class BossCrewRunPath : MonoBehaviour
{
	public GameObject[] Nodes;
}
