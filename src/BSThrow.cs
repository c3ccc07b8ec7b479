/*
 * Drives a boulder throw. While the player is in range, the critter turns toward them, and after
 * 0.6 seconds of tracking it shows a reused boulder and plays the throw animation. While it waits
 * for an outside call to OnThowCallback, it keeps turning and grows the boulder. That call either
 * launches the boulder through BulletManager or, if the target is too close, cancels it and
 * switches to slam. After launch, the state waits for the projectile to go inactive, then sets
 * Cooloff and moves to wander.
 */
using UnityEngine;

public class BSThrow : IState
{
    public const string Id = "throw";
    private const float TrackTime = 0.6f;

    public enum eState
    {
        Track,
        WaitForLaunchCallback,
        Launch,
    }

    private GameObject _critter = null;
    private Brain _brain = null;
    private AITracker _tracker = null;
    private Animator _animator = null;
    private ParticleEffectManager _particleEffectManager = null;
    private ThrowSettings _settings = null;
    private BulletManager _bulletManager = null;

    public GameObject Projectile;
    private Vector3 _boulderScale = new Vector3();

    private float _scaleCounter = 0f;
    private float _trackTime = 0f;
    private bool _nextFrameEnableEmit = false;

    private eState _state = default(eState);


    public BSThrow(Brain brain, AITracker tracker, ThrowSettings throwSettings)
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _settings = throwSettings;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;

        // One projectile is created per state instance and reused for every throw. It starts
        // inactive under the island with its trail turned off.
        Projectile = GameObject.Instantiate(_settings.PrefabProjectile) as GameObject;

        Projectile.name								= "boulder";
        Projectile.transform.parent					= MainScript.Main.Island.transform;
		Projectile.SetActive(false);

        BulletScript bScript						= Projectile.GetComponent< BulletScript >();
        bScript.Trail.gameObject.SetActive(false);

        _bulletManager								= MainScript.Main.Pool.GetComponent< BulletManager >();
        // Fills ThrowJuice to its maximum; each launch subtracts ThrowCost.
        throwSettings.ThrowJuice					= throwSettings.MaxThrowJuice;
    }

    void IState.Update()
    {
        // Turns trail emission back on one Update after launch, so no trail particles are emitted
        // during the launch frame itself.
        if (_nextFrameEnableEmit == true)
        {
            BulletScript bScript = Projectile.GetComponent<BulletScript>();
            bScript.Trail.enableEmission = true;
            _nextFrameEnableEmit = false;
        }

        switch (_state)
        {
            case eState.Track:
                Vector3 diff = MainScript.Main.PlayerObject.transform.position - _critter.transform.position;
                float dist = diff.magnitude;

                // Out of range, the timer stops and the critter stops turning, so the 0.6 seconds
                // only count while the player is within Range.
                if (dist > _settings.Range)
                {
                    return;
                }

                diff.Normalize();
                _critter.transform.rotation = Quaternion.Slerp(_critter.transform.rotation, Quaternion.LookRotation(diff), _settings.TrackSpeed * Time.deltaTime);

                _trackTime += Time.deltaTime;
                if (_trackTime >= TrackTime)
                {
                    Projectile.SetActive(true);
                    Projectile.transform.position = _settings.BoulderStartPos;
                    // The boulder appears at the zero scale set in OnEnter and grows in the next
                    // phase.
                    Projectile.transform.localScale = _boulderScale;
                    SoundEffectManager.Instance.PlayYetiThrow();
                    _animator.Play(AnimatorCritterStateIds.ActionThrow, 1);
                    _state = eState.WaitForLaunchCallback;

                    _scaleCounter = _settings.ScaleUpDelay;
                }

                break;

            case eState.WaitForLaunchCallback:
                UpdateBoulderSize();

                Vector3 diff2 = MainScript.Main.PlayerObject.transform.position - _critter.transform.position;
				diff2.Normalize();
                _critter.transform.rotation = Quaternion.Slerp(_critter.transform.rotation, Quaternion.LookRotation(diff2), _settings.TrackSpeed * Time.deltaTime);
                Projectile.transform.localScale = _boulderScale;
                break;

            case eState.Launch:
                // This only updates the stored scale; the projectile's localScale is not assigned
                // in this phase.
                _boulderScale = Vector3.Lerp(_boulderScale, Vector3.one, Time.deltaTime * _settings.ScaleUpSpeed);
				
                if (Projectile.activeSelf == false)
                {
                    _brain.Tracker.Status = eActorStatus.Cooloff;
                    _brain.MoveToState("wander");
                    return;
                }

                break;
        }
    }
	
    void IState.OnEnter(object data = null)
    {
        _state = eState.Track;
        _brain.Tracker.Status = eActorStatus.SpecialAlt;
        _brain.StandStill();
        _settings.TimeSinceLastThrow = 0f;
        _trackTime = 0f;

        _boulderScale.Set(0, 0, 0);

        BulletScript bScript = Projectile.GetComponent<BulletScript>();
        Projectile.transform.position = ActorController.ResetPosition;
        bScript.Basic.SetActive(true);
        bScript.Trail.gameObject.SetActive(false);
    }

    void IState.OnExit()
    {
        // Only a boulder that has not yet been launched is cancelled.
        if (_state == eState.WaitForLaunchCallback)
        {
			CancelProjectile();
        }
    }

    void IState.OnTop()
    {
    }
	
    string IState.DebugInfo { get { return string.Empty; } }

    public string IdForCompare { get { return BSThrow.Id; } }

    public float TimeSinceShot
    {
        get;
        set;
    }

    private void UpdateBoulderSize()
    {
		
        // Once ScaleUpDelay has elapsed, each frame moves the scale toward one by a fraction
        // deltaTime*ScaleUpSpeed of the remaining gap. With ScaleUpSpeed 5 at 0.02 s per frame,
        // each frame closes 10% of the gap.
        _scaleCounter -= Time.deltaTime;
        if (_scaleCounter <= 0f)
        {
            _boulderScale = Vector3.Lerp(_boulderScale, Vector3.one, Time.deltaTime * _settings.ScaleUpSpeed);
            return;
        }
    }
	
    private void OnLaunchBegin()
    {
        // Without sight, the distance defaults to Range, so the throw goes ahead unless Range is
        // itself within TooCloseRadius.
        float distance = _settings.Range;
        if (_brain.Sight.CanSee)
        {
            distance = (_brain.gameObject.transform.position - _brain.Sight.LastSeenLocation).magnitude;
        }
		
        if (distance <= _settings.TooCloseRadius)
        {
			CancelProjectile();
			_tracker.Status = eActorStatus.Special;
			_brain.MoveToState("slam");
			return;
        }

        BulletScript bScript = Projectile.GetComponent<BulletScript>();
		
        bScript.Trail.enableEmission = false;

        bScript.Trail.Clear();
        bScript.Trail.Play();
        bScript.Trail.gameObject.SetActive(true);

        _nextFrameEnableEmit = true;

        // Aims 1.5 units ahead along the player's facing, not at the player's position.
        _bulletManager.LaunchBoulder(Projectile, MainScript.Main.PlayerObject.transform.position + MainScript.Main.PlayerObject.transform.forward * 1.5f, _brain.gameObject, CalcDamage(), _settings.BrownRock); 
        _settings.ThrowJuice -= _settings.ThrowCost;
    }

    private int CalcDamage()
    {
        // Adds a random term to the base Damage; the term is scaled by DamageVariance and floored
        // to an integer.
        return _settings.Damage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0, 1, -1, 1) * _settings.DamageVariance);
    }
	
    private void CancelProjectile()
    {
       // Plays the appear effect where the boulder was, then moves it to
       // ActorController.ResetPosition without deactivating it.
       _particleEffectManager.Play( eParticleEffect.Appear, Projectile.transform.position, false );  
	   Projectile.transform.position = ActorController.ResetPosition;
    }

    public string StateAsStr
    {
        get { return _state.ToString(); }
    }

    internal void OnThowCallback()
    {
        // Runs either the launch or the too-close cancel, then sets Launch in both cases.
        OnLaunchBegin();
        _state = eState.Launch;
    }
}
