/*
 * Holds spit-attack tuning, a spit timer and a spit juice amount that other code sets. This class
 * only works out CanShoot and draws SpitRadius in the editor.
 */
using UnityEngine;
using System;

public class DrainSpitSettings : MonoBehaviour
{
    public GameObject SpitOrigin;
    public eShootStyle ShootSplit;
    public float SpitRadius = 14.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float MaxSpitJuice = 3.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float SpitCost = 1.0f;

    public float SpitCooldown = 1.0f;
    public float TrackSpeed = 10.0f;
    
    public int Damage = 5;

    [Range(0.0f,1.0f)]
    [ShowForAttribute("USER-PROGRAMMER")]
    public float SpinRegain = 0.1f;

    public float SecondsSinceLastSpit { get; set; }
    /// <summary>
    /// Strictly greater than: with SpitCooldown 1, shooting is allowed only after more than one
    /// second. Spit juice is not checked here.
    /// </summary>
    public bool CanShoot { get { return SecondsSinceLastSpit > SpitCooldown; } }
    public float SpitJuice { get; set; }


    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        U.DrawCircleXZ(this.gameObject.transform.position, SpitRadius, 30);
    }


}
