/*
 * Gathers three gameplay pieces. StatsParent is the shared stat block for an actor: health and
 * stamina setters clamp their values and push them to attached UI, MaxHealth adds player buffs or
 * a crew trait bonus, and XP is capped and saved. Init must run before members that read _brain.
 * FootstepSettings counts down between alternating left and right step sounds at a rate set by the
 * move state. Slash sweeps a blade across an arc along a 0 to 1 tween. Each frame it moves the
 * effect and tests targets' hit spheres against the swept part of the arc, then destroys anything
 * killed once the sweep ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class SaveDataStatsParent
{
    public int XP;
    public int TabletAmount;
}

public abstract class StatsParent : MonoBehaviour
{
    public abstract eActorFlag ActorFlag { get; }

    [Range(1, 100)]
    public int MaxStamina = 5;
    public int MaxHealthBase = 10;
    public int AttackDamageVariance;
    protected eActorFlag _actorType = eActorFlag.Crew;
    public float CollisionRadius = 0.4f;
    public float ToughnessOnePointRegenSecs = 2.0f;
    public float AttackRange = 3.0f;
    public float AttackCoolOff = 0.25f;
    public int AttackDamage = 1;
    public float RotationSpeed = 5;
    public int XP = 1;
    [Range(0.1f, 50.0f)]
    public float MaxSpeed = 10.0f;
    [Range(0.1f, 50.0f)]
    public float DefaultSpeed = 10f;
    [Range(0.1f, 50.0f)]
    public float MaxFollowSpeed = 10f;
    public bool StandStillToAttack;
    public bool UseToughness;
    public float TimeInAcid { get; set; }
    public float DistanceToPlayer { get; set; }
    public bool CollisionRadiusActive { get; set; }
    public float ToughnessRegen { get; set; }
    public int Toughness { get; set; }
    public int MaxToughess;
    /// <summary>
    /// Recomputed on every read, so buff or trait changes take effect at the next Health assignment
    /// or Refresh.
    /// </summary>
    public int MaxHealth { get {
            int bonus = 0;
            if ( ActorFlag == eActorFlag.Player )
            {
                var player = MainScript.Main.PlayerScript;
                bonus = player.BuffController.MaxHealthModifier();
            }
            else
            {
                var stats = this as CrewStats;
                // For non-crew actors the cast yields null, which Unity's object-to-bool
                // conversion treats as false.
                if( stats && stats.HasTrait( eCrewTrait.Buff_Invunerable ))
                {
                    bonus += MainScript.Main.CrewTraitSettings.InvunerableHPBuff;
                }
            }
            return MaxHealthBase + bonus;
    } }
    public Vector3 BodyCenterOffset = new Vector3(0f, 1f, 0f);
    public float AttackAnimSpeedOverride = 1f;

    public Color FlashColor = Color.white;

    public float InvincibleTime = 0.9f;
    /// <summary>
    /// With _activeHealth 3 and MaxHealth 10 this gives 0.3; the float casts avoid integer
    /// division.
    /// </summary>
    public float Health01 { get { return (float)_activeHealth / (float)MaxHealth; } }
    public float Stamina01 { get { return _activeStamina / MaxStamina; } }
    public Knockback Knockback;
    public FootstepSettings Footsteps;
    public eHitType BasicHitType;

    /// <summary>
    /// The store cap comes from the player's upgrade data even when called on another actor.
    /// </summary>
    public void AddXP(long amount)
    {
        var curXP = this.XP;
        // Caps the new total at XPStoreBase: XP 90, cap 100, amount 25 gives XP 100.
        XP = Mathf.Min(XP + (int)amount, MainScript.Main.PlayerScript.UpgradeData.XPStoreBase);
        // Effects run only when XP actually rose; the trophy counter and stat tracking then
        // receive the full amount, 25 in the example, not the capped gain of 10.
        if( curXP < XP)
        {
            MainScript.Main.Menus.HUD.PlayResourceScreenEffect(eResource.XP);
            MainScript.TrophyManager.IncrementCounter(eTrophyCount.XPAmount, (int)amount);
            MainScript.Main.StatTracking.TrackXP(amount);
        }
    }

    public float GetMaxSpeed()
    {
        // Crew currently in the AI state "follow" use the follow speed cap instead of MaxSpeed.
        if (this._brain.IsCrew && _brain.Tracker.AIStates.Current.IdForCompare == "follow" )
        {
            return MaxFollowSpeed;
        }
        return MaxSpeed;
    }

    public Vector3 CollisionPosition
    {
        get
        {
            // Subtracts the CharacterController's x/z centre offset from the transform position
            // while keeping y; OnDrawGizmos draws its circle at the same point.
            return new Vector3(this.gameObject.transform.position.x - _brain.CharacterController.center.x,
                        this.gameObject.transform.position.y,
                        this.gameObject.transform.position.z - _brain.CharacterController.center.z);
        }
    }

    public dfRichTextLabel StaminaUI;
    public CrewStatusUI HealthUI;

    internal float _activeStamina;
    internal int _activeHealth;
    internal Vector3 _resourceTargetOffset;

    public int AttackDamageGetter
    {
        get
        {
            int damage = AttackDamage;
            // Adds a random offset scaled by AttackDamageVariance and floored, so a variance of 0
            // always returns AttackDamage unchanged.
            damage += Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * AttackDamageVariance);
            return damage;
        }
    }

    public int Stamina
    {
        get
        {
            // Rounds fractional stamina up, so 0.2 still reads as 1.
            return Mathf.CeilToInt(_activeStamina);
        }
        set
        {
            // Clamped to 0..MaxStamina; the label shows the ceiling as two digits, e.g. 7 as "07",
            // and is written only when the value differs from the last one written.
            _activeStamina = Mathf.Clamp(value, 0, MaxStamina);
            if (StaminaUI != null && _activeStamina != _lastStaminaWrittenToUI)
            {
                StaminaUI.Text = string.Format("{0:00}", Mathf.CeilToInt(_activeStamina));
                _lastStaminaWrittenToUI = Mathf.CeilToInt(_activeStamina);
            }
        }
    }
    int _lastHealthWrittenToUI = 0;
    int _lastStaminaWrittenToUI = 0;
    int _armour = 0;
    /// <summary>
    /// Stored armour is clamped to 0..99.
    /// </summary>
    public int Armor { get { return _armour; } set { _armour = Mathf.Clamp(value, 0, 99); } }
    public int Health
    {
        get
        {
            return _activeHealth;
        }
        set
        {
            // Clamped against the current MaxHealth, so a lowered MaxHealth pulls health down on
            // the next assignment; the fill bar updates only when the value changes.
            _activeHealth = Mathf.Clamp(value, 0, MaxHealth);
            if (HealthUI != null && _lastHealthWrittenToUI != _activeHealth)
            {
                HealthUI.HealthForeground.FillAmount = Health01;
                _lastHealthWrittenToUI = _activeHealth;
            }
        }
    }

    /// <summary>
    /// Self-assignment runs both setters again, re-clamping against current maxima and pushing
    /// changes to the UI.
    /// </summary>
    public void Refresh()
    {
        Health = Health;
        Stamina = Stamina;
        RefreshLabels();
    }

    public void RefreshLabels()
    {
        Health = _activeHealth;
        Stamina = Mathf.CeilToInt(_activeStamina);
    }

    public bool IsDead()
    {
        return _activeHealth <= 0;
    }

    public Brain Brain { get { return _brain; } }

    protected Brain _brain;
    /// <summary>
    /// Stores the brain that GetMaxSpeed, CollisionPosition and IsHired read, then fills stamina,
    /// health and toughness to their maxima; MaxHealth here already includes any buff.
    /// </summary>
    public virtual void Init(Brain brain)
    {
        _brain = brain;        
        CollisionRadiusActive = true;
        Stamina = MaxStamina;
        Health = MaxHealth;
        _resourceTargetOffset = new Vector3(0f, 1f, 0f);
        Toughness = MaxToughess;
        ToughnessRegen = 0f;
    }

    public static StatsParent GetStats(GameObject go)
    {
        // Looks for CrewStats first and returns whatever the CritterStats lookup gives when none
        // is found.
        StatsParent stats = U.GetComponentFromParent<CrewStats>(go);
        if (stats == null)
        {
            stats = U.GetComponentFromParent<CritterStats>(go);
        }
        return stats;
    }

    public Vector3 ResourceTarget
    {
        get
        {
            return gameObject.transform.position + _resourceTargetOffset;
        }
    }

    public bool IsHired
    {
        get
        {
            return this._brain.Tracker.Hired;
        }
    }

    float _staminaRegenCount = 0f;
    /// <summary>
    /// regenPerSec acts as seconds per point: time accumulates while below max, and at 2.0 one
    /// stamina point is added every 2 s.
    /// </summary>
    public void UpdateStaminaRegen(float regenPerSec)
    {
        if (Stamina < MaxStamina && regenPerSec > 0f)
        {
            _staminaRegenCount += Time.deltaTime;
            if (_staminaRegenCount >= regenPerSec)
            {
                _staminaRegenCount = 0.0f;
                Stamina++;
            }
        }
        else
        {
            // Resets the accumulator when stamina is full or the rate is not positive, so regen
            // restarts from zero afterwards.
            _staminaRegenCount = 0f;
        }
    }

    /// <summary>
    /// Only XP goes through this save and load pair.
    /// </summary>
    public void Save(SaveDataStatsParent data)
    {
        data.XP = XP;
    }

    public void Load(SaveDataStatsParent data)
    {
        XP = data.XP;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        if (!CollisionRadiusActive)
        {
            Gizmos.color = U.Darken(Color.blue, 0.5f);
        }
        var cc = this.GetComponent<CharacterController>();
        var pos = new Vector3(this.gameObject.transform.position.x - cc.center.x,
            this.gameObject.transform.position.y,
            this.gameObject.transform.position.z - cc.center.z);
        U.DrawCircleXZ(pos, CollisionRadius, 24);
    }
}

[Serializable]
public class FootstepSettings
{
    /// <summary>
    /// Picks the step interval in Update; Stand silences footsteps.
    /// </summary>
    public enum eMoveState
    {
        Stand,
        Walk,
        Run,
        Sprint,
    }

    public bool On = true;

    public eMoveState MoveState
    {
        get;
        set;
    }
    public FootstepSettings()
    {
        this.MoveState = eMoveState.Stand;
    }

    public bool PlayDuringAttack;

    /// <summary>
    /// The copy starts at Stand through the constructor and with LeftRight 0, so it plays a right
    /// step first.
    /// </summary>
    public FootstepSettings CreateCopy()
    {
        var copy = new FootstepSettings();
        copy.Counter = Counter;
        copy.On = On;
        copy.SprintFrequency = SprintFrequency;
        copy.RunFrequency = RunFrequency;
        copy.WalkFrequency = WalkFrequency;
        copy.LeftRight = 0;
        return copy;
    }

    public float Counter
    {
        get;
        set;
    }
    public int LeftRight;

    public float SprintFrequency = 0.3f;
    public float RunFrequency = 0.25f;
    public float WalkFrequency = 0.5f;

    /// <summary>
    /// The multiplier divides the interval: Run at 0.25 with multiplier 2 plays a step every 0.125
    /// s.
    /// </summary>
    public void Update(float mutliplier)
    {
        if (this.MoveState == eMoveState.Stand || On == false)
        {
            // Standing or switched off resets the counter, so the next step plays on the first
            // moving frame.
            Counter = 0f;
            return;
        }
        Counter -= Time.deltaTime;
        if (Counter <= 0f)
        {
            // Alternates sides, starting with the right step.
            if (LeftRight == 0)
            {
                SoundEffectManager.Instance.OnPlayerRightStep();
                LeftRight = 1;
            }
            else
            {
                SoundEffectManager.Instance.OnPlayerLeftStep();
                LeftRight = 0;
            }

            switch (this.MoveState)
            {
                case eMoveState.Run:
                    Counter = RunFrequency * ( 1f/mutliplier );
                    break;

                case eMoveState.Sprint:
                    Counter = SprintFrequency * (1f / mutliplier);
                    break;

                // Walk, and any state other than Run or Sprint, uses WalkFrequency.
                default:
                    Counter = WalkFrequency * (1f / mutliplier);
                    break;
            }
        }
    }
}

/// <summary>
/// One swipe's sweep. DoSlash or DoSpinSlash arms it, Update advances it per frame, and it shuts
/// down one frame after the tween finishes.
/// </summary>
public class Slash
{
    /// <summary>
    /// Size of the reusable hit-zone buffer; hit zones on a collider past this count are never
    /// tested.
    /// </summary>
    const int MaxHitSphere = 6;

    bool _alive;
    float _halfAngle;
    float _swipeAngle;
    float _swipeRadius;

    Vector3 _forward;
    Vector3 _blade;
    Vector3 _startSlashPos;

    Tween _slashTween = new Tween(0f, 0f, 0f);
    Swipe _swipe;
    GameObject _fx;

    /// <summary>
    /// Objects killed during this sweep, destroyed together in OnDie.
    /// </summary>
    List<GameObject> _destroyOnDie = new List<GameObject>();

    int _damage;

    bool _pause;
    bool _nextFrameDie;

    HitMeta[] _colliders;
    bool _hitCrew = true;
    bool _isSpinSlash;

    /// <summary>
    /// Reused every collision check to avoid allocating a sort buffer per collider.
    /// </summary>
    HitSphere[] _cloneHitSpheres = new HitSphere[MaxHitSphere];

    public Slash(GameObject fx)
    {
        _fx = fx;
        // The effect object is parked at the reset position whenever the slash is not in use.
        _fx.transform.position = ActorController.ResetPosition;
    }

    public bool Alive
    {
        get
        {
            return _alive;
        }
        set
        {
            _alive = value;
        }
    }

    public void DoSlash(Swipe swipe, HitMeta[] colliders, int damage)
    {
        _isSpinSlash = false;
        _colliders = colliders;
        _swipe = swipe;
        _alive = true;
        _damage = damage;
        _fx.SetActive(true);
        _slashTween = new Tween(0f, 1f, swipe.SlashTimeInSecs);
        _hitCrew = true;

        _swipeAngle = swipe.SwipeAngle;
        // Half the arc; the sweep runs from -half to +half around forward.
        _halfAngle = _swipeAngle * 0.5f;
        _swipeRadius = _swipe.SwipeRadius;
        _forward = swipe.gameObject.transform.forward;

        // The blade starts half the arc to one side of forward: a 90° swipe starts at -45°. This
        // start vector is the reference InSlashZone measures angles from.
        Quaternion slashStart = Quaternion.AngleAxis(-_halfAngle, swipe.gameObject.transform.up);
        _blade = slashStart * _forward;
        _startSlashPos = _blade;
    }
    internal void DoSpinSlash( Swipe swipe, HitMeta[] colliders, float areaMultplier, float timeMultiplier, bool hitCrew, int damage )
    {
        _damage = damage;
        _isSpinSlash = true;
        _colliders = colliders;
        _swipe = swipe;
        _alive = true;
        _hitCrew = hitCrew;
        _fx.SetActive(true);
        _slashTween = new Tween(0f, 1f, swipe.SlashTimeInSecs * timeMultiplier );

        // A spin covers the full circle starting directly behind the swiper, with radius and
        // duration scaled by the multipliers.
        _swipeAngle = 360f;
        _halfAngle = _swipeAngle * 0.5f;
        _swipeRadius = _swipe.SwipeRadius * areaMultplier;
        _forward = swipe.gameObject.transform.forward;

        Quaternion slashStart = Quaternion.AngleAxis(-_halfAngle, swipe.gameObject.transform.up);
        _blade = slashStart * _forward;
        _startSlashPos = _blade;
    }

    public void Update()
    {
        if (_pause)
        {
            return;
        }
        // Death is deferred one call after the tween finishes, so the final position is shown for
        // a frame before OnDie runs.
        if (_nextFrameDie)
        {
            _alive = false;
            OnDie();
            _nextFrameDie = false;
            return;
        }

        _slashTween.Update(Time.deltaTime);

        // The angle runs from -half to +half as the tween goes 0 to 1: for 90°, a tween value of
        // 0.5 gives 0°, straight ahead.
        Quaternion slashMoved = Quaternion.AngleAxis(-_halfAngle + (_swipeAngle * _slashTween.Value), _swipe.gameObject.transform.up);
        _blade = slashMoved * _forward;
        _blade.Normalize();
        var fxForward = Vector3.Cross(_blade, Vector3.up);
        
        _fx.transform.position = this.FXPoint;
        // The effect faces across the blade, flipped and tipped -90° about x to line up with it.
        _fx.transform.forward = fxForward * -1f;        
        _fx.transform.Rotate( new Vector3(-90f, 0f, 0f) );

        DoCollisionChecks(fxForward, _damage);

        if (_slashTween.IsFinished())
        {
            _nextFrameDie = true;
        }
    }

    /// <summary>
    /// Ascending order sorter for hitmetas
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    static int HitMetaSorterComparison( HitSphere a, HitSphere b )
    {        
        float subjectDistA = float.MaxValue;
        float subjectDistB = float.MaxValue;
        if (a != null)
        {
            subjectDistA = (a.transform.position - MainScript.Main.PlayerObject.transform.position).sqrMagnitude;
        }
        if (b != null)
        {
           subjectDistB = (b.transform.position - MainScript.Main.PlayerObject.transform.position).sqrMagnitude;
        }

        return subjectDistA.CompareTo(subjectDistB);
    }

    void DoCollisionChecks(Vector3 bladeNormal, int dmg)
    {
        // Null colliders and ones that cannot be hit are skipped, as are crew when _hitCrew is
        // off; crew is detected by the parent's layer.
        for (int i = 0; i < _colliders.Length; ++i)
        {
            if (_colliders[i] == null)
            {
                continue;
            }
            // if we have been told to ignore crew and collider is a crew, ignore it fully
            if (_colliders[i].CanBeHit == false || 
                (_hitCrew == false && _colliders[i].transform.parent != null 
                    && _colliders[i].transform.parent.gameObject.layer == Layer.Crew))
            {
                continue;
            }
            // do hit zones
            int count = _colliders[i].HitZones.Length;

            // Copies up to MaxHitSphere zones and pads the rest with null so nothing left over
            // from the previous collider is sorted.
            for( int j = 0; j < MaxHitSphere; ++j)
            {
                if( j < count )
                {
                    _cloneHitSpheres[j] = _colliders[i].HitZones[j];
                }
                else
                {
                    _cloneHitSpheres[j] = null;
                }
            }
            // Sorts by squared distance to the player, nearest first; nulls count as
            // float.MaxValue and sink to the end, so the first count entries are the real zones.
            Array.Sort(_cloneHitSpheres, HitMetaSorterComparison);

            Vector3 hitOutVector = new Vector3();
            for (int j = 0; j < count && j < MaxHitSphere; ++j)
            {
                // Hit zones beyond MaxHitSphere on a collider are not checked.
                bool b = this.InSlashZone(_cloneHitSpheres[j].Position, _cloneHitSpheres[j].Radius, out hitOutVector);
                if (b)
                {
                    // The hit point is flattened to the swiper's height.
                    Vector3 hitPoint = _swipe.gameObject.transform.position + hitOutVector;
                    hitPoint.y = _swipe.gameObject.transform.position.y;

                    // subtract collider transform as collider is kept inside swipe actor
                    Vector3 slashNormal = (_swipe.gameObject.transform.position - _colliders[i].transform.position);
                    slashNormal.Normalize();

                    // rockskin does deflect
                    if (_cloneHitSpheres[j].RockSkin)
                    {
                        _swipe.CancelAllSlashes();
                        SoundEffectManager.Instance.OnSwipeDeflect();
                        MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.FlinchId);
                        StateWaitForAnim.WaitAndChange(MainScript.Main.PlayState.PlayerAction, AnimatorStateIds.FlinchId, "control", 1f, true);                        
                        dmg = 0;
                        return;
                    }

                    bool died = false;
                    if (_colliders[i].CanBeHit)
                    {
                        if( _isSpinSlash)
                        {
                            died = _colliders[i].OnHit(slashNormal, hitPoint, dmg, _swipe.transform.parent.gameObject, eHitType.Spin);
                        }
                        else
                        {
                            died = _colliders[i].OnHit(slashNormal, hitPoint, dmg, _swipe.transform.parent.gameObject, eHitType.Default);
                        }                        
                    }
                    // Each killed object is recorded once, so OnDie destroys it only once.
                    if (died && !_destroyOnDie.Contains(_colliders[i].gameObject))
                    {
                        _destroyOnDie.Add(_colliders[i].gameObject);
                    }
                    // Only the first overlapping zone in sorted order is hit, so a collider takes
                    // at most one hit per call.
                    break;
                }
            }
        }
    }

    public bool InSlashZone(Vector3 position, float radius, out Vector3 distanceOut)
    {
        // Rejects anything farther than the swipe radius plus the sphere radius.
        float radiiDist = radius + _swipeRadius;
        Vector3 differential = position - _swipe.gameObject.transform.position;

        float mag = differential.magnitude;
        distanceOut = differential;
        if (mag > radiiDist)
        {
            return false;
        }

        Vector3 diffNorm = differential;
        diffNorm.Normalize();

        // True when the target is behind the swiper.
        bool behindMe = Vector3.Dot(diffNorm, _swipe.gameObject.transform.forward) < 0f;

        // Vector3.Angle gives 0..180; for targets behind the swiper it is mapped to 360 minus the
        // angle, so a spin can reach the far side.
        float fromStart = Vector3.Angle(differential, _startSlashPos);
        if (behindMe)
        {
            fromStart = 180f + ((180f - fromStart));
        }
        // The zone grows with the sweep: for a 90° swipe, a target 30° from the start is hit once
        // the tween value passes 1/3.
        float slashRadius = _swipeAngle * _slashTween.Value;
        return fromStart < slashRadius;
    }

    /// <summary>
    /// Parks the effect rather than deactivating it, drops the collider list, and destroys every
    /// object killed during the sweep.
    /// </summary>
    public void OnDie()
    {
        if (_fx != null)
        {
            _fx.transform.position = ActorController.ResetPosition;
        }
        _colliders = null;
        foreach (var item in _destroyOnDie)
        {
            if (item != null)
            {
                GameObject.Destroy(item);
            }
        }
        _destroyOnDie.Clear();
    }

    public Vector3 FXPoint
    {
        get
        {
            // Placed along the blade at FXPosition times the swipe reach plus body radius.
            return _swipe.gameObject.transform.position + _blade * (_swipeRadius + _swipe.BodyRadius) * _swipe.FXPosition;
        }
    }

    public void DebugDraw()
    {
        if (Alive == false)
        {
            return;
        }
        var pos = _swipe.gameObject.transform.position;

        var forward = Vector3.Cross(_blade, Vector3.up);

        // Draws the blade from the body edge out to the swipe radius, then the effect's facing in
        // yellow.
        Gizmos.DrawLine(pos + (_blade * _swipe.BodyRadius), pos + (_blade * _swipeRadius));
        Gizmos.color = Color.yellow;
        var fxPos = this.FXPoint;
        Gizmos.DrawLine(fxPos, fxPos + (forward * _swipe.FXPosition));
    }

};
