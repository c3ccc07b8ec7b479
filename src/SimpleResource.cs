/*
 * Drives a pooled pickup (XP, coin or HP) through a per-frame state machine. TurnOn resets it into
 * WaitCheck; it sleeps while offscreen, becomes ready after a short visible wait, flies toward the
 * player inside the attraction radius and is collected within CollectDistance. Collection applies
 * the reward, spawns effects and calls TurnOff, which parks and deactivates the object; decay also
 * calls TurnOff when its timer runs out. Thrown resources skip Update entirely, and
 * ExplodeNextFrame defers an explosion impulse to the next Update.
 */
using UnityEngine;

public class SimpleResource : MonoBehaviour
{
	
	#region Public Const

	/// <summary>
	/// Distance to the player, in world units, at which a pickup is collected in every state that
	/// collects.
	/// </summary>
	public const float CollectDistance = 1.25f;
	
	#endregion

    #region Public Serialized Variables

    public eResource ResourceType;
    public MeshRenderer Mesh;
    public ParticleSystem[] Particles;
    private ParticleSystem _particleSystem;

    [ShowForAttribute("USER-PROGRAMMER")]
    public bool DecayEnabled = true;
    public float DecayTimeSecs = 100.0f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float DecayFlash = 5.0f;
    public float FallTimeSecs = 1.0f;
    public float AttractionRadius = 10.0f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float WaitCheckTimeSecs = 0.2f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float OffScreenCountSecs = 0.5f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float RotateSpeed = 400.0f;
	
    #endregion

    #region Private Variables

    private PlayerScript _player;
    private Rigidbody _rigidBody;
    private eSimpleResourceType _type;
    private eSimpleResourceState _state;
    private float _decayCount;
    private float _fallCount;
    private float _waitCheckCount;
    private float _offScreenCount;
    /// <summary>
    /// Current approach speed while attracted; it grows by 75 units per second every second, and
    /// TurnOn and TurnOff reset it to 5.
    /// </summary>
    private float _suckSpeed = 25.0f;
    private float _attractionRadius;
    /// <summary>
    /// Frame counter that delays enabling particle emission after TurnOn.
    /// </summary>
    private int _pDelayCount;
    /// <summary>
    /// Static, so every resource shares the XP sound throttle.
    /// </summary>
    private static float _xpSoundStamp = -1.0f;

    private bool _explodeNextFrame;
    private Vector3 _expPos;

    #endregion

    #region Properties

    public eXPSize XPSize
    {
        get;
        set;
    }
    public bool CanCollectWhileFalling
    {
        get;
        set;
    }

    #endregion

    #region Methods

    private void Awake()
    {
        _rigidBody = gameObject.GetComponent<Rigidbody>();
        _particleSystem = GetComponent<ParticleSystem>();

        // Without a ParticleSystem on this object, the first entry of Particles stands in, so
        // Particles must not be empty in that case.
        if (_particleSystem == null)
            _particleSystem = Particles[0];

        CanCollectWhileFalling = true;

        _attractionRadius = AttractionRadius;

        ParticlesOff();
    }
    private void ParticlesOff()
    {
        for (int i = 0; i < Particles.Length; i++)
        {
            Particles[i].Stop();
            Particles[i].gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        _player = MainScript.Main.PlayerScript;
    }

    private void MoveToWait()
    {
        _state = eSimpleResourceState.WaitCheck;
        _waitCheckCount = 0.0f;
    }
    private void MoveToSleep()
    {
        _state = eSimpleResourceState.Sleep;
    }
    private void MoveToFall()
    {
        _state = eSimpleResourceState.Falling;
    }
    private void MoveToReadyToCollect()
    {
        _state = eSimpleResourceState.ReadyToCollect;
    }
    private void MoveToAttract()
    {
        _state = eSimpleResourceState.Attract;
    }

    /// <summary>
    /// Counts consecutive seconds the mesh is not visible to any camera, and reports sleep once
    /// that exceeds OffScreenCountSecs, 0.5 s by default.
    /// </summary>
    private bool ShouldSleep()
    {
            if(!Mesh.isVisible)
            {
                _offScreenCount += Time.deltaTime;
            }
            else
            {
                _offScreenCount = 0.0f;
            }

            return _offScreenCount > OffScreenCountSecs;
    }

    private void Update()
    {
        // Thrown resources get no rotation, decay, particles or collection from this component.
        if(_type == eSimpleResourceType.Thrown)
        {
            return;
        }
        
        if(_explodeNextFrame)
        {
            DoExplode();
        }

       

        // After TurnOn sets the count to 0, XP emission turns on in the third Update (counts 0, 1,
        // then 2); other resources enable their single system in the second Update, once the count
        // reaches 1.
        if (ResourceType == eResource.XP && _state != eSimpleResourceState.Off && _pDelayCount != -1)
        {
            if (_pDelayCount == 2)
            {
                for (int i = 0; i < Particles.Length; i++)
                {
                    Particles[i].enableEmission = true;
                }

                _pDelayCount = -1;
            }

            _pDelayCount++;
        }
        else if (!_particleSystem.enableEmission && _state != eSimpleResourceState.Off)
        {
            if (_pDelayCount >= 1)
            {
                _particleSystem.enableEmission = true;
            }

            _pDelayCount++;
        }

        gameObject.transform.Rotate(0.0f, Time.deltaTime * RotateSpeed, 0.0f);

        // Decay runs in every state except Attract. With DecayTimeSecs 100 and DecayFlash 5, the
        // mesh starts blinking after 95 s, hiding whenever sin(10t) exceeds 0.8, and the resource
        // turns off at 100 s.
        if (_state != eSimpleResourceState.Attract && DecayEnabled)
        {
            _decayCount -= Time.deltaTime;

            if (_decayCount < DecayFlash)
            {
                float vv = Mathf.Sin(Time.time * 10.0f);

                Mesh.gameObject.SetActive(vv <= 0.8f);
            }

            if (_decayCount <= 0.0f)
            {
                TurnOff();
            }
        }

        switch(_state)
        {
            case eSimpleResourceState.Sleep:

                if (Mesh.isVisible)
                {
                    // Visibility moves a sleeping resource back to WaitCheck with a fresh wait
                    // timer.
                    MoveToWait();
                    _state = eSimpleResourceState.WaitCheck;
                }

                break;

            case eSimpleResourceState.WaitCheck:
                 
                    _waitCheckCount += Time.deltaTime;

                    // Both checks run in the same frame; if both pass, ReadyToCollect is set last
                    // and wins.
                    if (ShouldSleep())
                    {
                        MoveToSleep();
                    }

                    if (_waitCheckCount > WaitCheckTimeSecs)
                    {
                        MoveToReadyToCollect();
                    }

                break;

            case eSimpleResourceState.ReadyToCollect:

                    float dist = Distance;

                    bool canCollect = CanCollect();

                    // Inside CollectDistance, a blocked pickup shows the full-coin display
                    // instead; in every other case except an allowed attraction, it drops back to
                    // WaitCheck so visibility is checked again.
                    if (dist < CollectDistance)
                    {
                        if (canCollect)
                        {
                            DoCollection();
                        }
                        else
                        {
                            MainScript.Main.PlayerScript.DisplayFullCoin();
                        }
                    }
                    else if (dist < _attractionRadius
                        && canCollect)
                    {
                        MoveToAttract();
                    }
                    else
                    {
                        MoveToWait();
                    }

                break;

            case eSimpleResourceState.Attract:

                    bool canCollect2 = CanCollect();

                    if (!canCollect2)
                    {
                        // UpdateSucktion still runs this frame; from ReadyToCollect, the resource
                        // can only re-attract once collecting is allowed again.
                        _state = eSimpleResourceState.ReadyToCollect;
                    }

                    UpdateSucktion();

                break;

            case eSimpleResourceState.Falling:
                
                    // A falling resource becomes WaitCheck after its fall time, but meanwhile it
                    // can still be picked up on contact unless CanCollectWhileFalling is false.
                    _fallCount -= Time.deltaTime;

                    if (_fallCount <= 0.0f)
                    {
                        MoveToWait();
                    }

                    if (CanCollectWhileFalling && CanCollect())
                    {
                        float distF = Distance;

                        if (distF < CollectDistance)
                        {
                            DoCollection();
                        }
                    }

                break;
        }
    }

    private bool CanCollect()
    {
		// HP and XP can always be taken, and coins only while the player's coin store is not full;
		// nothing is collected once the player's health is 0 or below.
		bool elseCoin = ResourceType == eResource.HP || ResourceType == eResource.XP || !MainScript.Main.PlayerScript.CoinFull;
		
		return elseCoin && MainScript.Main.PlayerScript.Stats.Health > 0;
    }

    public float Distance
    {
        get
        {
            return (transform.position - _player.transform.position).magnitude;
        }
    }
    private void UpdateSucktion()
    {
        // Attraction moves the body directly, so physics is switched off for it.
        if(!_rigidBody.isKinematic)
        {
            _rigidBody.isKinematic = true;
        }
        
        float dist = Distance;

        if (CanCollect() && dist < CollectDistance)
        {
            DoCollection();
            return;
        }

        // Leaving the attraction radius drops back to WaitCheck and zeroes the speed, so a later
        // attraction accelerates from 0.
        if (dist > _attractionRadius)
        {
            _state = eSimpleResourceState.WaitCheck;
            _suckSpeed = 0.0f;
            return;
        }

        Vector3 torso = _player.transform.position + new Vector3(0.0f, 1.0f, 0.0f);

       
        if (_rigidBody)
        {
            _rigidBody.position = Vector3.MoveTowards(_rigidBody.position, torso, Time.deltaTime * _suckSpeed);
        }
        else
        {
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, torso, Time.deltaTime * _suckSpeed);
        }

        // Starting from 5, the speed is 80 units per second after one second of attraction and 155
        // after two.
        _suckSpeed += 75.0f * Time.deltaTime;
    }

    private void DoCollection()
    {
        int extraMulti = 1;
        // The XPMultiplier item doubles XP, so a Large pickup then gives 200.
        if(MainScript.Main.PlayerScript.IsItemInEffect(eItemType.XPMultiplier))
        {
            extraMulti = 2;
        }

        switch (ResourceType)
        {
            case eResource.XP:

                switch (XPSize)
                {
                    case eXPSize.Small:
                        _player.Stats.AddXP(1 * extraMulti);
                        ParticleSystem smallParticle = ParticleEffectManager.Instance.Play(eParticleEffect.CollectXP, transform.position, true);
                        smallParticle.startColor = MainScript.Main.ColorXPSmall;
                        break;
                    case eXPSize.Medium:
                        _player.Stats.AddXP(10 * extraMulti);
                        ParticleSystem medParticle = ParticleEffectManager.Instance.Play(eParticleEffect.CollectXP, transform.position, true);
                        medParticle.startColor = MainScript.Main.ColorXPMedium;
                        break;
                    case eXPSize.Large:
                        _player.Stats.AddXP(100 * extraMulti);
                        ParticleSystem largeParticle = ParticleEffectManager.Instance.Play(eParticleEffect.CollectXP, transform.position, true);
                        largeParticle.startColor = MainScript.Main.ColorXPLarge;
                        break;
                }
                
                // Realtime makes the throttle ignore time scale; the sound plays only when more
                // than XPSoundLimit seconds have passed since any XP pickup last played it.
                float prev = _xpSoundStamp;
                float curr = Time.realtimeSinceStartup;
                float diff = curr - prev;

                if (diff > MainScript.Main.XPSoundLimit)
                {
                    SoundEffectManager.Instance.OnCollectXP();
                    _xpSoundStamp = Time.realtimeSinceStartup;
                }
                else
                {
                }
                
                break;

            case eResource.Coin:
                
                // A coin that reaches here while the store is full is turned off without a reward.
                if(!MainScript.Main.PlayerScript.CoinFull)
                {
                    MainScript.Main.PlayerScript.AddCoin(1);
                    ParticleEffectManager.Instance.Play(eParticleEffect.CollectCoin, transform.position, true);
		            SoundEffectManager.Instance.OnCollectCoin();
                }
             
                
                break;

            case eResource.HP:

                MainScript.Main.Menus.HUD.PlayResourceScreenEffect(eResource.HP);
				
				// The HP gain comes from the player's upgrade data, and the same amount is shown
				// as a floating number.
				int addHP = MainScript.Main.PlayerScript.UpgradeData.CarnivoreHPUp;
				
                MainScript.Main.PlayerScript.Stats.Health += addHP;
				
				MainScript.Main.Menus.HUD.FloatNumber(this.gameObject, addHP);
				
                ParticleEffectManager.Instance.Play(eParticleEffect.CollectCoin, transform.position, true);
				SoundEffectManager.Instance.OnFindItem();
                break;
        }

        TurnOff();
    }

    public void TurnOff()
    {
        _state = eSimpleResourceState.Off;
        _suckSpeed = 5.0f;
        // Parks the object at the shared reset position and deactivates it, so it takes part in
        // nothing until TurnOn.
        transform.position = ActorController.ResetPosition;
        if (!_rigidBody.isKinematic)
        {
            _rigidBody.isKinematic = true;
        }
        gameObject.SetActive(false);

        if (ResourceType == eResource.XP)
            ParticlesOff();

        if (_particleSystem != null)
        {
            _particleSystem.enableEmission = false;
            _particleSystem.Stop();
        }

        enabled = false;

        _explodeNextFrame = false;
    }

    internal void TurnOn()
    {
        // Sleep is set first, but MoveToWait below replaces it, so a turned-on resource starts in
        // WaitCheck with a zeroed wait timer.
        _state = eSimpleResourceState.Sleep;
        gameObject.SetActive(true);
        Mesh.gameObject.SetActive(true);
        if (ResourceType == eResource.XP)
        {
            ParticlesOff();

            for (int i = 0; i < Particles.Length; i++)
            {
                Particles[i].gameObject.SetActive(true);
                Particles[i].Clear(true);
                // Particles start playing with emission off; Update enables emission a few frames
                // later through _pDelayCount.
                Particles[i].enableEmission = false;
                Particles[i].Play(true);
            }
        }
        else
        {
            _particleSystem.Clear();
            _particleSystem.enableEmission = false;
            _particleSystem.Play();
        }
        _pDelayCount = 0;
        enabled = true;
        if (_rigidBody.isKinematic)
        {
            _rigidBody.isKinematic = false;
        }
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Restores timers, speed, radius and the falling flag to their defaults, so a reused
        // instance carries nothing over.
        _decayCount = DecayTimeSecs;
        _suckSpeed = 5.0f;

        MoveToWait();
        _fallCount = FallTimeSecs;
        _attractionRadius = AttractionRadius;
        CanCollectWhileFalling = true;

        _type = eSimpleResourceType.Collectable;
    }

    public void SetFallingTime(float t)
    {
        _fallCount = t;
        MoveToFall();
    }

    public void UseForThrowingInBin()
    {
        _rigidBody.isKinematic = false;
        // A maximum fall time keeps it from timing out, and the Thrown type stops Update from
        // touching it.
        _fallCount = float.MaxValue;
        MoveToWait();
        _type = eSimpleResourceType.Thrown;
    }



    public static Vector3 CalcEjectDir(Vector3 spawnPoint, float coneRadius = 0.2f)
    {
        // Only spawnPoint's height is used: a random horizontal offset within coneRadius plus a
        // height of spawnPoint.y + 0.1, normalized. For spawnPoint.y 0.9, the vector is (x, 1.0,
        // z) with (x, z) no longer than 0.2, so the direction points mostly upward.
        Vector2 v = UnityEngine.Random.insideUnitCircle * coneRadius;
        Vector3 offDir = new Vector3(v.x, spawnPoint.y + 0.1f, v.y);
        Vector3 ret = offDir;
        ret.Normalize();
        return ret;
    }

    public void OnDrawGizmos()
    {
        // Editor aid: the attraction radius is drawn green when ready, pinkish while waiting and
        // grey when off or asleep; other states get a small black sphere.
        switch(_state)
        {
            case eSimpleResourceState.ReadyToCollect:
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, _attractionRadius);
                break;

            case eSimpleResourceState.WaitCheck:
                Gizmos.color = Color.Lerp(Color.red, Color.white, 0.5f);
                Gizmos.DrawWireSphere(transform.position, _attractionRadius);
                break;

            case eSimpleResourceState.Off:
                Gizmos.color = Color.grey;
                Gizmos.DrawWireSphere(transform.position, _attractionRadius);
                break;

            case eSimpleResourceState.Sleep:
                Gizmos.color = Color.grey;
                Gizmos.DrawWireSphere(transform.position, _attractionRadius);
                break;

            default:
                Gizmos.color = Color.black;
                Gizmos.DrawSphere(transform.position, 0.2f);
                break;
        }
    }

    /// <summary>
    /// Overrides the attraction radius until the next TurnOn restores AttractionRadius.
    /// </summary>
    internal void SetAttractionRadius(float value)
    {
        _attractionRadius = value;
    }

    public void DoExplode()
    {
        _explodeNextFrame = false;

        // Applies an impulse of 390 from _expPos with an explosion radius of 10.
        _rigidBody.AddExplosionForce(390.0f, _expPos, 10.0f, -3.0f, ForceMode.Impulse);
    }

    internal void ExplodeNextFrame(Vector3 spawnPos, Vector3 expPos)
    {
        // The move happens now, but the force waits for the start of the next Update, which runs
        // only while the component is enabled and the resource is not Thrown.
        gameObject.transform.position = spawnPos;

        _expPos = expPos;

        _explodeNextFrame = true;
    }

    #endregion
}
