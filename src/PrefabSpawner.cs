/*
 * Acts as a one-shot spawner. Go picks a prefab from PrefabTable and instantiates it at the
 * spawner's position and rotation, under the spawner's parent. It then destroys the spawner
 * whether or not anything was spawned.
 */
using UnityEngine;


public class PrefabSpawner : MonoBehaviour, ISpawner
{	
	

	public OddmentTableGo PrefabTable;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	
	
	public void TriggerGo()
	{

	}
	
	public void Go()
	{
		PrefabTable.Init();
		
		if (PrefabTable.Count > 0)
		{
			GameObject prefab = PrefabTable.Pick();

            // A null pick means the table chose nothing, so the spawner removes itself and returns
            // early.
            if (prefab == null)
            {
                Debug.Log("Prefab spawner picked to spawn nothing");
                Destroy(base.gameObject);
                return;
            }

            GameObject go = Instantiate(prefab, transform.position, transform.rotation) as GameObject;

            // if our parent is a hex, then parent the spawned object to that hex
            if (base.gameObject.transform.parent != null)
            {

                // The spawned object is re-parented to the spawner's parent, so it stays attached
                // after the spawner is destroyed.
                go.transform.parent = base.gameObject.transform.parent;

            }
            else
            {
                Debug.Log("For all spawning to work correctly. The item spawner should be a child of a hex.");
            }


		}
		
		// Also reached when the table is empty, so the spawner is removed after any call to Go.
		Destroy(this.gameObject);
	}
	
	public NavNode HomeNavNode
	{
		get
		{
            return MainScript.Main.Island.NavNodeNearBoatList[0];
		}
	}
	
	
	public GameObject GameObject
	{
		get { return this.gameObject; }
	}
	
	
	public void OnDeath (GameObject _gameObject)
	{
		
	}
	
}
