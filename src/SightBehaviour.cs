/*
 * Tracks whether an awake enemy has recently seen the player, using radius, field of view and a
 * raycast; the owner must call ManualUpdate, because Unity does not call it. Each sighting stamps
 * the time and the player's position, and CanSee stays true for Memory seconds afterward.
 */
using UnityEngine;

public class SightBehaviour : MonoBehaviour
{

    #region Public Serialized Variables

    [ShowForAttribute("USER-PROGRAMMER")]
    public Brain Brain;
    public float Radius = 15.0f;

    public bool CheckForLineOfSight = true;
    public bool CheckFieldOfView = true;
    public float FieldOfView = 180.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float Memory = 3.0f;

    #endregion

    #region Private Variables

    private Vector3 _lastSawPos;
    private float _lastSawTimeStamp = -1.0f;

    #endregion

    #region Properties

    public GameObject Target
    {
        get
        {
            return MainScript.Main.PlayerObject;
        }
    }
    public Vector3 LastSeenLocation
    {
        get
        {
            return _lastSawPos;
        }
    }
    public bool CanSee
    {
        get
        {
            // With the initial stamp of -1 and Memory 3, this also reads true for the first 2
            // seconds of play.
            return Time.time - _lastSawTimeStamp <= Memory;
        }
    }

    #endregion

    #region Methods

    public void Start()
    {
        
    }

    private bool IsInViewAngle(Vector3 dir)
    {
        float angle = Vector3.Angle(dir, transform.forward);
        // Allows half the field of view on each side of forward: 180 degrees accepts directions
        // strictly under 90 degrees from forward.
        return angle < FieldOfView * 0.5f;
    }

    public void ManualUpdate()
    {
        if(!Brain.AmIAwake)
        {
            return;
        }

        // Aims one unit above the player's origin, though the stored sighting position is the
        // origin itself.
        Vector3 targetPos = MainScript.Main.PlayerObject.transform.position + Vector3.up;

        Vector3 toTarget = targetPos - transform.position;

        float distToPlayer = toTarget.magnitude;

        bool isInRadius = distToPlayer < Radius;

        bool andLOS = false;

        if(!isInRadius)
        {
            return;
        }

        Vector3 norm = Vector3.Normalize(toTarget);

        if(CheckFieldOfView)
        {
            if(!IsInViewAngle(norm))
            {
                return;
            }
        }

        if (CheckForLineOfSight)
        {
            RaycastHit hit = new RaycastHit();
            // Only the first collider on SightMask within Radius counts, and sight passes only if
            // that collider is on the Player layer.
            if (Physics.Raycast(transform.position, norm, out hit, Radius, (int)MainScript.Main.SightMask))
            {
                if (hit.collider.gameObject.layer == Layer.Player)
                {
                    andLOS = true;
                }
            }
            else
            {

            }
        }
        
        // A sighting is recorded when the line-of-sight check passes. With CheckForLineOfSight
        // false, radius and field of view alone are enough.
        if(isInRadius && (!CheckForLineOfSight || andLOS))
        {
            _lastSawTimeStamp = Time.time;
            _lastSawPos = MainScript.Main.PlayerObject.transform.position;
        }
    }

    public void OnDrawGizmos()
    {
    }

    internal void ForceSighting(GameObject gameObject)
    {
        _lastSawPos = gameObject.transform.position;
        _lastSawTimeStamp = Time.time;
    }

    internal void DrawDebug()
    {
        
    }

    public bool CanCrewSee
    {
        get
        {
            // Tests distance against Radius only, without the field-of-view or line-of-sight
            // checks.
            Vector3 ePos = MainScript.Main.PlayerScript.gameObject.transform.position;
            Vector3 towerPos = gameObject.transform.position;
            Vector3 diff = ePos - towerPos;

            return diff.magnitude < Radius;
        }
    }

    #endregion
}
