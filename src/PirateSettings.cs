using UnityEngine;

/// <summary>
/// The parts of the pirate boss that the boss room drives: its meshes and per-zone materials, the
/// shadow projector, the extra hit shapes for sitting and slamming, the gun, the sword and spin
/// effect, and the slam cylinder that shows the slam's reach and fades away.
/// </summary>
public class PirateSettings : MonoBehaviour
{
	public SkinnedMeshRenderer SkinnedMeshRenderer;
	/// <summary>Indexed by eZone.</summary>
	public Material[] MaterialsByZone;
	public MeshRenderer PirateHatMesh;
	public GameObject PirateHatMetal;
	public Projector Projector;

	public HitMeta HitMetaForSit;
	public HitMeta HitMetaForSlam;

	public GameObject PirateBulletLocator;
	public ParticleSystem PirateMuzzleFlash;
	/// <summary>A player this close in front of the gun is hurt by each shot.</summary>
	public float GunDanagerZone = 3.0f;

	public GameObject PirateSword;
	public GameObject PirateSwordInLocator;
	public GameObject PirateSwordOutLocator;
	public GameObject PirateSpin;
	public MeshRenderer PirateSpinRenderer;

	public GameObject SlamCylinder;
	public MeshRenderer SlamMesh;
	public float SlamFadeTime = 0.5f;
	/// <summary>Cylinder scale per unit of slam radius.</summary>
	public float MeshRatio = 0.75f;

	private static int _idTintColor;
	private Color _slamColor;

	void Awake()
	{
		_idTintColor = Shader.PropertyToID("_TintColor");
		SlamCylinder.SetActive(false);
		_slamColor = SlamMesh.material.GetColor(_idTintColor);
	}

	public void SlamOn(Vector3 pos, float radius)
	{
		SlamCylinder.transform.localScale = radius * MeshRatio * Vector3.one;
		SlamCylinder.SetActive(true);
		SlamCylinder.transform.position = pos;
		SlamAlpha(1.0f);
	}

	public void SlamOff()
	{
		SlamCylinder.SetActive(false);
	}

	public void SlamAlpha(float a)
	{
		_slamColor.a = a;
		SlamMesh.material.SetColor(_idTintColor, _slamColor);
	}

	// Animation events on the pirate's clips land on this object and are passed to the boss room.

	private StateBossRoom Room
	{
		get { return GetComponent<CritterStats>().BossController; }
	}

	public void OnShoot()
	{
		Room.OnShoot();
	}

	public void OnCanonFire()
	{
		Room.OnCanonFire();
	}

	public void OnAngryJump()
	{
		Room.OnAngryJump();
	}
}
