/*
 * Links a pooled object to its GameObjectPool: OnNotNeeded reports the object back to Owner, while
 * CleanUp only deactivates it.
 */
using UnityEngine;

public class OwnedByPool : MonoBehaviour
{
	public GameObjectPool Owner;

	public void OnNotNeeded()
	{
		Owner.OnDie(this.gameObject);
	}

    internal void CleanUp()
    {
        gameObject.SetActive(false);
    }
}
