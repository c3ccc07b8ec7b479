/*
 * Holds slam tuning and controls a slam cylinder visual. Awake hides the cylinder and caches its
 * tint colour. SlamOn scales, places and shows it fully opaque, SlamAlpha fades it, and SlamOff
 * hides it. Every method does nothing when SlamCylinder is null.
 */
using UnityEngine;

public class SlamSettings : MonoBehaviour
{
    public GameObject SlamCylinder;
    public MeshRenderer SlamMesh;

    private Color _slamColor;
    /// <summary>
    /// Static, so all instances share it. Each Awake writes the same shader property ID into it.
    /// </summary>
    public static int _idTintColor = 0;
    
    public bool IceSlam;
    
    public float OrientateTime = 0.5f;
    public float AutomaticSlamTriggerDistance = 2.5f;
    public float SlamPositionOffset = 3.25f;
    public float SlamTime = 0.35f;
    public float SlamRadius = 3f;
    public float ShakeDistance = 8.0f;
    public float RecoverTime = 2.0f;
    public float CounterAttackSpeed = 1.5f;
    public float SlamFadeTime = 0.5f;
    
    public float MeshRatio = 0.75f;
    
    public void Awake()
    {
        _idTintColor = Shader.PropertyToID("_TintColor");
        if (SlamCylinder != null)
        {
            SlamCylinder.gameObject.SetActive(false);
            // Reading Renderer.material gives this renderer its own material copy, which OnDestroy
            // later destroys.
            _slamColor = SlamMesh.material.GetColor(_idTintColor);
        }
    }

    public void OnDrawGizmos()
    {
        // Draws the shake radius around the slam point, SlamPositionOffset ahead of the object.
        U.DrawCircleXZ(transform.position + (transform.forward * SlamPositionOffset), ShakeDistance,30);
    }

    internal void SlamOn(Vector3 pos)
    {
        if (SlamCylinder != null)
        {
            // Example: SlamRadius 3 times MeshRatio 0.75 gives a uniform scale of 2.25.
            SlamCylinder.transform.localScale = SlamRadius * MeshRatio * Vector3.one;

            SlamCylinder.gameObject.SetActive(true);                            
            SlamCylinder.transform.position = pos;
            // Alpha goes back to 1 so a slam after an earlier fade starts fully visible.
            _slamColor.a = 1.0f;                        
            SlamMesh.material.SetColor(_idTintColor,_slamColor);
        }
    }

    internal void SlamOff()
    {
        if (SlamCylinder != null)
        {
            SlamCylinder.gameObject.SetActive(false);
        }
    }

    public void SlamAlpha(float a)
    {
        if (SlamCylinder != null)
        {
            _slamColor.a = a;
            SlamMesh.material.SetColor(_idTintColor,_slamColor);
        }
    }

    public void OnDestroy()
    {
        if (SlamCylinder != null)
        {
            if (SlamMesh.material)
            {
                Destroy(SlamMesh.material);
            }
        }
    }
}
