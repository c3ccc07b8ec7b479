/*
 * Each frame places this object one unit above the player and one unit sideways toward the ship
 * mesh, on the flat ground plane, as a direction marker.
 */
using UnityEngine;

public class Pointer : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
	    if (!MainScript.Main || !MainScript.Main.Island || !MainScript.Main.Island.Ship || !MainScript.Main.Island.Ship.ShipMesh)
	    {
	        return;
	    }
		Vector3 dir = MainScript.Main.Island.Ship.ShipMesh.gameObject.transform.position-MainScript.Main.PlayerObject.transform.position;
		dir.y = 0;
        dir.Normalize();
        transform.position = MainScript.Main.PlayerObject.transform.position + new Vector3(0,1,0) + dir;
	}
}
