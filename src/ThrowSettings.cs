/*
 * Holds throw tuning and throw state that other code updates. ManualUpdateThrowCoolOff advances
 * TimeSinceLastThrow. CanThrow depends on that cooldown and, when LimitThrow is set, also on
 * ThrowJuice covering ThrowCost. BoulderStartPos reads RockLocator's position, and Spline exposes
 * the private _spline field, which the editor draws only when it is not null.
 */
using UnityEngine;

public class ThrowSettings : MonoBehaviour {

    public GameObject RockLocator;
    public GameObject PrefabProjectile;

    public float TooCloseRadius = 3.55f;
    public float Range = 10.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public bool LimitThrow;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float MinThrowHeight = 0.001f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float MaxThrowHeight = 2.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float ScaleUpSpeed = 6.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float ScaleUpDelay = 0.5f;

    public float ProjectileRadius = 0.5f;
    public float TrackSpeed = 8.0f;
    public float ThrowCoolOff = 1.0f;

    public int Damage = 40;
    public int DamageVariance = 10;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float MaxThrowJuice = 3.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float ThrowCost = 1.0f;

    [Range(0.0f,1.0f)]
    [ShowForAttribute("USER-PROGRAMMER")]
    public float ThrowRegain = 0.3f;


    [ShowForAttribute("USER-PROGRAMMER")]
    public bool BrownRock;


    public float TimeSinceLastThrow { get; set; }

    private Spline _spline;

    public Spline Spline { get { return _spline; } }

    public float ThrowJuice { get; set; }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.Lerp(Color.red,Color.yellow,0.5f);
        U.DrawCircleXZ(this.transform.position, Range, 30);
        Gizmos.DrawWireSphere(BoulderStartPos, 0.25f);
        if (_spline != null)
        {
            _spline.DebugDraw(32);
        }
    }

    public Vector3 BoulderStartPos { get { return RockLocator.transform.position; } }

    /// <summary>
    /// There is no Update here, so the owner must call this every frame or the cooldown never
    /// passes.
    /// </summary>
    internal void ManualUpdateThrowCoolOff()
    {
        TimeSinceLastThrow += Time.deltaTime;
    }

    public bool CanThrow 
    {
        get 
        { 
            // Example: with LimitThrow on, juice 0.5 and cost 1, the result is false whatever the
            // timer says.
            if (LimitThrow && ThrowJuice < ThrowCost)
            {
                return false;
            }

            // Strictly greater than: with ThrowCoolOff 1, the next throw needs more than one
            // second.
            return TimeSinceLastThrow > ThrowCoolOff; 
        } 
    }

    internal bool TooClose(GameObject prey)
    {
        // Uses full 3D distance including height. A target exactly 3.55 units away already counts
        // as too close.
        return (prey.transform.position - gameObject.transform.position).magnitude <= TooCloseRadius;
    }


}
