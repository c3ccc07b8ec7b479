/*
 * Fires a Normal bullet from BulletLocation along its forward axis every ShootEveryXSeconds while
 * the game and critters are unpaused, and only when the player is within 20 units on the XZ plane.
 * A skipped shot still restarts the timer.
 */
using UnityEngine;

[SelectionBase]
public class TrapShooter : MonoBehaviour 
{
	
    public MeshRenderer Mesh;
    public GameObject BulletLocation;
    public float ShootEveryXSeconds = 3f;
    public int Damage = 10;

    private float _counter;

	public void Start () 
	{
        // Random.value lies between 0 and 1, so the first shot comes after up to 10 seconds, which
        // staggers traps placed together.
        _counter = Random.value * 10f;
	}

    private void Update()
    {
        // Returning before the countdown freezes the timer for as long as either pause is active.
        if (MainScript.Main.IsPaused || MainScript.Main.PauseCritter)
        {
            return;
        }

        _counter -= Time.deltaTime;
        if (_counter <= 0)
        {
            // Resetting to the full interval drops any overshoot; a frame that lands 0.2 s past
            // zero still waits another 3 s.
            _counter = ShootEveryXSeconds;
            if (U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, transform.position) < 20)
            {
                MainScript.Main.BulletManager.CreateBullet(BulletLocation.transform.position, BulletLocation.transform.forward, gameObject, eBulletType.Normal, Damage);
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        RaycastHit hit;
        var rayLength = 10f;
        // The editor gizmo is cut short at the first collider within 10 units.
        if (Physics.Raycast(BulletLocation.transform.position, Vector3.forward, out hit, rayLength))
        {
            rayLength = hit.distance;
        }

        Gizmos.color = Color.red;
        Vector3 fwd = transform.TransformDirection(Vector3.forward) * rayLength;
        Gizmos.DrawRay(BulletLocation.transform.position, fwd);
    }
}
