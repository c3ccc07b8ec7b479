/*
 * Holds burrowing tuning. Awake hides the dirt mound and starts the tunnel timer already past its
 * cooldown, and DamageAmount rolls the burrow-out damage.
 */
using UnityEngine;

public class TunnelSettings : MonoBehaviour {
    public GameObject DirtMound;

    public float TunnelCooldown = 5.0f;
    
    [ShowForAttribute("USER-PROGRAMMER")]
    public float BangGrowSecs = 0.8f;
    
    [ShowForAttribute("USER-PROGRAMMER")]
    public float TunnelInOffset = 1.0f;

    public float TunnelGiveUpTime = 6.0f;
    public float AttackPlayerRadius = 2.0f;
    public float BurrowOutDamageDelay = 0.25f;
    public float AreaDamageRadius = 1.75f;

    public float ParticleEffectRepeatSecs = 1.0f;
    

    public int BurrowOutDamage = 1;
    public int BurrowOutDamageVariance;

    public float EjectOffset = 1.0f;

    public float TimeSinceLastTunneled { get; set; }
    
    public int DamageAmount 
    { 
        get
        {
            int damage = BurrowOutDamage;
            // Adds the floored product of U.LerpF on a random value and BurrowOutDamageVariance to
            // BurrowOutDamage. With the default variance of 0, the result is always
            // BurrowOutDamage.
            return damage + Mathf.FloorToInt((U.LerpF(UnityEngine.Random.value,0.0f,1.0f,-1.0f,1.0f) * BurrowOutDamageVariance)); 
        } 
    }

    public void Awake()
    {
        DirtMound.SetActive(false);

        // sets the timer as ready
        TimeSinceLastTunneled = TunnelCooldown + 1.0f;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.Lerp(Color.red,Color.white,0.5f);
        U.DrawCircleXZ(this.gameObject.transform.position, AttackPlayerRadius, 30);
        // The small sphere marks the eject point, EjectOffset ahead of the object.
        Gizmos.DrawSphere(this.gameObject.transform.position + (this.gameObject.transform.forward * EjectOffset) , 0.1f);
    }
}
