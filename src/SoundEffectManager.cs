/*
 * Central audio singleton. Awake publishes Instance and builds the critter-to-effects map, a pool
 * of RingBufferSize sound-point objects, the music track table and the looping-sound array.
 * One-shot sounds go through PlayAtPoint or PlayAtPointDelay. Each call takes the next pooled
 * AudioSource, sets its clip, pitch and 2D blend, and scales its volume by the master SFX volume.
 * Critter sounds are dropped beyond CritterSoundCutoff and fall back to a parent type's clip when
 * their own is missing. Update ticks the looping sounds only while unpaused, but always ticks the
 * music controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundEffectManager : MonoBehaviour
{   
    private const float FadeSpeed = 1f;
    private const float TimeBeforeReplay = 0.25f; // used for the out of power sounds; how much time between plays you need

    /// <summary>
    /// Created in Awake. Music fades, volume and per-frame work are delegated to it.
    /// </summary>
    private MusicController _musicController;

    public MusicController MusicController { get { return _musicController; } }

	public Menu MenuSFX = null;
	public EnvSound EnvironmentSFX = null;



	public AudioSource AmbientLava = null;
	public AudioSource AmbientGraveyard = null;
    public AudioSource AmbientWaterfall = null;
    public AudioSource AmbientBridge = null;
    
    public BossSFX BossSFX = null;
    public AudioSource BossDaze = null;
    public AudioSource BossSpin = null;
    public AudioSource Rain = null;

	public MusicTrack BgBoss;
	public MusicTrack BgJungle;
	public MusicTrack BgSwamp;
	public MusicTrack BgDesert;
    public MusicTrack BgSnow;
    public MusicTrack BgAtlantis;
    public MusicTrack BgFrontEnd;
    public MusicTrack BgChooseIsland;
    public MusicTrack BgTutorial;
    public MusicTrack BgBossDefeated;
    public MusicTrack BgCredits;
    


    public AudioSource HeroChargeUp = null;

	


	public CritterSoundEffects Caveman = null;
	public CritterSoundEffects Dodo = null;
	public AdjustableSoundEffect OnAngrySFX;
	public CritterSoundEffects Frog = null;
	public CritterSoundEffects Gillman = null;
	public AdjustableSoundEffect OnGillmanSpit;
	public CritterSoundEffects Mini = null;
    public CritterSoundEffects Pigman = null;
	public CritterSoundEffects Plant = null;
	public AdjustableSoundEffect SporeLandSFX;
	public CritterSoundEffects Ratman = null;
	public AdjustableSoundEffect TunnelInSFX;
	public AdjustableSoundEffect TunnelOutSFX;

	public CritterSoundEffects CavemanSlash = null;
	public CritterSoundEffects CavemanThrow = null;

    public CritterSoundEffects DodoCall = null;
    public AdjustableSoundEffect CallSFX;
    public CritterSoundEffects DodoEgg = null;
    public AdjustableSoundEffect LayEggSFX;

	public CritterSoundEffects FrogBomb = null;
	public CritterSoundEffects FrogAcid = null;

	public CritterSoundEffects GillmanKidnap = null;
	public CritterSoundEffects GillmanMimic = null;

	public CritterSoundEffects MiniCloak = null;
	public CritterSoundEffects MiniTail = null;

	public CritterSoundEffects PigmanAngry = null;
	public CritterSoundEffects PigmanRetreat = null;

	public CritterSoundEffects PlantMine = null;
	public CritterSoundEffects PlantScatter = null;


	public CritterSoundEffects RatmanDodge = null;
	public AdjustableSoundEffect RatmanDodgeFX;
	public CritterSoundEffects RatmanThief = null;

	public CritterSoundEffects Shooter;

	public CritterSoundEffects CavemanPirate;

	public CrewSoundEffects CrewMale;
	public AudioSource MaleWounded;
	public AudioSource MaleBalance;

	public CrewSoundEffects CrewFemale;
	public AudioSource FemaleWounded;
	public AudioSource FemaleBalance;

	public HeroUniversal HeroUniversal = null;
	public HeroSoundEffects HeroMale = null;
	public HeroSoundEffects HeroFemale = null;

	/// <summary>
	/// Each instance must carry an AudioSource, because every play path calls
	/// GetComponent&lt;AudioSource&gt; on the pooled objects.
	/// </summary>
	public GameObject SoundPointPrefab = null;

    /// <summary>
    /// Read once in Awake to size the pool and again on every index wrap, so it must stay the same
    /// after Awake.
    /// </summary>
    public int RingBufferSize		= 10;
	
	private int _ringBufferIndex	= 0;
	/// <summary>
	/// Pooled sound points, reused round-robin. An eleventh overlapping sound with size 10 lands on
	/// the first slot again and replaces what that source was playing.
	/// </summary>
	private GameObject[] _ringBuffer = null;

	private Dictionary<eMusicTrack, MusicTrack> _musicTracks = new Dictionary<eMusicTrack, MusicTrack>();
	public Dictionary<eMusicTrack, MusicTrack> MusicTracks
	{
		get { return _musicTracks; }
	}

	/// <summary>
	/// Indexed by casting eLoopingSound to int, with eLoopingSound.Count as the array length. Awake
	/// fills the slots.
	/// </summary>
	private LoopingSound[] _loopingSounds = new LoopingSound[(int)eLoopingSound.Count];

	/// <summary>
	/// Built in Awake from the inspector fields. The Play* methods index it with [], so a critter
	/// type missing from it throws KeyNotFoundException.
	/// </summary>
	[NonSerialized]
	private Dictionary<eCritterType, CritterSoundEffects> _critterEffectsMap;

	/// <summary>
	/// Starts at 0.5, but Awake immediately sets it to 0 through ApplyMusicVolume.
	/// </summary>
	private float _musicVolumeMaster = 0.5f;
	public float MasterMusicVolume { get { return _musicVolumeMaster; } }
	private float _sfxVolumeMaster = 0.5f;
	public float MasterSfxVolume { get { return _sfxVolumeMaster; } }

	/// <summary>
	/// Distance beyond which critter, bullet and call sounds are skipped. PlayMove and PlayMoveAlt
	/// also map distance within this range to volume.
	/// </summary>
	public float CritterSoundCutoff = 30;

	public float MusicFadeDuration = 5f;
	
	/// <summary>
	/// Stores the value for MasterMusicVolume and forwards it to the music controller. The
	/// controller must already exist, which Awake ensures before calling this.
	/// </summary>
	public void ApplyMusicVolume(float volume)
	{
		_musicVolumeMaster = volume;

		Debug.Log("MUSIC VOLUME:" + volume);

		_musicController.ApplyVolume(volume);
		
	}
	/// <summary>
	/// Requires Awake to have filled _ringBuffer and _loopingSounds. The stored master value is
	/// multiplied into every later one-shot in PlayAtPoint. The loop also writes it straight onto
	/// each pooled source and each looping sound.
	/// </summary>
	public void ApplySoundEffectVolume(float volume)
	{
		_sfxVolumeMaster = volume;

		for (int i = 0; i < RingBufferSize; ++i)
		{
			AudioSource source = _ringBuffer[i].GetComponent<AudioSource>();
			source.volume = volume;
		}

		// The player's dock ambient refresh is skipped when MainScript.Main or its PlayerScript is
		// absent.
		if (MainScript.Main && MainScript.Main.PlayerScript)
		{
			MainScript.Main.PlayerScript.UpdateDockAmbient(100);
		}

		for (int i = 0; i < _loopingSounds.Length; ++i)
		{
			_loopingSounds[i].SetVolume(volume);
		}
	}

	private void IncrementRingBufferIndex()
	{
		// Increments, then wraps. With size 10, index 9 becomes 10 % 10 = 0. Because the index
		// starts at 0 and advances before use, the first sound plays from slot 1.
		_ringBufferIndex = ++_ringBufferIndex % RingBufferSize;
	}

	/// <summary>
	/// Assigned in Awake. If several managers wake, the last one to run Awake wins.
	/// </summary>
	public static SoundEffectManager Instance { get; set; }

	/// <summary>
	/// Order matters here. The music controller exists before ApplyMusicVolume(0) uses it. The map
	/// and pool exist before any play call. Dictionary.Add throws if a track key is added twice.
	/// </summary>
	public void Awake()
	{
		SoundEffectManager.Instance = this;

		_musicController = new MusicController(this);

        // Specialized critter types map to their own field. A missing clip in a specialized entry
        // is covered at play time through its HasParent/Parent fallback.
        _critterEffectsMap = new Dictionary<eCritterType, CritterSoundEffects>
        {
            { eCritterType.Caveman, 	Caveman 	},
            { eCritterType.Dodo,		Dodo		},
            { eCritterType.Frog,		Frog		},
            { eCritterType.Gillman, 	Gillman		},
            { eCritterType.Mini,		Mini		},
            { eCritterType.Pigman,		Pigman		},
            { eCritterType.Plant,		Plant		},
			{ eCritterType.Ratman,		Ratman		},
			
			{ eCritterType.CavemanSlash,	CavemanSlash	},
			{ eCritterType.CavemanThrow,	CavemanThrow	},

			{ eCritterType.DodoCall,		DodoCall	},
			{ eCritterType.DodoEgg,			DodoEgg		},
            
			{ eCritterType.FrogBomb,		FrogBomb	},
			{ eCritterType.FrogAcid,		FrogAcid	},
            
			{ eCritterType.GillmanKidnap,	GillmanKidnap	},
			{ eCritterType.GillmanMimic,	GillmanMimic	},

			{ eCritterType.MiniCloak,		MiniCloak	},
			{ eCritterType.MiniTail,		MiniTail	},

			{ eCritterType.PigmanAngry,		PigmanAngry		},
			{ eCritterType.PigmanRetreat,	PigmanRetreat	},
			{ eCritterType.PlantSmallMine,		PlantMine		},
			{ eCritterType.PlantSmallScatter,PlantScatter	},
            
			{ eCritterType.RatmanBurrow,	RatmanDodge		},
			{ eCritterType.RatmanThief,		RatmanThief		},

			{ eCritterType.CavemanPirate,	CavemanPirate	},
			{ eCritterType.Shooter,			Shooter	}
		};


        _ringBuffer = new GameObject[RingBufferSize];

		for (int i = 0; i < RingBufferSize; ++i)
		{
			// Pooled objects are parented to the manager, so they share its lifetime.
			_ringBuffer[i] = GameObject.Instantiate(SoundPointPrefab) as GameObject;
			_ringBuffer[i].gameObject.transform.parent = this.gameObject.transform;
		}

		_musicTracks.Add(eMusicTrack.Atlantis, 		BgAtlantis);
		_musicTracks.Add(eMusicTrack.Jungle,		BgJungle);
		_musicTracks.Add(eMusicTrack.Snow, 			BgSnow);
		_musicTracks.Add(eMusicTrack.Swamp, 		BgSwamp);
		_musicTracks.Add(eMusicTrack.Desert,		BgDesert);
        _musicTracks.Add(eMusicTrack.Tutorial,      BgTutorial);
        _musicTracks.Add(eMusicTrack.FrontEnd,      BgFrontEnd);
        _musicTracks.Add(eMusicTrack.ChooseIsland,  BgChooseIsland);
        _musicTracks.Add(eMusicTrack.Credits,       BgCredits);
        _musicTracks.Add(eMusicTrack.Victory,       BgBossDefeated);
		_musicTracks.Add(eMusicTrack.Boss,			BgBoss);

        // Every track starts disabled. The music controller enables and fades them in.
        foreach (eMusicTrack key in _musicTracks.Keys)
        {
            _musicTracks[key].Source.enabled = false;
        }

		// Two-source loops take a male and a female variant. PlayBalance and PlayWoundedPant pass
		// a gender to TurnOn to choose between them.
		_loopingSounds[(int)eLoopingSound.PlayerBalance]	= new LoopingSound(MaleBalance,		FemaleBalance);
		_loopingSounds[(int)eLoopingSound.ChargeUp]			= new LoopingSound(HeroChargeUp);
		_loopingSounds[(int)eLoopingSound.WoundedPant]		= new LoopingSound(MaleWounded,		FemaleWounded);
		_loopingSounds[(int)eLoopingSound.BridgeOpen]		= new LoopingSound(AmbientBridge);
		_loopingSounds[(int)eLoopingSound.Graveyard]		= new LoopingSound(AmbientGraveyard);
		_loopingSounds[(int)eLoopingSound.Lava]				= new LoopingSound(AmbientLava);
		_loopingSounds[(int)eLoopingSound.Waterfall]		= new LoopingSound(AmbientWaterfall);
        _loopingSounds[(int)eLoopingSound.BossDaze]         = new LoopingSound(BossDaze, null);
        _loopingSounds[(int)eLoopingSound.BossSpin]         = new LoopingSound(BossSpin, null);
        _loopingSounds[(int)eLoopingSound.Rain]             = new LoopingSound(Rain, null);


        // Seeding with the wake time means a coin collected within CoinPitchWindowSecs of Awake
        // counts as part of a chain in OnCollectCoin.
        EnvironmentSFX.CoinLastCollectTimeStamp = Time.time;

        // Music starts silent until something applies a real volume.
        ApplyMusicVolume(0);

		CrewMale.Init();
		CrewFemale.Init();
	}

    /// <summary>
    /// Looping sounds freeze while paused, but the music controller keeps updating so fades
    /// continue.
    /// </summary>
    public void Update()
    {
		// Do not continue updates while paused
		if(!MainScript.Main.IsPaused)
		{
			for (int i = 0; i < _loopingSounds.Length; ++i)
			{
				_loopingSounds[i].Update();
			}
		}

        _musicController.ManualUpdate();
    }

	/// <summary>
	/// Like PlayAtPoint, but returns null for a missing effect or clip without touching the pool.
	/// It also hands the source to the player controller's PlaySound before playing.
	/// </summary>
	AudioSource PlayOverController(AdjustableSoundEffect sound, Vector3 point, float pitch = 1.0f, float volume = 1.0f)
	{
		if (sound == null)
		{
			return null;
		}
		if (sound.Clip == null)
		{
			return null;
		}

		IncrementRingBufferIndex();
		
		GameObject spot = _ringBuffer[_ringBufferIndex];

		spot.transform.position = point;

		AudioSource source = spot.GetComponent<AudioSource>();

        source.pitch = pitch;
        // Per-call volume is relative to the master. For example, a master of 0.5 with a call
        // volume of 0.4 gives 0.2.
        source.volume = (_sfxVolumeMaster * volume);
        source.clip = sound.Clip;
        // A blend of 0 makes the source fully 2D, so the position set above does not change
        // loudness. Distance falloff comes only from the volume argument.
        source.spatialBlend = 0.0f;


        MainScript.Main.Controller.PlaySound(source);

        source.Play();	

		return source;
	}
	/// <summary>
	/// Does no null check on sound or its clip, so callers that expect missing assets check Clip
	/// first. Returns the source so callers such as the yawn methods can hold on to it.
	/// </summary>
	AudioSource PlayAtPoint(AdjustableSoundEffect sound, Vector3 point, float pitch = 1.0f, float volume = 1.0f)
	{
		IncrementRingBufferIndex();
		
		GameObject spot = _ringBuffer[_ringBufferIndex];

		spot.transform.position = point;

		AudioSource source = spot.GetComponent<AudioSource>();

        source.pitch = pitch;
        source.volume = (_sfxVolumeMaster * volume);
        source.clip = sound.Clip;
        source.spatialBlend = 0.0f;

        source.Play();

		return source;
	}

	/// <summary>
	/// Uses the master volume with no per-call multiplier. PlayDelayed starts the clip after delay
	/// seconds.
	/// </summary>
	void PlayAtPointDelay(AdjustableSoundEffect sound, Vector3 point, float delay = 0.0f, float pitch = 1.0f)
	{
		IncrementRingBufferIndex();

		GameObject spot = _ringBuffer[_ringBufferIndex];

		spot.transform.position = point;

		AudioSource source = spot.GetComponent<AudioSource>();

		source.pitch = pitch;
		source.volume = _sfxVolumeMaster; 
		source.clip = sound.Clip;
        source.spatialBlend = 0.0f;

        source.PlayDelayed(delay);
	}

	/// <summary>
	/// Crew footsteps are played at the manager's own position, which gives no spatial effect given
	/// the 2D blend.
	/// </summary>
	internal void PlayLeft(eGender g)
	{
		PlayAtPoint(GetCrew(g).Move, this.gameObject.transform.position, 1.0f, 1.0f);
	}

	internal void PlayRight(eGender g)
	{
		PlayAtPoint(GetCrew(g).MoveAlt, this.gameObject.transform.position, 1.0f, 1.0f);
	}

	internal void PlaySwipe()
	{
		PlayAtPoint(
			SoundEffectManager.Instance.HeroUniversal.MacheteSwing, 
			this.gameObject.transform.position, 1.0f, 1.0f
		);
	}

	/// <summary>
	/// Shared critter pattern, also used by the other critter Play* methods. First the distance
	/// cutoff, then the map lookup by CritterTypeForSound. If that entry's clip is empty and it has
	/// a parent, the parent type's effect of the same kind is used.
	/// </summary>
	public void PlayDeath(GameObject go, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].Death;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].Death;
		}

		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, go.transform.position);
	}
	internal void PlayTakeDamage(GameObject go, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();
		
		AdjustableSoundEffect effect = _critterEffectsMap[type].TakeDamage;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].TakeDamage;
		}
		
		
		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, go.transform.position);




	}

	internal void PlayIdle(GameObject go, CritterStats stats, float playerDist)
	{
	}
	internal void PlayMove(GameObject go, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}
		// The distance becomes a volume multiplier through U.LerpF between 0 and
		// CritterSoundCutoff, with output endpoints 1 and 0. PlayAtPoint then scales it again by
		// the master volume.
		float volume = U.LerpF(playerDist, 0, CritterSoundCutoff, 1f, 0f);

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].Move;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].Move;
		}


		if (effect == null)
		{
			return;
		}

		PlayAtPoint(effect, go.transform.position, 1.0f, volume);

	}
	internal void PlayMoveAlt(GameObject go, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		float volume = U.LerpF(playerDist, 0, CritterSoundCutoff, 1f, 0f);

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].MoveAlt;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].MoveAlt;
		}

		if (effect == null)
		{
			return;
		}

		PlayAtPoint(effect, go.transform.position, 1.0f, volume);
	
	}

	/// <summary>
	/// Two-dimensional helpers play at the manager's position. Only this overload returns the
	/// source.
	/// </summary>
	internal AudioSource Play2DSound(AdjustableSoundEffect sound)
	{
		return PlayAtPoint(sound, this.gameObject.transform.position, 1.0f, 1.0f);
	}
	internal void Play2DSound(AdjustableSoundEffect sound, float pitch)
	{
		PlayAtPoint(sound, this.gameObject.transform.position, pitch, 1.0f);
	}

	internal void Play2DSoundDelay(AdjustableSoundEffect sound, float delay, float pitch = 1f)
	{
		PlayAtPointDelay(sound, this.gameObject.transform.position, delay, pitch);
	}

	internal void OnMenuNavigate()
	{
		Play2DSound(MenuSFX.OnNavigate);
	}

	internal void OnMenuAccept()
	{
		Play2DSound(MenuSFX.OnAccept);
	}

	/// <summary>
	/// A missing clip only logs, so an unconfigured menu sound never reaches PlayAtPoint.
	/// </summary>
	internal void OnMenuNo()
	{
		if (MenuSFX.OnCannotSelect.Clip != null)
			Play2DSound(MenuSFX.OnCannotSelect);
		else
			Debug.Log("> MENU FAIL SOUND NOT SET UP! BUT IT WOULD PLAY NOW");
	}


	internal void OnMenuDecline()
	{
		Play2DSound(MenuSFX.OnCancel);
	}

	internal void OnMenuBack()
	{
		Play2DSound(MenuSFX.OnBack);
	}

	internal void OnMenuCloseMap ()
	{
		Play2DSound(MenuSFX.OnMapClose);
	}
	internal void OnMenuOpenMap ()
	{
		Play2DSound(MenuSFX.OnMapOpen);
	}
    internal void OnWorkbenchOpen()
    {
        Play2DSound(MenuSFX.OnWorkbenchOpen);
    }
    internal void OnWorkbenchClose()
    {
        Play2DSound(MenuSFX.OnWorkbenchClose);
    }
    public void OnBuyUpgrade()
	{
		Play2DSound(MenuSFX.OnBuyAbility);
	}
	public void OnPauseOn()
	{
		Play2DSound(MenuSFX.OnPauseMenuOpen);
	}
    public void OnPauseOff()
    {
        Play2DSound(MenuSFX.OnPauseMenuClose);
    }
	public void OnIslandSelect()
	{
		Play2DSound(MenuSFX.OnIslandSelect);
	}
	public void OnNavigateIsland()
	{
		Play2DSound(MenuSFX.OnNavigateChooseIsland);
	}

	public void OnWorkbenchLeaveIsland()
	{
		Play2DSound(MenuSFX.OnWorkbencLeaveIsland);
	}
	public void OnNavigateUpgrade()
	{
		Play2DSound(MenuSFX.OnNavigateUpgrade);
	}
	public void OnIslandArrive()
	{
		Play2DSound(MenuSFX.OnIslandArrive);
	}

	public void OnFindItem()
	{
		Play2DSound(EnvironmentSFX.OnFindItem);
	}
	public void OnMeetFool()
	{
		Play2DSound(EnvironmentSFX.OnMeetFool);
	}
	public void OnCollectXP()
	{
		Play2DSound(EnvironmentSFX.OnCollectXP);
	}
	
	public void OnHPRestored()
	{
		Play2DSound(EnvironmentSFX.OnGainHPNotHealthPack);
	}

	public void OnDig()
	{
		Play2DSound(EnvironmentSFX.OnDig);
	}

	public void OnHammer()
	{
		Play2DSound(EnvironmentSFX.OnHammer);
	}

	public void OnBridgePiecePlaced()
    {
		Play2DSound(EnvironmentSFX.OnBridgePieceAppear);
	}
    public void OnGenericExplode()
    {
        Play2DSound(EnvironmentSFX.OnExplodeGeneric);
    }
    public void OnBossBattleExplode()
    {
        Play2DSound(BossSFX.OnBombsExplode);
    }
	public void OnTriggerTrap()
	{
		if (EnvironmentSFX.OnTriggerTrap.Clip != null)
			Play2DSound(EnvironmentSFX.OnTriggerTrap);
		else
			Debug.Log("> NO TRIGGER TRAP SOUND BUT IT WOULD PLAY HERE");
	}

	/// <summary>
	/// Reads the CavemanThrow entry directly. This skips the distance cutoff and the parent
	/// fallback used by the other critter methods.
	/// </summary>
	public void PlayYetiThrow()
	{
		Play2DSound(_critterEffectsMap[eCritterType.CavemanThrow].SpecialAttackII);
	}

	public void OnVikingSlash()
	{
		Play2DSound(_critterEffectsMap[eCritterType.CavemanSlash].SpecialAttackII);
	}

	/// <summary>
	/// Coin chime with three timers. First, coins within CoinSFXIgnoreCooldown of the last played
	/// chime are dropped. Second, a chime within CoinPitchWindowSecs of the previous one raises the
	/// pitch by CoinPitchIncrease up to CoinMaxPitch; otherwise pitch resets to 1. For example, an
	/// increase of 0.05 gives 1.05, then 1.10. Third, the delay grows the same way within its own
	/// window, up to CoinMaxDelay.
	/// </summary>
	public void OnCollectCoin()
	{
		float secsSinceLastCollect = Time.time - EnvironmentSFX.CoinLastPlayTimeStamp;
		if (secsSinceLastCollect <= EnvironmentSFX.CoinSFXIgnoreCooldown)
		{
			return;
		}
		EnvironmentSFX.CoinLastPlayTimeStamp = Time.time;


		float secsSinceCoinChime = Time.time - EnvironmentSFX.CoinLastCollectTimeStamp;

		if (secsSinceCoinChime > EnvironmentSFX.CoinPitchWindowSecs)
		{
			EnvironmentSFX.CoinPitch = 1f;
		}
		else
		{
			EnvironmentSFX.CoinPitch = Mathf.Min(
				EnvironmentSFX.CoinPitch + EnvironmentSFX.CoinPitchIncrease,
				EnvironmentSFX.CoinMaxPitch
			);
		}

		if (secsSinceCoinChime > EnvironmentSFX.CointDelayWindowSecs)
		{
			EnvironmentSFX.CoinDelay = 0f;
		}
		else
		{
			EnvironmentSFX.CoinDelay = Mathf.Min(
				EnvironmentSFX.CoinDelay + EnvironmentSFX.CoinDelayIncrease,
				EnvironmentSFX.CoinMaxDelay
			);
		}


		// Refreshed on every played coin, so a steady stream keeps climbing until it reaches the
		// caps.
		EnvironmentSFX.CoinLastCollectTimeStamp = Time.time;
		EnvironmentSFX.CoinLastPlayTimeStamp = Time.time;

		Play2DSoundDelay(EnvironmentSFX.OnCollectCoin, EnvironmentSFX.CoinDelay, EnvironmentSFX.CoinPitch);
	}

	
	public void OnDestroyCrate()
	{
		Play2DSound(EnvironmentSFX.OnDestroyCrate);
	}
	
	public void OnDestroyBush()
	{
		Play2DSound(EnvironmentSFX.OnDestroyBush);
	}

	public void OnDestroyFence()
	{
		Play2DSound(EnvironmentSFX.OnDestroyFence);
	}

	public void OnDestroyWreck()
	{
		Play2DSound(EnvironmentSFX.OnDestroyWreck);
	}
	public void OnHitWreck()
	{
		Play2DSound(EnvironmentSFX.OnHitWreck);
	}
	public void OnFruitHeal()
	{
		Play2DSound(EnvironmentSFX.OnFruitHeal);
	}
	public void OnFruitExpire()
	{
		Play2DSound(EnvironmentSFX.OnFruitExpire);
	}

	public void OnTabletIntoTable()
	{
		Play2DSound(EnvironmentSFX.OnTabletIntoMapTable);
	}

	public void OnDoorOpen()
	{
		Play2DSound(EnvironmentSFX.OnDoorOpen);
	}


	/// <summary>
	/// Any gender other than Male gets the female set. GetHero follows the same rule.
	/// </summary>
	public CrewSoundEffects GetCrew(eGender gender)
	{
		if (gender == eGender.Male)
		{
			return CrewMale;
		}

		return CrewFemale;
	}
	public HeroSoundEffects GetHero(eGender gender)
	{
		if (gender == eGender.Male)
		{
			return HeroMale;
		}

		return HeroFemale;
	}
	public void OnPlayerHurt(eGender g)
	{
		Play2DSound(GetHero(g).OnHeroHurt);
	}
	public void OnPlayerJump(eGender g)
	{
		Play2DSound(GetHero(g).OnJump);
	}
	public void OnPlayerLand(eGender g)
	{
		Play2DSound(GetHero(g).OnLand);
	}
	public void OnPlayerPickUpTablet(eGender g)
	{
		Play2DSound(GetHero(g).OnPickupTablet);
	}
	public void OnPlayerDropTablet(eGender g)
	{
		Play2DSound(GetHero(g).OnDropTablet);
	}
	public void OnPlayerShootGun()
	{
		Play2DSound(this.HeroUniversal.ShootGun);
	}

	public AudioSource OnPlayerYawn(eGender g)
	{
		return Play2DSound(GetHero(g).OnHeroYawn);
	}

	public void OnPlayerDie(eGender g)
	{
		Play2DSound(GetHero(g).OnHeroDie);
	}

	

	
	public void OnPlayerLeftStep()
	{
		Play2DSound(HeroUniversal.Move);
	}
    public void OnPlayerRightStep()
    {
        Play2DSound(HeroUniversal.MoveAlt);
        
    }
	public void OnRoll()
	{
		Play2DSound(HeroUniversal.OnRoll);
	}

	public void OnSpin()
	{
		Play2DSound(HeroUniversal.OnSpin);
	}

	public void OnDash()
	{
		Play2DSound(HeroUniversal.OnDash);
	}

	   

	public void OnPlayerMacheteSwing()
	{
		// Gives a uniform offset in plus or minus RandomPitchVariationSwing. With a variation of
		// 0.1 and a random value of 0.75, 0.2 × 0.75 − 0.1 = 0.05, so the pitch is 1.05.
		float range = EnvironmentSFX.RandomPitchVariationSwing * 2 * UnityEngine.Random.value - EnvironmentSFX.RandomPitchVariationSwing;

		// When backslash is enabled, each swing has an even chance of using the backslash clip.
		if ((EnvironmentSFX.RandomlyPlayBackSlash) && (UnityEngine.Random.value < 0.5f))
		{
			Play2DSound(HeroUniversal.MacheteBackSlash, 1f + range);
		}
		else
		{
			Play2DSound(HeroUniversal.MacheteSwing, 1f + range);
		}
	}

	/// <summary>
	/// Grunts are spaced by at least MinGruntSpacingSecs. The timestamp is updated before the
	/// random check, so a skipped grunt still starts a new spacing interval.
	/// </summary>
	public void OnPlayerGrunt(eGender g)
	{
		float secsSinceLastPlay = Time.time - EnvironmentSFX.LastGruntTimeStamp;
		if (secsSinceLastPlay < EnvironmentSFX.MinGruntSpacingSecs)
		{
			return;
		}

		EnvironmentSFX.LastGruntTimeStamp = Time.time;
		// The grunt is dropped when Random.value falls below GruntChance. A value of 0.3 drops
		// roughly three in ten.
		if (UnityEngine.Random.value < EnvironmentSFX.GruntChance)
		{
			return;
		}

		float range = EnvironmentSFX.RandomPitchVariationGrunt * 2 * UnityEngine.Random.value - EnvironmentSFX.RandomPitchVariationGrunt;
		Play2DSound(GetHero(g).OnMacheteGrunt, 1f + range);
	}

	public void OnCrewPickUpTablet(eGender gender)
	{
		Play2DSound(GetCrew(gender).OnPickupTablet);
		
	}
	public void OnCrewMeet(eGender gender)
	{
		Play2DSound(GetCrew(gender).OnMeet);
	}
	public void OnCrewHire(eGender gender)
	{
		Play2DSound(GetCrew(gender).OnHire);
	}
	public void OnCrewDismiss(eGender gender)
	{
		Play2DSound(GetCrew(gender).OnDismiss);
	}
	public void OnCrewChooseCharacter(eGender gender)
	{
		// Choosing a character reuses the hire clip.
		Play2DSound(GetCrew(gender).OnHire);
	}

	/// <summary>
	/// Zones not listed, including any boss zone, fall back to the jungle track.
	/// </summary>
	static public eMusicTrack ZoneToMusicTrack(eZone zone)
	{
		switch (zone)
		{
			case eZone.Atlantis:
				return eMusicTrack.Atlantis;
			case eZone.Desert:
				return eMusicTrack.Desert;
			case eZone.Jungle:
				return eMusicTrack.Jungle;
			case eZone.Snow:
				return eMusicTrack.Snow;
			case eZone.Swamp:
				return eMusicTrack.Swamp;
            case eZone.Tutorial:
                return eMusicTrack.Tutorial;
			default:
				return eMusicTrack.Jungle;
		}
	}


    internal void PlayPlayerTakeDamage(eGender gender, Vector3 pos)
    {
		PlayAtPoint(GetHero(gender).OnHeroHurt, pos);
    }
	
	internal void PlayShout(eGender  g, Vector3 pos)
	{
		PlayAtPoint(GetHero(g).OnShout, pos);
	}
	internal void PlayWhistle(eGender g, Vector3 pos)
	{
		PlayAtPoint(GetHero(g).OnWhistle, pos);
	}

	internal void PlayTakeDamageCrew(eGender gender, Vector3 pos)
	{
		PlayAtPoint(GetCrew(gender).TakeDamage, pos);
	}

	internal void PlayDeathCrew(eGender gender, Vector3 pos)
	{
		PlayAtPoint(GetCrew(gender).Death, pos);
	}

	/// <summary>
	/// The position is not used. The hero death plays as a 2D sound.
	/// </summary>
	internal void PlayDeathPlayer(eGender gender, Vector3 pos)
	{
			Play2DSound(GetHero(gender).OnHeroDie);

	}

	public void PlayRoger(eGender g)
	{
		AdjustableSoundEffect sound = GetCrew(g).OnConfirmOrder;
		if (sound.Clip == null)
		{
			Debug.Log("> Confirm sound for crew is missing");
		}
		else
		{
			Play2DSound(sound);
		}
		
	}

	internal AudioSource PlayYawn(eGender gender, Vector3 pos)
	{
		return PlayAtPoint(GetCrew(gender).Yawn, pos);
	}

	 
	internal void PlayLanternAway(Vector3 pos)
	{
		PlayAtPoint(HeroUniversal.LanternAway, pos);
	}
	
	internal void PlayLanternOut(Vector3 pos)
	{
		PlayAtPoint(HeroUniversal.LanternOut, pos);
	}

	internal void PlayMacheteAway(Vector3 pos)
	{
		// The away sound plays only while MainScript.Main.MacheteAwaySoundEnabled is set.
		if (MainScript.Main.MacheteAwaySoundEnabled)
			PlayAtPoint(HeroUniversal.MacheteAway, pos);
	}

	internal void PlayMacheteOut(Vector3 pos)
	{
		PlayAtPoint(HeroUniversal.MacheteOut, pos);
	}
	
	internal void PlayJump(eGender gender, Vector3 pos)
	{
		PlayAtPoint(GetCrew(gender).YayJump, pos);
	}
	
	
	public void OnRatmanDodge(float playerDist)
	{

        // Uses fixed fields rather than the critter map. Both the clip check and the distance
        // cutoff must pass.
        if (RatmanDodgeFX.Clip != null)
        {
            if (playerDist > CritterSoundCutoff)
            {
                return;
            }
            Instance.Play2DSound(RatmanDodgeFX);
        }
    }

    public void OnDodoLayEgg(float playerDist)
    {
        if (LayEggSFX.Clip != null)
        {
            if (playerDist > CritterSoundCutoff)
            {
                return;
            }
            Instance.Play2DSound(LayEggSFX);
        }
    }

    public void PlaySpecialAttack(Vector3 pos, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}


		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].SpecialAttack;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].SpecialAttack;
		}

		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, pos);
	}

	public void PlaySpecialAttack2(Vector3 pos, CritterStats stats, float playerDist)
	{
		
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].SpecialAttackII;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].SpecialAttackII;
		}

		if (effect == null)
		{
			return;
		}

		Debug.Log("Played special attack");

		PlayAtPoint(effect, pos);


	}

	public void PlayAttack(Vector3 pos, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].Attack;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].Attack;
		}


		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, pos);
	}
	public void PlaySlamStart(Vector3 pos, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].CavemanStartSlam;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].CavemanStartSlam;
		}

		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, pos);
	}

	public void PlayKnockback(Vector3 pos, CritterStats stats, float playerDist)
	{
		if (playerDist > CritterSoundCutoff)
		{
			return;
		}

		eCritterType type = stats.CritterTypeForSound();

		AdjustableSoundEffect effect = _critterEffectsMap[type].Stagger;
		if (effect.Clip == null && _critterEffectsMap[type].HasParent)
		{
			eCritterType parentType = _critterEffectsMap[type].Parent;
			effect = _critterEffectsMap[parentType].Stagger;
		}


		if (effect == null)
		{
			return;
		}
		PlayAtPoint(effect, pos);
	}

	/// <summary>
	/// Zeroes the charge-up source's volume before turning its loop on.
	/// </summary>
	public void PlayCharge()
	{
		Instance.HeroChargeUp.volume = 0;
		_loopingSounds[(int)eLoopingSound.ChargeUp].TurnOn(true);
	}

	public void PlayWoundedPant(eGender gender, float delay)
	{
		_loopingSounds[(int)eLoopingSound.WoundedPant].TurnOn(gender, delay);
		
	}

	public void PlayBalance(eGender gender)
	{
		_loopingSounds[(int)eLoopingSound.PlayerBalance].TurnOn(gender, 0f, true);
	}

    public void StopBalance()
    {
        _loopingSounds[(int)eLoopingSound.PlayerBalance].TurnOff();
    }

	public void StopWoundedPant()
	{
		_loopingSounds[(int)eLoopingSound.WoundedPant].TurnOff();

	}

	public void StopCharge()
	{
		_loopingSounds[(int)eLoopingSound.ChargeUp].TurnOff();
		
	}

    public void PlayMusic(eZone zone)
    {

        eMusicTrack track = ZoneToMusicTrack(zone);

        _musicController.FadeIn(track);
    }

	/// <summary>
	/// The zone argument is not used. The boss track is always faded in.
	/// </summary>
	public void PlayBossMusic(eZone zone)
	{
		eMusicTrack track = eMusicTrack.Boss;

		_musicController.FadeIn(track);
	}

	/// <summary>
	/// Silences and disables every track source directly, without going through the music
	/// controller.
	/// </summary>
	public void StopAllMusic()
	{
		foreach (eMusicTrack track in _musicTracks.Keys)
		{
			_musicTracks[track].Source.volume = 0;
			_musicTracks[track].Source.enabled = false;
		}
	}

	/// <summary>
	/// The enum value is cast to the array index, so it must be below eLoopingSound.Count.
	/// </summary>
	public void PlayLoop(eLoopingSound Sound)
	{		
		_loopingSounds[(int)Sound].TurnOn();
	}

	public void StopLoop(eLoopingSound Sound)
	{		
		_loopingSounds[(int)Sound].TurnOff();
	}

	public void OnItemUse()
	{
        Play2DSound(Instance.EnvironmentSFX.OnItemUse);
	}

	internal void OnTreasureFound()
	{
        Play2DSound(Instance.EnvironmentSFX.OnTreasureItem);
	}

	internal void OnSwipeDeflect()
	{
		Play2DSound(Instance.EnvironmentSFX.OnMinisaurusClang);
	}

	internal void ActivateLoopingSounds()
	{
		for ( int i = 0; i < _loopingSounds.Length; ++i )
		{
			_loopingSounds[i].Activate();
		}
	}

	internal void DeactivateLoopingSounds()
	{
		for (int i = 0; i < _loopingSounds.Length; ++i)
		{
			_loopingSounds[i].Deactivate();
		}
	}

	/// <summary>
	/// Starting at float.MinValue makes the first difference huge, so the first call always plays.
	/// </summary>
	private float _timeSinceStaminaOutDash = float.MinValue;
	private float _timeSinceStaminaOutSpin = float.MinValue;
	
	internal void TryPlayNoStaminaDash()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the 0.25-second replay gap holds even
		// when time is scaled.
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime - _timeSinceStaminaOutDash < TimeBeforeReplay)
		{
			return;
		}

		_timeSinceStaminaOutDash = currentTime;

		Debug.Log("Play sound for out of dash power");
		if (SoundEffectManager.Instance.HeroUniversal.OnInsufficientStamina != null)
			SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.HeroUniversal.OnInsufficientStamina);
	}

	internal void TryPlayNoStaminaSpin()
	{
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime - _timeSinceStaminaOutSpin < TimeBeforeReplay)
		{
			return;
		}

		_timeSinceStaminaOutSpin = currentTime;
		Debug.Log("Play sound for out of spin power");
		if (SoundEffectManager.Instance.HeroUniversal.OnInsufficientStamina != null)
			SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.HeroUniversal.OnInsufficientStamina);
		
	}

	internal void OnPlayerWhistle()
	{
		if (HeroUniversal.Whistle != null)
			SoundEffectManager.Instance.Play2DSound(HeroUniversal.Whistle);
	}

	public void OnBulletHit(Vector3 pos, eBulletType type)
	{
		// Distance is measured on the XZ plane to the player object. The sound itself then plays
		// in 2D.
		if (U.DistanceXZ(pos, MainScript.Main.PlayerObject.transform.position) > CritterSoundCutoff)
		{
			Debug.Log("Not close enough to player");
			return;
		}

		if (type == eBulletType.Scatter)
		{
			if (EnvironmentSFX.OnBulletExplodeScatter.Clip != null)
			{
				Play2DSound(EnvironmentSFX.OnBulletExplodeScatter);
			}
		}
		else
		{
			if (EnvironmentSFX.OnBulletExplode.Clip != null)
			{
				Play2DSound(EnvironmentSFX.OnBulletExplode);
			}
		}
	}

	public void OnBulletDie(Vector3 pos)
	{ 
	}

	public void OnCallIn(Vector3 pos)
	{
		if (U.DistanceXZ(pos, MainScript.Main.PlayerObject.transform.position) > CritterSoundCutoff)
		{
			return;
		}

		Play2DSound(CallSFX);
	}

	public void PlayDodoAngry(Vector3 pos)
	{
		if (U.DistanceXZ(pos, MainScript.Main.PlayerObject.transform.position) > CritterSoundCutoff)
		{
			return;
		}

		Play2DSound(OnAngrySFX);

	}

	internal void PlaySpit(float dist)
	{
		// The caller passes the distance already computed, and it is checked against the same
		// cutoff as the other critter sounds.
		if (dist > CritterSoundCutoff)
		{
			return;
		}
		Play2DSound(OnGillmanSpit);
	}
}
