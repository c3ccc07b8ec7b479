/*
 * Fires bullets from a rotating turret at the player. Every Update first computes a flat vector to
 * the player and hands a smoothed rotation to the Shooter through LateRot and DoLateUpdate.
 * Default counts up to FireRate while the player is within FireRange, then plays the attack sound
 * and animation and switches to AttackAnim. AttackAnim fires one bullet when ShootCallback is set
 * from outside or after a one-second timeout, then returns to Default.
 */
using UnityEngine;

public class BSTurretAttack : IState
{
    public const string Id = "turret_attack";

    private Brain _brain = null;
    private AITracker _tracker = null;
    private Animator _animator = null;
    private CritterStats _stats = null;
    private ParticleEffectManager _particleEffectManager = null;
    private Shooter _settings = null;
    private PoolScript _pool = null;
    private BulletManager _bulletManager = null;

    private float _timeSinceShot = 0f;
    private float _timeOut = 0f;

    /// <summary>
    /// This field is static, so all turrets share one timestamp and the window suppresses
    /// overlapping attack sounds across them. The initial -1 means the first shot always plays its
    /// sound.
    /// </summary>
    private static float SFXTimeStamp = -1f;
    public float NoSoundOverlapWindow = 0.25f;

    private enum eState
    {
        Default,
        AttackAnim,
    }

    private eState _state = default(eState);

    public BSTurretAttack(Brain brain, AITracker tracker, Shooter settings)
    {
        _brain = brain;
        _settings = settings;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _pool = MainScript.Main.Pool;
        _bulletManager = _pool.GetComponent<BulletManager>();
        ShootCallback = false;
        _stats = brain.gameObject.GetComponent< CritterStats >();
    }

    void IState.Update()
    {
        Vector3 diff = MainScript.Main.PlayerObject.transform.position - _settings.GameObject.transform.position;
        diff.y = 0f;  // no tilt vertically with these rotation based tracking.
        float distToPrey = diff.magnitude;

        DoTrack(diff);

        switch (_state)
        {
            case eState.Default:
                // Out of range, the shot timer pauses rather than resets. OnEnter does not reset
                // it either, so time carries over between entries.
                if (distToPrey > _settings.FireRange)
                {
                    return;
                }

                _timeSinceShot += Time.deltaTime;
                if (_timeSinceShot >= _settings.FireRate)
                {                               
                    ShootCallback = false;

                    float prevSfxTimeStamp = SFXTimeStamp;
                    float curTimeStamp = Time.realtimeSinceStartup;
                    float diffInSfx = curTimeStamp - prevSfxTimeStamp;

                    // For example, if any turret played at 10.0 s and this one fires at 10.1 s,
                    // the gap of 0.1 is below 0.25 and the sound is skipped. The animation and the
                    // shot still happen.
                    if (diffInSfx >= NoSoundOverlapWindow)
                    {
                        SoundEffectManager.Instance.PlayAttack(_brain.gameObject.transform.position, _stats, _brain.DistanceToPlayer);
                        SFXTimeStamp = curTimeStamp;
                    }

                    _animator.CrossFade(AnimatorCritterStateIds.AttackBase, _settings.CrossFadeTime);
                    _state = eState.AttackAnim;
                    _timeSinceShot = 0f;
                    // Fallback in seconds, so the bullet still fires if ShootCallback never
                    // arrives.
                    _timeOut = 1f;
                }
                break;

            case eState.AttackAnim:
                _timeOut -= Time.deltaTime;
                if (ShootCallback || _timeOut <= 0)
                {
                    diff.y = 0f;
                    diff.Normalize();

                    Vector3 pos = _settings.BulletSpawnPoint.transform.position;
                    // Raises the spawn point by YOffset; the firing direction stays flat.
                    pos.y += _settings.YOffset;
                    _bulletManager.CreateBullet(pos, diff, _brain.gameObject, _settings.BulletType, CalcDamage()); 

                    ShootCallback = false;
                    _state = eState.Default;
                }
                break;
        }
    }

    void IState.OnEnter(object data = null)
    {
        _state = eState.Default;
        _tracker.Status = eActorStatus.Special;

        // Resets the turret rotation so tracking starts from identity.
        _settings.GameObject.transform.rotation = Quaternion.identity;
    }

    void IState.OnExit()
    {
        ShootCallback = false;
        _state = eState.Default;
    }

    void IState.OnTop()
    {
    }

    string IState.DebugInfo
    {
        get
        {
            var sb = new System.Text.StringBuilder();
            var comps = _brain.gameObject.GetComponents<MonoBehaviour>();
            for (int i = 0; i < comps.Length; ++i)
            {
                // Appends each component's name and enabled flag with no separator between
                // entries.
                sb.AppendFormat(comps[i].name + " " +  comps[i].enabled);
            }
            
            return StateAsStr +  "| [ShootCallback]: " + ShootCallback +" [rot]:" + _settings.GameObject.transform.rotation + 
                    " octo bone name " + U.FullName(_settings.GameObject)
                    + "\n" + sb;
        }
    }

    public string IdForCompare { get { return BSTurretAttack.Id; } }

    public bool ShootCallback
    {
        get;
        set;
    }

    private int CalcDamage()
    {
        // The variance term is clamped to zero or more before flooring, so damage is never below
        // Damage.
        return _settings.Damage + Mathf.FloorToInt(Mathf.Max(0, U.LerpF(UnityEngine.Random.value, 0, 1, -1, 1) * _settings.DamageVariance));
    }

    private void DoTrack(Vector3 diff)
    {

        diff.Normalize();
        // Only computes the rotation; applying it is left to the Shooter through DoLateUpdate.
        _settings.LateRot = Quaternion.Slerp(_settings.GameObject.transform.rotation, Quaternion.LookRotation(diff), _settings.TrackSpeed * Time.deltaTime);
        _settings.DoLateUpdate = true;

    }

    public string StateAsStr
    {
        get { return _state.ToString(); }
    }

	public void OnBulletCollisionDestroy (BulletScript bullet)
	{
	}
}
