/*
 * Holds the tuning values for a jump-and-slam attack and drives its visuals: a drop shadow
 * projector and an optional slam cylinder whose tint alpha can be faded. The slam methods do
 * nothing while SlamCylinder is unset. When it is set, SlamMesh must be set too, because Awake and
 * those methods read its material.
 */
using UnityEngine;

public class JumpAttack : MonoBehaviour
{
	public float WaitBeforeJumpSecs = 1f;
    public float HangTimeSecs = 1f;
    public float JumpHeight = 50f;
    public float JumpSpeedMpS = 25f;
    public float TimeBetweenJumps = 10f;
    public Projector DropShadow;
    public float HitRadius = 2f;
    public float DropShadowSize = 1.25f;
	
    public int AttackDamage = 1;
    public bool ExplodeAfterJump = false;
    public float VunerableTime = 2f;
    public float ExplodeChargeTime = 2f;
    public GameObject PrefabExplosion;
    public bool AcidOnDeath = false;
    public GameObject PrefabAcid;
    public int ExplodeDamage = 20;
    public float ExplodeDamageVariance = 10f;
    public float ShakeDistance = 10f;
    public GameObject SlamCylinder = null;
    public float SlamFadeTime = 0.5f;
    public MeshRenderer SlamMesh;
    public float MeshRatio = 1f;
    public float TimeBeforeStoppingCollisionCheck = 0.02f;
	
	public static int _idTintColor;
	
    Color _slamColor;
	
    public void Awake()
    {
		// Reassigned by every instance's Awake, but PropertyToID returns the same ID for the same
		// name, so this only caches the lookup.
		_idTintColor = Shader.PropertyToID("_TintColor");
		
        DropShadow.enabled = false;
        if( SlamCylinder != null )
		{
			SlamCylinder.gameObject.SetActive(false);
            _slamColor = SlamMesh.material.GetColor(_idTintColor);
        }
    }

    public void SetShadowSize01(float size)
    {
        // Uses a fixed 1.25 factor, so a size of 1 gives an orthographic size of 1.25.
        DropShadow.orthographicSize = size * 1.25f;
    }

    public float JumpTimeInSecs
    {
        get
        {
            // Example: a height of 50 at 25 per second takes 2 seconds. A negative height gives 0,
            // and the 0.1 floor stops a zero speed from dividing by zero.
            float distance = Mathf.Max( 0f, JumpHeight );
            return distance / Mathf.Max( 0.1f, JumpSpeedMpS );
        }
    }

    internal void SlamOn(Vector3 pos)
    {
        if(SlamCylinder != null)
        {
            // With HitRadius 2 and MeshRatio 1 the cylinder is scaled to 2 on every axis. The
            // alpha is reset to fully opaque for each new slam.
            SlamCylinder.transform.localScale = HitRadius * MeshRatio * Vector3.one;
            SlamCylinder.gameObject.SetActive(true);
            SlamCylinder.transform.position = pos;
            _slamColor.a = 1f;
            SlamMesh.material.SetColor(_idTintColor, _slamColor);
        }
    }

    internal void SlamOff()
    {
        if(SlamCylinder != null)
        {
            SlamCylinder.gameObject.SetActive(false);
        }
    }

    public void SlamAlpha(float a)
    {
        if (SlamCylinder != null)
        {
            _slamColor.a = a;
            SlamMesh.material.SetColor(_idTintColor, _slamColor);
        }
    }
}
