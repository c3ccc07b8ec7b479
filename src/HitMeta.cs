/*
 * Receives hits for an object and passes them to HitListener, and answers overlap queries by
 * testing its HitZones spheres. Awake marks the object hittable and makes any SphereCollider solid
 * rather than a trigger, and Start moves the object onto the Slashable layer. With no listener,
 * OnHit returns false and OnHitDrain does nothing. StoneSkinOn and StoneSkinOff set RockSkin on
 * every zone.
 */
using UnityEngine;

public class HitMeta : MonoBehaviour {


    public IHitListener HitListener { get; set; }

    public bool CanBeHit { get; set; }
    public HitSphere[] HitZones;

    public SphereCollider HitMetaMasterCollider { get; set; }


    public void Awake()
    {
        this.CanBeHit = true;
        SphereCollider collider = GetComponent<SphereCollider>();
        if (collider != null)
            collider.isTrigger = false;
        this.HitMetaMasterCollider = collider;
    }

    public void Start()
    {
        gameObject.layer = Layer.Slashable;
    }

    public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType = eHitType.Default)
    {
        if (this.HitListener != null)
        {
            return HitListener.OnHit(hitDir, hitPos, damage, hitter, hitType);
        }
        return false;
    }

    public void OnHitDrain()
    {
        if (this.HitListener != null)
        {
            HitListener.OnHitDrain();
        }
    }

    /// <summary>
    /// Reads each zone's transform directly and stops at the first overlap. With debug set, it
    /// drops a blue sphere for each zone it checks.
    /// </summary>
    internal bool SphereCollision(Vector3 origin, float radius, bool debug = false)
    {
        for (int j = 0; j < this.HitZones.Length; ++j)
        {
            if (debug)
            {
                U.DropDebugSphere(this.HitZones[j].transform.position, this.HitZones[j].Radius, 1, false, Color.blue);
            }
            if (U.SphereSphereCollision(this.HitZones[j].transform.position, this.HitZones[j].Radius, origin, radius))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the zones' cached Position, so the zones must have run Awake first.
    /// </summary>
    public bool IsCollision(Vector3 pos, float radius)
    {
        for (int i = 0; i < HitZones.Length; ++i)
        {
            //Don't use pos.x/z. bad 
            if (U.SphereSphereCollision(HitZones[i].Position, HitZones[i].Radius, pos, radius))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests every pair of zones between the two objects, which is n*m checks, and returns on the
    /// first overlap.
    /// </summary>
    public bool IsCollision(HitMeta hitMeta)
    {
        for (int i = 0; i < hitMeta.HitZones.Length; ++i)
        {
            for (int j = 0; j < HitZones.Length; ++j)
            {
                //Don't use pos.x/z. bad 
                if (U.SphereSphereCollision(hitMeta.HitZones[i].Position, hitMeta.HitZones[i].Radius, HitZones[j].Position, HitZones[j].Radius))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void StoneSkinOn()
    {
        for (int i = 0; i < HitZones.Length; ++i)
        {
            HitZones[i].RockSkin = true;
        }
    }

    public void StoneSkinOff()
    {
        for (int i = 0; i < HitZones.Length; ++i)
        {
            HitZones[i].RockSkin = false;
        }
    }
}
