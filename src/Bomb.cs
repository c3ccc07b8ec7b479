/*
 * Runs a hit-triggered bomb through the Waiting, CountDown, PreExplode and Explode states. The
 * first hit calls Trigger, which starts the fuse sound and particles and records where the shaking
 * object rests. Update then counts time, shakes, and sets the fuse volume by player distance; in
 * PreExplode it also flashes the material. DoExplode fires a pooled Explosion and moves the bomb
 * to ActorController.ResetPosition. Later hits skip ahead a stage, and Reset returns the bomb to
 * Waiting with its mesh visible.
 */
using System;
using UnityEngine;

public class Bomb : MonoBehaviour, IHitListener
{
    public enum eBombState
    {
        Waiting,
        CountDown,
        PreExplode,
        Explode,
        Dead
    }

    public float TimeUntilExplode = 5f;
    public float FlashSpeed = 20f;
    public float BlastRadius = 3f;
    public float ShakeAmount = 0.05f;
    public Color RestingColor = Color.white;
    public Color ExciteColorA = Color.yellow;
    public Color ExciteColorB = Color.red;
    public GameObject ThingToShake;
    private MeshRenderer _meshRenderer;

    private float _counter;
    private float _currentFlashSpeed;
    private Vector3 _originalPos;
    public AudioSource Audio;

    /// <summary>
    /// The fraction of TimeUntilExplode spent flashing in PreExplode. With the defaults 5 and 0.4,
    /// the bomb shakes for 3 seconds, then flashes for 2 before exploding.
    /// </summary>
    float IndicateTime = 0.4f;
    public float HearFuseRadius = 14f;
    public float FuseFade = 4f;
    public int Damage = 1;

    public ParticleSystem ParticleSystem;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float Radius = 0.5f;
    public bool ChangeColors;
    eBombState _state = eBombState.Waiting;
    private HitMeta _hitMeta;

    public IMineOwner MineOwner { get; set; }
    public GameObject Owner { get; set; }

    public void Awake()
    {
        _meshRenderer = GetComponentInChildren<MeshRenderer>();
        _hitMeta = GetComponentInChildren<HitMeta>();
        _hitMeta.HitListener = this;

        if(ParticleSystem)
        {
            ParticleSystem.gameObject.SetActive(false);
        }
    }

    public void Update()
    {
        _hitMeta.CanBeHit = true;
        switch(_state)
        {
            case eBombState.Waiting:
                break;
            case eBombState.CountDown:
                UpdateVolume();
                // Volume is updated before the pause check, so a paused game mutes the fuse while
                // the counter and the shake stop.
                if (MainScript.Main.IsPaused)
                {
                    return;
                }
                _counter += Time.deltaTime;

                // CountDown ends once the counter passes TimeUntilExplode minus the flashing
                // share: 5 - 2 = 3 seconds with the defaults. The counter is zeroed so that
                // PreExplode measures only its own span.
                if(_counter > TimeUntilExplode - TimeUntilExplode * IndicateTime)
                {
                    _counter = 0;
                    _hitMeta.CanBeHit = true;
                    _state = eBombState.PreExplode;
                }

                ShakeShake();
                break;
            case eBombState.PreExplode:
                UpdateVolume();
                if (MainScript.Main.IsPaused)
                {
                    return;
                }
                ShakeShake();

                _currentFlashSpeed = Mathf.Lerp(_currentFlashSpeed, FlashSpeed, Time.deltaTime * 10.0f);

                // Color.Lerp clamps its factor, so the colour holds ExciteColorA for the negative
                // half of the sine and moves toward ExciteColorB only on the positive half.
                Color color = Color.Lerp(ExciteColorA, ExciteColorB, Mathf.Sin(Time.time * FlashSpeed));

                if (ChangeColors)
                {
                    // sharedMaterials changes the material that every renderer using it shares, so
                    // both the explode branch and Reset write RestingColor back.
                    _meshRenderer.sharedMaterials[0].SetColor("_FlashColor", color);
                }
                 
                _counter += Time.deltaTime;

                if(_counter > TimeUntilExplode * IndicateTime)
                {
                    DoExplode();
                    _state = eBombState.Explode;
                    _counter = 0;
                    _currentFlashSpeed = 0f;
                    if (ChangeColors)
                    {
                        _meshRenderer.sharedMaterials[0].SetColor("_FlashColor", RestingColor);
                    }
                }
                
                break;
            case eBombState.Explode:
                break;
            case eBombState.Dead:
                break;
            default:
                break;
        }
    }

    private void UpdateVolume()
    {
        if (!Audio)
        {
            return;
        }

        if(MainScript.Main.IsPaused)
        {
            Audio.volume = 0;
            return;
        }

        // With the defaults 14 and 4, the fuse plays at full volume within 10 units, is silent
        // beyond 14, and in between takes its level from U.LerpF across the 4-unit fade band. The
        // result is then scaled by the master SFX volume.
        float realHearFuseDis = U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, gameObject.transform.position);
        float realVolume = 1;
        if (realHearFuseDis > HearFuseRadius)
        {
            realVolume = 0;
        }
        else if (realHearFuseDis > HearFuseRadius - FuseFade)
        {

            realVolume = U.LerpF(realHearFuseDis, HearFuseRadius - FuseFade, FuseFade, 1, 0);
        }

        Audio.volume = realVolume * SoundEffectManager.Instance.MasterSfxVolume;
    }

    private void ShakeShake()
    {
        float posX = UnityEngine.Random.Range(-1, 1) * ShakeAmount;
        float posY = UnityEngine.Random.Range(-1, 1) * ShakeAmount;
        float posZ = UnityEngine.Random.Range(-1, 1) * ShakeAmount;
             
        ThingToShake.transform.position = _originalPos + new Vector3(posX, posY, posZ);
    }

    public void Trigger()
    {
        _state = eBombState.CountDown;
        // ShakeShake offsets from this position every frame, so it must be recorded before the
        // first count-down frame.
        _originalPos = ThingToShake.transform.position;
        if(Audio)
        {
            Audio.Play();
        }

        if(ParticleSystem)
        {
            ParticleSystem.gameObject.SetActive(true);
        }
    }

    public void DoExplode()
    {
        if (Audio)
        {
            Audio.Stop();
        }

        _meshRenderer.enabled = false;

        if(ParticleSystem)
        {
            ParticleSystem.gameObject.SetActive(false);
        }

        ParticleEffectManager.Instance.Play(eParticleEffect.DestroyMetalCrate, gameObject.transform.position);

        Collider[] cs = Physics.OverlapSphere(gameObject.transform.position, BlastRadius);

        Explosion explode = MainScript.Main.Pool.Explosion();
        explode.Damage = Damage;
        explode.Fire(gameObject.transform.position, eParticleEffect.Explosion, BlastRadius, Owner);

        float playerDist = U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, gameObject.transform.position);
        // Camera shake and vibration use this fixed 8-unit distance, separate from BlastRadius.
        if (playerDist <= 8)
        {
            MainScript.Main.CameraController.IsoCamera.Shake(MainScript.Main.ScreenShakeSettings.SlamIntensity, MainScript.Main.ScreenShakeSettings.SlamDuration);
            MainScript.Main.Controller.Vibrate(0.5f, 3.75f, 185, 150);
        }

        // The bomb is moved to ActorController.ResetPosition rather than destroyed, and Reset does
        // not move it back.
        gameObject.transform.position = ActorController.ResetPosition;
    }

    public void Reset()
    {
        _state = eBombState.Waiting;
        _meshRenderer.enabled = true;
        if (Audio)
        {
            Audio.Stop();
        }
        if (ChangeColors)
        {
            _meshRenderer.sharedMaterials[0].SetColor("_FlashColor", RestingColor);
        }
    }
    
    /// <summary>
    /// Draws the blast radius plus the inner and outer edges of the fuse fade band in the editor.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        U.DrawCircleXZ(gameObject.transform.position, BlastRadius, 30);
        Gizmos.color = Color.Lerp(Color.blue, Color.white, 0.75f);
        U.DrawCircleXY(gameObject.transform.position, HearFuseRadius - FuseFade, 30);
        Gizmos.color = Color.Lerp(Color.blue, Color.white, 0.5f);
        U.DrawCircleXY(gameObject.transform.position, HearFuseRadius, 30);
    }

    public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType)
    {
        _hitMeta.CanBeHit = false;
        // Each hit advances the bomb one step. A waiting bomb is triggered. A counting bomb jumps
        // to PreExplode with its counter unchanged, so a hit 1 second in leaves 1 more second of
        // flashing. A flashing bomb explodes at once.
        switch(_state)
        {
            case eBombState.Waiting:
                Trigger();
                break;
            case eBombState.CountDown:
                _state = eBombState.PreExplode;
                break;
            case eBombState.PreExplode:
                _state = eBombState.Explode;
                DoExplode();
                break;
            default:
                break;
        }

        return false;
    }

    public void OnHitDrain()
    {
    }
}
