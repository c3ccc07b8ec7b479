/*
 * Holds lurk tuning and a crate object. The crate's active flag records whether the owner is
 * hidden: Reset shows the crate, ExplodeCrate plays sound and particle effects and hides it, and
 * IsInCrate reads the flag.
 */
using UnityEngine;

public class LurkSettings : MonoBehaviour {
    public GameObject Crate;
    public float AttackRange = 10.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float LurkDistanceCheckSecs = 1.0f;

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.Lerp(Color.red,Color.yellow,0.5f);
        U.DrawCircleXZ(this.transform.position, AttackRange, 30);
    }
    /// <summary>
    /// Reads the crate's own active flag, ignoring whether its parents are active.
    /// </summary>
    public bool IsInCrate { get { return Crate.activeSelf; } }

    public void Reset()
    {
        Crate.SetActive(true);
    }

    public void ExplodeCrate()
    {
        SoundEffectManager.Instance.OnDestroyCrate();
        ParticleEffectManager.Instance.Play(eParticleEffect.DestroyWoodCrate, transform.position,false);
        Crate.SetActive(false);
    }
}
