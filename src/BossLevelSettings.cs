using UnityEngine;

/// <summary>
/// Everything a boss room is built from: the pirate prefab and its fight tuning, the cannon and its
/// locators, the shooters spawned between attacks, and the Atlantis portal outro.
/// </summary>
public class BossLevelSettings : MonoBehaviour
{
	/// <summary>Debug starts that skip straight to one attack cycle in a zone.</summary>
	public enum eBossDebug
	{
		None,
		InDesertSkipToCharge,
		InSwampSkipToSpin,
		InSnowSkipToGun,
	}

	/// <summary>The pirate's jumps, slams and shadow.</summary>
	[System.Serializable]
	public class PirateBoss
	{
		public float ShadowTrackSpeed = 6.0f;
		public float ShadowTrackDuration = 3.0f;
		public float ShadowMinRadius = 0.5f;
		public float ShadowMaxRadius = 3.0f;
		/// <summary>Planes (through each object, facing its forward) that keep the tracking boss in the arena.</summary>
		public GameObject[] ArenaLimits;
		/// <summary>Planes that stop a charge.</summary>
		public GameObject[] ChargeLimits;
		public float JumpToOffsceenDuration = 0.5f;
		public float JumpToOnScreenDuration = 0.5f;
		public float JumpDropTime = 0.2f;
		public int JumpDamage = 20;
		public int JumpDamageVariance = 2;
		public float DamageRadius = 4.0f;
		public bool DebugShowDamageArea;
		public GameObject PrefabExplosion;
		public float DazeDuration = 5.0f;
		public float DazeDurationOnceHit = 1.0f;
		/// <summary>Time the boss stays angry at the cannon before an attack.</summary>
		public float AngryDuration = 1.0f;
		public ParticleSystem AngryUp;
		public ParticleSystem JumpUp;
		public ParticleSystem JumpUpArena;
		public ParticleSystem Land;
		public int XPDrop = 100;
	}

	/// <summary>The shooters spawned on the drop zones between attacks.</summary>
	[System.Serializable]
	public class CritterSpawn
	{
		public GameObject PrefabShooter;
		public int PoolSize = 8;
		/// <summary>Fraction of the drop zones that get a shooter.</summary>
		[Range(0.0f, 1.0f)]
		public float Amount = 0.25f;
		/// <summary>No shooter is put this close to the player.</summary>
		public float SafetyRadius = 5.0f;
	}

	public static readonly int OutroCrew = Animator.StringToHash("Base Layer.Outro_crew");
	public static readonly int OutroStone = Animator.StringToHash("Base Layer.Outro_stone");
	public static readonly int OutoSpiral = Animator.StringToHash("Base Layer.Outro_spiral");
	public static readonly int BruceDown = Animator.StringToHash("Base Layer.Bruce_down");

	public eBossDebug DebugOptions = eBossDebug.None;
	public int BossHealth = 3;
	public GameObject PrefabPirate;
	public PirateBoss PirateBossSettings = new PirateBoss();
	public CritterSpawn CritterSpawnSettings = new CritterSpawn();
	public float OctoAppearEffectOffsetY = 0.5f;

	public BossCanon Canon;
	public GameObject LocatorBehindCanon;
	public GameObject BossJumpOffscreenLocator;
	public ParticleSystem ExplodeParticle;
	public GameObject DestroyWhenBossDies;

	// Atlantis outro
	public GameObject Portal;
	public GameObject PortalCloseUp;
	public GameObject PortalCloseUpCam;
	public GameObject PortalPlayerPos;
	public GameObject OutroCamera;
	public GameObject ChildPlayerToThisObject;
	public Animator CrewAnimator;
	public Animator StoneAnimator;
	public Animator SpriralJoint;
}
