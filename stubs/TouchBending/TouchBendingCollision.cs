// Stand-in for TouchBendingCollision, the plant part of a bought Unity grass-bending asset: keeps the
// materials it is given; the plant is not bent.
using UnityEngine;

public class TouchBendingCollision : MonoBehaviour
{
	public Material SimpleBendingMaterial;
	public Material TouchBendingMaterial;

	public void ManualUpdate()
	{
	}
}
