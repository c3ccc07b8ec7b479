/*
 * Runs a ground-slam attack in four phases held in State. Orientate turns toward the last seen
 * target, Approach walks at it until close enough or out of time, Slam plays the attack and
 * damages nearby objects, and Recover fades the slam visual before setting the tracker to Cooloff.
 * The State setter does each phase's entry work and the Update methods do the per-frame work. The
 * hit starts at OnAttackSweetSpot, called from outside or by a timeout; the next frame gathers
 * targets, and each is hit at most once during SlamTime. OnKnockbackRecover skips straight to Slam
 * at a faster animation speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BSSlamAttack : IState
{
    public const string Id = "slam";

    SlamSettings _settings;
    AITracker _tracker;
    Brain _brain;
    ActorController _actorController;
    CharacterController _characterController;
    Animator _animator;
    CritterStats _stats;
    GameObject _gameObject;
    ParticleEffectManager _particleEffectManager;
    /// <summary>
    /// Targets gathered once per slam in the CallbackOccurred step and cleared only in OnExit.
    /// </summary>
    List<HitMeta> _slamableObjects = new List<HitMeta>();
    eSlamAttackState _attackState;
    Vector3 _slamPos = Vector3.zero;
    float _attackSpeed = 1;
    float _slamCounter;
    bool _wasSteeringEnabled;

    float _timeCount;
    float _timeApproaching;
    float _approxApproachDuration;
    float _recoverCount;
    /// <summary>
    /// Seconds to wait for OnAttackSweetSpot before UpdateSlam calls it itself.
    /// </summary>
    private const float SlamTimeOut = 0.80227f;
    float _slamTimeOut;
    /// <summary>
    /// Parallel to _slamableObjects, marking which entries have already been hit in this slam.
    /// </summary>
    bool[] _alreadySlammed;

    bool _isYeti;

    eSlamState _state;
    public eSlamState State
    {
        get {
            return _state;
        }
        set {
            // Compared with the old value before the assignment, so leaving Approach restores the
            // normal run animation.
            if (_state == eSlamState.Approach)
            {
                _actorController.RunOverride = false;
                _actorController.RunAnimValue = 1;
            }

            _state = value;

            switch (_state)
            {
                case eSlamState.Orientate:
                    break;
                case eSlamState.Approach:
                    // The approach time limit counts from this entry.
                    _timeApproaching = 0;
                    _actorController.RunOverride = true;
                    _actorController.RunAnimValue = 0.1f;
                    break;
                case eSlamState.Slam:
                    _slamTimeOut = 0;
                    _attackState = eSlamAttackState.WaitForCallback;
                    _brain.StandStill();
                    // _attackSpeed is 1 unless OnKnockbackRecover raised it; UpdateSlam sets the
                    // animator back to 1 once the hit lands.
                    _animator.speed = _attackSpeed;
                    SoundEffectManager.Instance.PlaySlamStart(_slamPos, _stats, _brain.DistanceToPlayer);
                    _animator.Play(AnimatorCritterStateIds.ToAttack);
                    _slamCounter = 0;
                    break;
                case eSlamState.Recover:
                    _recoverCount = 0;
                    break;
            }
        }
    }

    public BSSlamAttack(Brain brain, AITracker tracker, bool isYeti)
    {
        _brain = brain;
        _tracker = tracker;
        _actorController = _brain.ActorController;
        _animator = brain.Animator;
        _particleEffectManager = _brain.ParticleEffectManager;
        _stats = (CritterStats)brain.Stats;
        _gameObject = brain.gameObject;
        _characterController = _brain.CharacterController;
        // Time limit for Approach: with a Speed of 2.5 the critter approaches for at most 2
        // seconds. A Speed of zero gives positive infinity, which leaves only the distance
        // trigger.
        _approxApproachDuration = 5 / _actorController.Speed;
        _settings = _brain.gameObject.GetComponent<SlamSettings>();
        _isYeti = isYeti;
    }

    public string IdForCompare { get { return Id; } }


    public void Update()
    {
        switch (State)
        {
            case eSlamState.Orientate:
                UpdateOrientate();
                break;
            case eSlamState.Approach:
                UpdateApproach();
                break;
            case eSlamState.Slam:
                UpdateSlam();
                break;
            case eSlamState.Recover:
                UpdateRecover();
                break;
        }
    }

    private void UpdateSlam()
    {
        if (_gameObject == null)
        {
            return;
        }

        //Just interrupt
        if (!_brain.Sight.CanSee)
        {
            if (_state != eSlamState.Recover)
            {
                _recoverCount = 0;
                _animator.SetBool(AnimatorParamIds.AttackReleaseId, true);
                _state = eSlamState.Recover;
            }
            return;
        }

        if (_attackState == eSlamAttackState.WaitForCallback)
        {
            // The check comes before the increment, so the fallback fires on the first frame after
            // more than SlamTimeOut seconds have built up.
            if (_slamTimeOut > SlamTimeOut)
            {
                OnAttackSweetSpot();
            }

            _slamTimeOut += Time.deltaTime;
        }
        else if (_attackState == eSlamAttackState.CallbackOccurred)
        {
            _animator.speed = 1;
            SoundEffectManager.Instance.PlaySpecialAttack(_slamPos, _stats, _brain.DistanceToPlayer); 
            _slamPos = _gameObject.transform.position + _gameObject.transform.forward * SlamPositionOffset;

            if (U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, _slamPos) <= _settings.ShakeDistance)
            {
                MainScript.Main.CameraController.IsoCamera.Shake(MainScript.Main.ScreenShakeSettings.SlamIntensity, MainScript.Main.ScreenShakeSettings.SlamDuration);
                MainScript.Main.Controller.Vibrate(0.5f, 3.75f, 185, 150);
            }

            MainScript.Main.ParticleEffectManager.Play(_settings.IceSlam ? eParticleEffect.IceSlam : eParticleEffect.DustSlam, _slamPos, false);

            _attackState = eSlamAttackState.PerformSlam;

            // The gather radius is SlamRadius widened by 8 units per second of SlamTime, e.g. 3 +
            // 8 * 0.5 = 7. The list is built once but hits are tested against SlamRadius for the
            // whole window, so objects that move inside it later can still be hit.
            Collider[] colliders = Physics.OverlapSphere(_slamPos, _settings.SlamRadius + 8 * _settings.SlamTime, MainScript.Main.SlamMask);
            for (int i = 0; i < colliders.Length; i++)
            {
                bool isChild = false;
                if (colliders[i].transform.parent && colliders[i].transform.parent.gameObject)
                {
                    isChild = colliders[i].transform.parent.gameObject == _gameObject;
                }

                if (!isChild)
                {
                    bool isYeti = false;

                    if (colliders[i].transform.parent != null)
                    {
                        CritterStats stats = colliders[i].transform.parent.gameObject.GetComponent<CritterStats>();

                        if (stats != null)
                        {
                            isYeti = stats.CritterType == eCritterType.Caveman;
                        }
                    }

                    // Objects under a Caveman-type critter are left out; a collider without
                    // HitMeta still adds a null entry, which PerformSlamOnObjects skips.
                    HitMeta meta = colliders[i].gameObject.GetComponent<HitMeta>();
                    if (!isYeti)
                    {
                        _slamableObjects.Add(meta);
                    }
                }
            }

            _alreadySlammed = new bool [_slamableObjects.Count];
            for (int i = 0; i < _alreadySlammed.Length; i++)
            {
                _alreadySlammed[i] = false;
            }

            PerformSlamOnObjects ();
        }
        else if (_attackState == eSlamAttackState.PerformSlam)
        {
            _slamCounter += Time.deltaTime;

            // After SlamTime the phase moves to Recover directly, skipping the setter, but one
            // last hit pass still runs below in this frame.
            if (_slamCounter >= _settings.SlamTime)
            {
                _slamCounter = 0;
              
                _animator.SetBool(AnimatorParamIds.AttackReleaseId, true);
                _state = eSlamState.Recover;
            }

            PerformSlamOnObjects ();
        }
    }

    private void PerformSlamOnObjects()
    {
        for (int i = 0; i < _slamableObjects.Count; i++)
        {
            // Entries already hit in this slam are passed over, as are null entries, including
            // destroyed objects under Unity's null comparison.
            if (_alreadySlammed[i] || _slamableObjects[i] == null)
            {
                continue;
            }

            float slamRadius = _settings.SlamRadius;
            
            // Distance is full 3D; e.g. an object 2.5 units out horizontally and 1.5 units up is
            // about 2.92 away, inside a SlamRadius of 3 and within the 2-unit height limit.
            float dist = (_slamableObjects[i].transform.position - _slamPos).magnitude;
            var heightDiff = Mathf.Abs( _slamableObjects[i].transform.position.y - _slamPos.y);
            // Hits need to be within SlamRadius and, while the height check flag is on, less than
            // 2 units apart in height.
            if (dist < slamRadius && (!MainScript.Main.FlagDoHeightSlamCheck || heightDiff < 2f))
            {
                PerformSlamOnObject(_slamableObjects[i]);
                _alreadySlammed[i] = true;
            }
        }
    }

    private void PerformSlamOnObject(HitMeta meta)
    {
        // The hit direction runs from the critter's position to the target, not from the slam
        // point.
        Vector3 diff = meta.gameObject.transform.position - _gameObject.transform.position;
        diff.Normalize();

        // An object that cannot be hit right now gets no damage, but the caller still marks it as
        // slammed.
        if (meta.CanBeHit)
        {
            meta.OnHit(diff, meta.gameObject.transform.position, _stats.AttackDamage, _gameObject, eHitType.Default);
        }
    }

    private void UpdateApproach()
    {
        _timeApproaching += Time.deltaTime;

        //Just interrupt
        if (!_brain.Sight.CanSee)
        {
            _tracker.Status = eActorStatus.Cooloff;
            return;
        }

        _actorController.Destination = _brain.Sight.LastSeenLocation;
        bool doShortDistCheck = _actorController.RemainingDistance < _settings.AutomaticSlamTriggerDistance;
        if (doShortDistCheck || _timeApproaching > _approxApproachDuration)
        {
            State = eSlamState.Slam;
        }
    }

    private void UpdateRecover()
    {
        _recoverCount += Time.deltaTime;

        // Mathf.Min caps the elapsed time at SlamFadeTime, so the alpha stops changing once the
        // fade time has passed.
        _settings.SlamAlpha(U.LerpF(Mathf.Min(_settings.SlamFadeTime, _recoverCount), 0, _settings.SlamFadeTime, 1f, 0f));

        // Recover ends by setting the tracker to Cooloff; the phase stays Recover until the state
        // is left.
        if (_recoverCount >= _settings.RecoverTime)
        {
            _recoverCount = 0;
            _tracker.Status = eActorStatus.Cooloff;
        }
    }

    private void UpdateOrientate()
    {
        _timeCount += Time.deltaTime;
        Vector3 diff = _brain.Sight.LastSeenLocation - _gameObject.transform.position;
        diff.y = 0;
        diff.Normalize();
        _gameObject.transform.rotation = Quaternion.Slerp(_gameObject.transform.rotation, Quaternion.LookRotation(diff), _stats.RotationSpeed * Time.deltaTime);

        if (_timeCount >= _settings.OrientateTime || Vector3.Angle(diff, _gameObject.transform.forward) < 0.1f)
        {
            State = eSlamState.Approach;
        }
    }

    public void OnEnter(object data = null)
    {
        _wasSteeringEnabled = _brain.ActorController.SteeringEnabled;
        _brain.ActorController.SteeringEnabled = false;
        _tracker.Status = eActorStatus.Special;
        State = eSlamState.Orientate;
        _animator.SetBool(AnimatorParamIds.AttackReleaseId, false);
    }

    internal void OnKnockbackRecover()
    {
        _attackSpeed = _settings.CounterAttackSpeed;
        // Jumps straight into Slam from whatever phase OnEnter set, with the animator running at
        // CounterAttackSpeed until the hit lands.
        State = eSlamState.Slam;
    }

    public void OnExit()
    {
        _brain.ActorController.SteeringEnabled = _wasSteeringEnabled;
        _slamableObjects.Clear();
        _settings.SlamOff();
        _animator.SetBool(AnimatorParamIds.AttackReleaseId, true);
        _animator.SetBool(AnimatorParamIds.AttackId, false);
        _actorController.RunOverride = false;
        _actorController.RunAnimValue = 1;
        
        _animator.speed = 1;
        _attackSpeed = 1;
        _recoverCount = 0;
    }

    public void OnTop()
    {

    }

    public string DebugInfo
    {
        get { return Id; }
    }

    public float SlamPositionOffset
    {
        // Places the slam centre SlamRadius plus SlamPositionOffset ahead, e.g. 3 + 1 = 4 units,
        // so the near edge of the hit circle sits 1 unit in front of the critter.
        get { return _settings.SlamRadius + _settings.SlamPositionOffset; }
    }

    internal void OnAttackSweetSpot()
    {
        _attackState = eSlamAttackState.CallbackOccurred;
        _slamPos = _gameObject.transform.position + _gameObject.transform.forward * SlamPositionOffset;
        _settings.SlamOn(_slamPos);

        // The debug sphere lasts SlamTime + RecoverTime, covering both the hit window and
        // recovery.
        if (_brain.DebugViz == eDebugViz.Slam)
        {
            U.DropDebugSphere(_gameObject.transform.position + _gameObject.transform.forward * SlamPositionOffset, _settings.SlamRadius, _settings.SlamTime + _settings.RecoverTime, false);
        }
    }
}
