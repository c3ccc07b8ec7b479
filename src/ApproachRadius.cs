/*
 * Marks an object as a circle that others approach, and computes the point on its rim along a line
 * from a given position. It registers with the main LocationMonitor in Start, unless
 * ManualInitMonitor already did. Awake decides Static from the lack of a CharacterController. Only
 * non-static objects deregister on disable and re-register on the next enable. Disabling also
 * removes the object from its NavNode.
 */
using UnityEngine;

public class ApproachRadius : MonoBehaviour
{
    public bool Static;
    public float Radius = 1;
    [ShowFor("USER-PROGRAMMER")]
    public float Boost = 1;
    /// <summary>
    /// Default slack added to Radius by IsInRange.
    /// </summary>
    public const float Fudge = 0.2f;

    private NavNode _navNode; /* So it can be removed from the node list */
    public NavNode NavNode
    {
        get { return _navNode; }
        set { _navNode = value; }
    }

    /// <summary>
    /// The CharacterController's center, so rim points are measured from the body center rather
    /// than the transform pivot.
    /// </summary>
    private Vector3 _offset;

    public void DrawDebug()
    {
        Gizmos.color = U.RGBToColor(245, 142, 243);
        Gizmos.DrawWireSphere(gameObject.transform.position, Radius);
    }

    public void Awake ()
    {
        var cc = gameObject.GetComponent<CharacterController>();
        if (cc != null) {
            _offset = cc.center;
        }

        // Replaces any value set in the inspector: an object without a CharacterController is
        // always Static.
        Static = GetComponent<CharacterController>() == null; 
    }

    private LocationMonitor _monitor;
    private bool _deregistered;
    public void Start()
    {
        if (_monitor == null)
        {
            var monitor = MainScript.Main.LocationMonitor;
            if (monitor != null)
            {
                ManualInitMonitor(monitor);
            }
        }
    }

    public void OnEnable()
    {
        // Re-registers only after an earlier deregistration. An enable before Start does not
        // register twice.
        if (_deregistered && _monitor != null)
        {
            _deregistered = false;
            _monitor.Register(this);
        }
    }

    public void ManualInitMonitor(LocationMonitor monitor)
    {
        _monitor = monitor;
        _monitor.Register(this);
    }

    public void OnDisable()
    {
        // Static objects stay registered while disabled.
        if (!Static && _monitor != null)
        {
            _monitor.Deregister(this);
            _deregistered = true;
        }

        if (NavNode != null)
            NavNode.Remove(this);

    }

    /// <summary>
    /// Example: center (10,0,0), Radius 2, pos at the origin. dir is (10,0,0) and distance is 10.
    /// After normalizing and subtracting the radius, the distance is 8, which gives (8,0,0). If pos
    /// is inside the circle, distance goes negative and the point lies past pos, away from the
    /// center, still on the rim.
    /// </summary>
    public Vector3 GetPerimPosition(Vector3 pos) {
        var dir = gameObject.transform.position + _offset - pos;
        var distance = dir.magnitude;
        dir.Normalize();
        distance -= Radius;
        var id = pos + dir * distance;
        return id;
    }

    /// <summary>
    /// Same computation as the overload above, but it also returns the unit direction from pos
    /// toward the center.
    /// </summary>
    public Vector3 GetPerimPosition (Vector3 pos, out Vector3 dir)
    {
        dir = gameObject.transform.position + _offset - pos;
        var distance = dir.magnitude;
        dir.Normalize();
        distance -= Radius;
        var id = pos + dir * distance;
        return id;
    }

    internal bool IsInRange (Vector3 pos, float fudge = Fudge)
    {
        // Measured from the transform position without _offset. Example: Radius 1, fudge 0.2,
        // distance 1.15 gives 0.95, which is in range.
        var d = (pos - gameObject.transform.position).magnitude;
        return d - fudge <= Radius;
    }


    public void OnDrawGizmosSelected ()
    {
        U.DrawCircleXZ(transform.position, Radius, 16);
    }
}
