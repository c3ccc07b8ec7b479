/*
 * Holds mine-laying tuning and picks random mine spots. CalcRandomMineLocation chooses one of the
 * headings spaced every 360/Distribution degrees about the object's up axis. It then picks the
 * centre of one of LinePositions equal bands between MineRadiusMin and MineRadiusMax. GameObject
 * returns BoneToRotate when it is assigned, and this object otherwise.
 */
using UnityEngine;

public class SporeSettings : MonoBehaviour {
    public GameObject PrefabLandMine;
    public GameObject EjectMarker;

    public GameObject BoneToRotate;

    public int MaxMineNumber = 4;
    public float MineRadiusMax = 4.0f;
    public float MineRadiusMin = 2.0f;
    public float MinePlaceRateSecs = 3.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int Distribution = 12;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int LinePositions = 3;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int MinesInPlay = 3;

    public float TrackSpeed = 30.0f;

	public void Awake()
	{
		
	}

    public Vector3 CalcRandomMineLocation()
    {
        float angle = 360.0f/Distribution;

        int randomType = UnityEngine.Random.Range(0,Distribution-1);

        angle = angle * randomType;

        // Turns the object's forward vector about its own up axis, so the headings follow the
        // object's facing.
        Vector3 randomDir = Quaternion.AngleAxis(angle,gameObject.transform.up) * gameObject.transform.forward;

        
        float segment = (MineRadiusMax - MineRadiusMin) / LinePositions;

        // The integer Random.Range excludes its maximum, so a band from 0 to LinePositions-1 is
        // chosen. Example: radii 2 to 4 with 3 bands give distances of about 2.33, 3.0 and 3.67.
        float specificDistance = MineRadiusMin + ((UnityEngine.Random.Range(0,LinePositions)*segment) + (segment*0.5f));
        
        return gameObject.transform.position + (randomDir * specificDistance);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        U.DrawCircleXZ(gameObject.transform.position, MineRadiusMin, 30);
        U.DrawCircleXZ(gameObject.transform.position, MineRadiusMax, 30);
    }

    public GameObject GameObject
    {
        get
        {
            if (BoneToRotate != null)
            {
                return BoneToRotate;
            }
            else
            {
                return gameObject;
            }
        }
    }
}
