/*
 * Holds inspector settings for the island-choosing screen. These are the per-zone island and boss
 * prefabs, the cursor motion and tablet bounce/shake tuning, and the camera and path references.
 * It also provides a lazily computed point on the sea plane that the choose camera looks at. Init
 * must run before CursorMesh or OriginalCursorColor are read. A StateChooseIsland can be attached
 * for gizmo debug drawing.
 */
using UnityEngine;

public class IslandChooseSettings : MonoBehaviour
{
    public GameObject Cursor;
    public GameObject Ship;
    public GameObject ChooseCamera;
    public GameObject MainCamera;
    public GameObject PrefabIslandJungle;
    public GameObject PrefabIslandBossJungle;
    public GameObject PrefabIslandSnow;
    public GameObject PrefabIslandBossSnow;
    public GameObject PrefabIslandSwamp;
    public GameObject PrefabIslandBossSwamp;
    public GameObject PrefabIslandDesert;
    public GameObject PrefabIslandBossDesert;
    public GameObject PrefabIslandAtlantis;
    public GameObject PrefabIslandBossAtlantis;
    public GameObject PrefabIslandConnector;
    public GameObject[] TabletList;

    // Jungle
    public GameObject DressingJungle;
    // Snow
    public GameObject DressingSnow;
    // Swamp
    public GameObject DressingSwamp;
    // Desert
    public GameObject DressingDesert;
    // Atlantis
    public GameObject DressingAtlantis;

    public GameObject IslandLocator;
    public GameObject IslandList;
    public GameObject PathStart;
    public GameObject PathEnd;

    public GameObject[] ListOfIslands { get; set; }

    public Vector2 RepeatingTextureRatio = Vector2.one; 

    public bool DoBounce;
    [ShowFor("USER-PROGRAMMER")]
    public float CursorHeight = 10;
    [ShowFor("USER-PROGRAMMER")]
    public float CursorRotateSpeed = 5;
    [ShowFor("USER-PROGRAMMER")]
    public float CursorBobDistance = 2.5f;
    [ShowFor("USER-PROGRAMMER")]
    public float CursorBobSpeed = 5;
    [ShowFor("USER-PROGRAMMER")]
    public float IslandRadius = 8;
    [ShowFor("USER-PROGRAMMER")]
    public float CursorSelectSpeed = 10;
    [ShowFor("USER-PROGRAMMER")]
    public float ShipSpeed = 20;
    public float SailTimeOneIsland = 1.5f;
    public float IslandOffsetDistance = 8;
    public int IslandOffsetMultiplier = 4;

    public float HardnessSkullOffsetY = 0.055f;
    public float HardnessSkullOffsetX = -0.03f;
    public float TutorialTextYOffset = 0.05f;

    /// <summary>
    /// Halfway between grey (0.5) and black, giving RGB 0.25 with full alpha.
    /// </summary>
    private Color _disabledColor = Color.Lerp(Color.gray, Color.black, 0.5f);

    private bool _cPosCalculated = false;
    private Vector3 _cPos;

    private bool _hasBeenInited = false;
    /// <summary>
    /// On first read, casts a ray along the choose camera's forward direction onto the horizontal
    /// plane through IslandLocator. The hit point is cached and marked with an inactive cube. If
    /// the ray misses the plane, it returns the zero vector and tries again on the next read.
    /// </summary>
    public Vector3 SeaCamCenterPos
    {
        get
        {
            if (_cPosCalculated == false)
            {
                Plane p = new Plane(Vector2.up, IslandLocator.transform.position);
                Ray r = new Ray(ChooseCamera.transform.position, ChooseCamera.transform.forward);

                float hitValue;
                bool hitPlane = p.Raycast(r, out hitValue);
                if (hitPlane)
                {
                    Vector3 worldposC = r.GetPoint(hitValue);

                    GameObject Instantiated = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    Instantiated.transform.position = worldposC;
                    Instantiated.name = "choose_island_locator";
                    Instantiated.SetActive(false);
                    _cPos = worldposC;
                    _cPosCalculated = true;
                }
            }
            return _cPos;
        }
    }

    public float TabletBounceScale = 0.1f;
    public float TabletBounceSpeed = 3f;
    [ShowFor("USER-PROGRAMMER")]
    public float TabletBounceOffset = 1;
    public bool DoShake = true;
    public float TabletShakeSpeed = 1;
    public float TabletShakeAmount = 1;
    
    private MeshRenderer _cursorMesh;
    public MeshRenderer CursorMesh { get { return _cursorMesh; } }
    
   
    public Color DisabledCursorColor { get { return _disabledColor; } }      
    private Color _originalColor;
    public Color OriginalCursorColor { get { return _originalColor; } } 


    public void Awake()
    {

    }


    /// <summary>
    /// Caches the cursor's MeshRenderer and its material's original colour. Only the first call
    /// does any work.
    /// </summary>
    public void Init()
    {
        if (_hasBeenInited)
        {
            return;
        }
        _cursorMesh = Cursor.GetComponentInChildren<MeshRenderer>();
        _originalColor = _cursorMesh.material.color;
        _hasBeenInited = true;
    }

    /// <summary>
    /// Destroys the cursor's material instance, created when Init read .material, so it is not left
    /// behind when this object goes.
    /// </summary>
    public void OnDestroy() {
        if( Cursor != null && _cursorMesh != null && _cursorMesh.material != null ) {
            Destroy(_cursorMesh.material);
        }
    }

    /// <summary>
    /// Maps a zone to its boss island prefab. Jungle is the fallback for any zone not listed.
    /// </summary>
    public Object GetBossPrefab( eZone zone ) {
        switch( zone ) {
        case(eZone.Atlantis):   return PrefabIslandBossAtlantis;
        case(eZone.Snow):       return PrefabIslandBossSnow;
        case(eZone.Desert):     return PrefabIslandBossDesert;
        case(eZone.Swamp):      return PrefabIslandBossSwamp;
        default:                return PrefabIslandBossJungle;
        }
    }

    /// <summary>
    /// Maps a zone to its normal island prefab, again falling back to jungle.
    /// </summary>
    internal Object GetIslandPrefab( eZone zone) {
        switch (zone) {
        case (eZone.Atlantis): return PrefabIslandAtlantis;
        case (eZone.Snow): return PrefabIslandSnow;
        case (eZone.Desert): return PrefabIslandDesert;
        case (eZone.Swamp): return PrefabIslandSwamp;
        default: return PrefabIslandJungle;
        }
    }

    public StateChooseIsland StateChooseIsland { get; set; }
    /// <summary>
    /// Always draws the path line; the attached choose state draws its own debug shapes when
    /// present.
    /// </summary>
    public void OnDrawGizmos() {
        Gizmos.DrawLine(PathStart.transform.position, PathEnd.transform.position);
        if (StateChooseIsland != null) {
            StateChooseIsland.DebugDraw();
        }
    }
}
