/*
 * Logs the name of each collider that stays inside this object's trigger, on every physics step.
 */
using UnityEngine;

public class AIColliderDamage : MonoBehaviour {

	public AIColliderDamage() {}
	
	void OnTriggerStay(Collider other)
    {
        Debug.Log("Critter has collided with " + other.gameObject.name);
        if (other.gameObject.layer == Layer.Player)
		{
		}
    }
}
