/*
 * Holds firing settings and applies a one-shot aim rotation: setting LateRot and DoLateUpdate
 * makes the next LateUpdate write that rotation onto BoneToRotate, or onto this object when no
 * bone is set.
 */
using UnityEngine;

public class Shooter : MonoBehaviour 
{
    #region Public Serialized Variables

    public GameObject BulletSpawnPoint;

    public eBulletType BulletType;

    public GameObject BoneToRotate;

    public float FireRange = 15.0f;
    public float FireRate = 3.0f;
    public float BulletSpeed = 15.0f;

    public float TrackSpeed = 30.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float CrossFadeTime = 0.5f;

    public float YOffset = -0.2f;

    public int Damage = 30;
    public int DamageVariance = 5;
    public bool DoLateUpdate = false;

    #endregion

    
    public GameObject GameObject
    {
        get
        {
            if(BoneToRotate != null)
            {
                return BoneToRotate;
            }
            
            return gameObject;
        }
    }

    public void LateUpdate()
    {
        if(DoLateUpdate)
        {
            // The flag clears after one write, so the rotation must be requested again for each
            // frame it should hold.
            GameObject.transform.rotation = LateRot;
            DoLateUpdate = false;
        }
    }

    public Quaternion LateRot = Quaternion.identity;
}
