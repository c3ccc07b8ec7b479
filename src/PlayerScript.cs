/*
 * Runs the player character and the crew party that follows it. Awake caches sibling components
 * and resets the upgrade flags, and Start, which runs after every Awake, wires in MainScript and
 * the HUD. Each frame, Update drives the d-pad fade, the HP and stamina bars, stamina and dock
 * regeneration, the buff particles and the switch between line and huddle formations. Damage
 * enters through OnHit or OnTouchedCritter, passes TakeDamage's filters, then pushes a damage
 * state. The Upgrades flags, indexed by eUpgrade, gate item pockets, bar pips, party size, coin
 * storage and the bonuses given when stowed crew are restored on a new island.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Acts as a hit listener, so HitMeta routes hits into OnHit. As a line member it reports no leader
/// and ignores attempts to set one, which makes the player the head of its own Line.
/// </summary>
public class PlayerScript : MonoBehaviour, IHitListener, ILineMember, IInvListener
{
    /// <summary>
    /// RefreshAvatar indexes this by (int)AvatarToDisplay to pick the HUD avatar sprite, so its
    /// order must match the eAvatar values and the Avatars array.
    /// </summary>
    public readonly string[] AvatarSpriteIds = new string[] { "00_bruce", "01_castaway", "02_skipper", "03_rake", "04_goon", "05_explorer", "06_pilot", "07_detective" };

    /// <summary>
    /// PartyCapacity returns this at Leadership III, and PartyTrophyCheck compares the follower
    /// count and the revive count against it.
    /// </summary>
    public const int MaxPartySize = 4;

    /// <summary>
    /// Picks which test TriggerHuddleEvent runs. HuddleTriggerRadius is the monster distance,
    /// inclusive, used by the EnemyNearCrew and EnemyNearPlayer tests.
    /// </summary>
    public eHuddleTriggerEvent HuddleWhen;
    public float HuddleTriggerRadius = 8.0f;

    public ExtraLifeSystem ExtraLife = new ExtraLifeSystem();
    public MoveData Movement = new MoveData();

    #region World Params

    /// <summary>
    /// Read by CanPlayerBeAttacked. When false, every attacker gets through, even while the player
    /// is slashing.
    /// </summary>
    public bool IgnoreHeadOnMeleeWhenSlashing = true;
    public float CrewStaminaDrainRatePerSec = 0.1f;
    /// <summary>
    /// Bounds for the random delay returned by GenIdleTriggertime before the next idle animation.
    /// </summary>
    public float IdleTriggerMin = 5.0f;
    public float IdleTriggerMax = 10.0f;
    public float LowHealthAmount = 2.0f;
    public Color LowHealthColor = Color.red;

    public bool LowHealthFlash = true;

    public float LowHealthFlashRate = 8.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public bool HasKey = false;

    /// <summary>
    /// One flag per eUpgrade value, indexed by the enum's integer. Awake allocates 43 entries, the
    /// same bound HasAllUpgrades loops over. Load copies a saved array into it, so a saved array
    /// longer than 43 would overrun it.
    /// </summary>
    public bool[] Upgrades;

    #endregion World Params

    #region Item Params

    public MacheteStats MacheteStats = new MacheteStats();

    [ShowForAttribute("USER-PROGRAMMER")]
    public float DeathHoldCamTime = 1.5f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float DeathFadeTime = 2.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int TabletAmount = 0;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int BonusTabletAmount = 0;

    [ShowForAttribute("USER-PROGRAMMER")]
    public int AbsoluteTabletAmount = 0;

    [ShowForAttribute("USER-PROGRAMMER")]
    public SecondaryItem DisplayItem;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject Headbone;

    [ShowForAttribute("USER-PROGRAMMER")]
    public List<GameObject> Tracking;

    #endregion Item Params

    #region Buffs

    public ParticleSystem BuffParticleSystem;

    #endregion Buffs

    #region Identity

    [ShowForAttribute("USER-PROGRAMMER")]
    public ePlayerEquipState EquipState = ePlayerEquipState.HandsFree;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject KeyObject;

    [ShowForAttribute("USER-PROGRAMMER")]
    public Animator KeyAnimator;

    [ShowForAttribute("USER-PROGRAMMER")]
    public AudioSource YawnSoundEffect;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float YawnTimeStamp = 0f;

    public JumpSettings JumpSettings;

    public ParticleSystem OnUseLockPick;

    public GameObject GunMesh;

    public GameObject BulletSpawnPoint;

    #endregion Identity

    #region Dust

    public DustStats DustStats = new DustStats();

    #endregion Dust

    #region Invincibility

    /// <summary>
    /// Awake hands it the skinned mesh, Update advances it through ManualUpdate on unpaused frames,
    /// and TakeDamage triggers it for the stats' InvincibleTime. While it reports invincible,
    /// TakeDamage and OnTouchedCritter ignore hits.
    /// </summary>
    public Invincibility _invincibility;

    #endregion Invincibility

    #region Externals

    public GameObject PlayerMesh;

    [ShowForAttribute("USER-PROGRAMMER")]
    public eRoomActivity RoomActivity;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject PickupAttachPoint;

    Animator _animator;
    float _armorCounter = 0.0f;

    #endregion Externals

    #region Lantern

    public Light LanternLight;
    public GameObject LanternHalo;

    /// <summary>turn on and off speed</summary>
    public float LanternLightSpeed = 1.0f;

    /// <summary>looks nicer when it does not max out 1.0f</summary>
    public float LanternLightIntensity = 1.0f;

    /// <summary>
    /// Starts as a finished tween at 0. TurnLanternLight replaces it with a tween that starts from
    /// the current value, so switching the lantern on or off partway through a fade carries on from
    /// the present brightness instead of jumping.
    /// </summary>
    Tween _lanternLightTween = new Tween(0f, 0f, 0f);

    #endregion Lantern

    ApproachRadius _approachRadius;
    PlayerUpgradeData _playerUpgrade;

    public float InputForce;

    Targeting _targeting;
    GameObject _compassTarget;

    public float PushForceMax = 10f;
    public float PushForceMin = 0.1f;
    public bool DebugLineSorting = true;
    public float BreadCrumbTimeOut = 0.8f;

    #region Life Cycle

    /// <summary>
    /// how far from the kraken does the player need to be before the map reveals kraken
    /// </summary>
    public float MapDiscoverRadius = 15f;

    CrewStats _stats;
    /// <summary>
    /// Crew that are deactivated for the trip between islands. GetCrewReadyToMoveIsland and
    /// AddStowedCrew fill it. RestoreFollowers reactivates each entry and then clears it.
    /// </summary>
    List<CrewStats> _stowedCrew = new List<CrewStats>();

    Line _line;
    public Line Line { get { return _line; } }

    #endregion Life Cycle

    #region Private

    public DebugDisplayMode DebugMode;

    MainScript _main;
    CharacterController _characterController;

    #endregion Private

    #region Avatar Stuff

    public AvatarData[] Avatars;
    public eAvatar AvatarToDisplay;

    public GameObject BackpackModel;

    #endregion Avatar Stuff

    #region Coin Stuff

    public GameObject EjectPoint;
    /// <summary>
    /// Replaced every unpaused Update from BuffController.GetActiveCrew. It stays null until the
    /// first Update that gets past the pause and menu checks, and TriggerHuddleEvent,
    /// FindFirstCrewTablet and ResetCrewDistances read it.
    /// </summary>
    List<CrewStats> _activeCrew;

    public SkinnedMeshRenderer SkinnedMeshRender;

    #endregion

    #region Property

    public bool Paused { get; set; }
    /// <summary>
    /// Always null for the player, since the player is not a crew member.
    /// </summary>
    public CrewStats GetCrewStats { get { return null; } }

    public int Coins = 0;

    public ePartyMode PartyMode { get; set; }

    public bool LanternGlowEnabled { get; set; } // Set by crew LanternGlow


    public Animator Animator { get { return _animator; } }

    [ShowForAttribute("USER-PROGRAMMER")]
    public float HPFlashLerpSpeed = 100f;
    /// <summary>
    /// Seconds spent in the dock since the last regen tick. UpdateHPRegen does not reset it on
    /// leaving the dock, so progress carries over to the next visit.
    /// </summary>
    float _hpRegenCounter;

    /// <summary>
    /// Health value shown by the HP bar's middle bar. Update moves it toward the real health at
    /// HPFlashLerpSpeed per second, so a hit leaves a trailing chunk that drains away.
    /// </summary>
    float _healthHPBarTracker;

    /// <summary>
    /// when did the player last go in the boat, when it reached some threshold, give player a notice
    /// </summary>
    float _backToBoatCounter;
    Spline _spline;

    /// <summary>
    /// True while the party is in huddle mode and the player is within Huddler.Radius. Update calls
    /// the enter and exit handlers only when this changes, and OnLineUp clears it.
    /// </summary>
    bool _wasInHuddleRange;


    public bool IsInvincible { get { return _invincibility.IsInvincible; } }

    internal void AddStowedCrew(CrewStats crew)
    {
        _stowedCrew.Add(crew);
    }

    public ApproachRadius Approach { get { return _approachRadius; } }

    public PlayerUpgradeData UpgradeData { get { return _playerUpgrade; } }

    public CrewStats Stats { get { return _stats; } }

    public Huddle Huddler { get; set; }


    public BuffController BuffController { get; set; }

    public Swipe Swipe { get; set; }

    public bool IsAutoTargeting { get { return _targeting.Updating; } }
    public bool IsTakingDamage { get { return MainScript.Main.States.Top is StatePlayerTakeDamage; } }
    public GameObject CompassTarget { get { return _compassTarget; } set { _compassTarget = value; } }

    #region Compass

    /// <summary>
    /// Last frame's TriggerHuddleEvent. Comparing it with the current value finds the rising edge,
    /// which calls OnHuddle, and the falling edge, which calls OnLineUp.
    /// </summary>
    bool _prevTargetedValue;
    /// <summary>
    /// Set by EndOfGameHidePlayer. Once true, Update returns at its first line; nothing in this
    /// class sets it back.
    /// </summary>
    bool _endOfGamePause;
    /// <summary>
    /// Written by UpdateDockAmbient, which Update calls before UpdateHPRegen reads this flag in the
    /// same frame.
    /// </summary>
    bool _isPlayerInDock;

    public CharacterController Controller { get { return _characterController; } }
    public HexMetadata CurrentHex = null;

    public bool InHuddle { get { return _wasInHuddleRange; } }

    #endregion Compass

    #region Damage Vars

    private HitMeta _hitMeta;

    public HitMeta HitMeta { get { return _hitMeta; } }

    #endregion

    public ItemSlot[] ItemSlotList;

    public TouchBendingPlayerListener GrassBender { get; set; }
    #region Misc Vars
    /// <summary>
    /// Counted up by other code during a frame through AngrySighting. LateUpdate turns it into
    /// EnemyLockedOnPlayer and zeroes it.
    /// </summary>
    private int _angrySighting;

    public float CoinFullMessageTime;

    public bool FirstTimeFoundItem { get; set; }

    /// <summary>
    /// These hold the result of AwardTrophy, so an award call that returns false is tried again on
    /// a later PartyTrophyCheck.
    /// </summary>
    bool _awardedTrophyFourCrew;
    bool _awardedTrophyCrewRevive;

    public int BezerkStreak = 0;
    #endregion Misc Vars

    #region ILineMember

    /// <summary>
    /// A null leader, with a setter that does nothing, keeps the player at the head of the line
    /// whatever other code assigns.
    /// </summary>
    ILineMember ILineMember.Leader { get { return null; } set { } }
    bool ILineMember.RemainInLine { get { return true; } }
    GameObject ILineMember.GameObject { get { return this.gameObject; } }

    #endregion ILineMember
    #endregion Property

    #region Life Cycle

    /// <summary>
    /// Order matters here. BuffController is fetched before its Player field is set, and Upgrades
    /// is allocated before EnableUpgrade writes into it. Upgrades is rebuilt on every Awake with
    /// only the machete enabled, so any other flags come later from Load or EnableUpgrade.
    /// </summary>
    void Awake()
    {
        FirstTimeFoundItem = true;
        YawnTimeStamp = Time.time;
        Paused = false;
        BuffController = GetComponent<BuffController>();
        GrassBender = GetComponent<TouchBendingPlayerListener>();
        PartyMode = ePartyMode.LineUp;
        _line = GetComponent<Line>();
        _line.enabled = true;

        DustStats.Init();

        BuffController.Player = this;
        BuffController.enabled = true;
        // Allocated here, before EnableUpgrade, because writing into the array before it exists
        // would throw.
        Upgrades = new bool[43];
        EnableUpgrade(eUpgrade.Player_Machete);

        Swipe = gameObject.GetComponentInChildren<Swipe>();
        _approachRadius = GetComponent<ApproachRadius>();
        _characterController = GetComponent<CharacterController>();
        _animator = gameObject.GetComponentInChildren<Animator>();
        _targeting = gameObject.GetComponentInChildren<Targeting>();

        _stats = gameObject.GetComponent<CrewStats>();

        if (LanternLight == null)
        {
            LanternLight = GetComponentInChildren<Light>();
        }

        _invincibility.Mesh = GetComponentInChildren<SkinnedMeshRenderer>();

        Movement.CanRun = true;
        Movement.Sprinting = false;

        _spline = new Spline(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) });
        _playerUpgrade = GetComponent<PlayerUpgradeData>();
        _hitMeta = GetComponentInChildren<HitMeta>();
        _hitMeta.HitListener = this;

        // The key visual starts hidden.
        KeyObject.SetActive(false);

        LanternGlowEnabled = true;
    }

    public float DashDefenseCoolOff { get; set; }

    /// <summary>
    /// Runs after every Awake, so the components cached there and MainScript.Main are available.
    /// Huddler has no default in this class and must be set from outside before Start, because
    /// Start disables it so the party begins lined up.
    /// </summary>
    void Start()
    {
        LanternLight.intensity = 0.0f;
        _main = MainScript.Main;

        // Armor is zeroed before Init so that any armor bonus Init applies starts from zero.
        _stats.Armor = 0; // start at zero then check for upgrade

        // Passing a null Brain marks these stats as having no AI. MarkAsPlayer then flags them as
        // the player's.
        _stats.Init((Brain)null); // players not a brain
        _stats.MarkAsPlayer();

        RefreshAvatar();

        Huddler.enabled = false;

        ExtraLife.Init(this);

        if (GunMesh)
        {
            GunMesh.SetActive(false);
        }

        // Takes over the HP bar's middle bar at full. Update then drives it from
        // _healthHPBarTracker, which starts at the current health so nothing drains on the first
        // frame.
        MainScript.Main.Menus.HUD.HPBar.OverrideMidBar = true;
        MainScript.Main.Menus.HUD.HPBar.OverrideMidBarPercent01 = 1f;

        _healthHPBarTracker = _stats.Health;
    }

    /// <summary>
    /// Returns false, and spawns nothing, when there are no coins. Otherwise it takes a coin from
    /// the pool, places it at EjectPoint facing the same way, kicks it upward, and keeps it
    /// uncollectable while it falls for 1.25 seconds, with a 3.5 attraction radius.
    /// </summary>
    bool TryDropGold()
    {
        if (Coins == 0)
        {
            return false;
        }

        GameObject go = MainScript.Main.Pool.Coin().gameObject;
        go.transform.position = EjectPoint.transform.position;
        go.transform.forward = EjectPoint.transform.forward;

        Rigidbody rb = go.GetComponent<Rigidbody>();
        rb.AddForce(Vector3.up * MainScript.Main.ResourceDropEjectForce, ForceMode.Impulse);

        SimpleResource res = go.GetComponent<SimpleResource>();

        res.TurnOn();
        res.SetFallingTime(1.25f);
        res.SetAttractionRadius(3.5f);
        res.CanCollectWhileFalling = false;
        return true;
    }

    /// <summary>
    /// Indexes Upgrades directly, so an enum value outside 0 to 42 throws IndexOutOfRangeException.
    /// </summary>
    public bool HasUpgrade(eUpgrade upgrade)
    {
        return Upgrades[(int)upgrade];
    }

    /// <summary>
    /// Walks indices 0 to 42 and returns false at the first missing flag. The pirate map, treasure
    /// finding, crew skill chance and halo restore chance are skipped, so they never count against
    /// completion.
    /// </summary>
    public bool HasAllUpgrades()
    {
        for (int i = 0; i < 43; ++i)
        {
            var upgrade = (eUpgrade)i;

            if (upgrade == eUpgrade.Player_Pirate_Map ||
                upgrade == eUpgrade.Cart_FindTreasure ||
                upgrade == eUpgrade.Ship_Crew_Skill_Chance ||
                upgrade == eUpgrade.Ship_Halo_Restore_Chance)
            {
                continue;
            }

            if (!Upgrades[i])
            {
                return false;
            }
        }

        return true;
    }

    public void EnableUpgrade(eUpgrade upgrade)
    {
        Upgrades[(int)upgrade] = true;
    }

    /// <summary>
    /// Removing the machete upgrade also hides the machete object, so it is not left visible on the
    /// model.
    /// </summary>
    public void DisableUpgrade(eUpgrade upgrade)
    {
        Upgrades[(int)upgrade] = false;
        if (upgrade == eUpgrade.Player_Machete)
        {
            // SAFETY
            MacheteStats.Machete.SetActive(false);
        }
    }

    /// <summary>
    /// Scans the Avatars array for the entry whose index equals AvatarToDisplay. It copies that
    /// entry's mesh and materials onto the player's renderer, sets the stats' gender, the
    /// animator's male flag and the HUD sprite, and shows the backpack. When AvatarToDisplay is
    /// past the end of Avatars, nothing changes.
    /// </summary>
    public void RefreshAvatar()
    {
        for (int i = 0; i < Avatars.Length; ++i)
        {
            if (AvatarToDisplay == (eAvatar)i)
            {
                SkinnedMeshRender.sharedMesh = Avatars[i].AvatarObj.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                SkinnedMeshRender.sharedMaterials = Avatars[i].AvatarObj.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
                Stats.Gender = Avatars[i].Gender;
                Animator.SetBool(AnimatorParamIds.MaleId, Stats.Gender == eGender.Male);
                BackpackModel.SetActive(true);
                MainScript.Main.Menus.HUD.Avatar.SpriteName = AvatarSpriteIds[(int)AvatarToDisplay];
            }
        }
    }

    #endregion Life Cycle

    #region Functionality

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the sightings other code counted this
    /// frame become the flag that TriggerHuddleEvent reads on the next frame. For example, two
    /// enemies reporting a sighting leave 2, which gives true, and the count then returns to 0.
    /// </summary>
    private void LateUpdate()
    {
        EnemyLockedOnPlayer = AngrySighting > 0;
        AngrySighting = 0;
    }

    /// <summary>
    /// Every path returns false. A walk-into contact is ignored during a dash attack or while
    /// DashDefenseCoolOff is still above zero, and hits whose hitter is the player's own object are
    /// dropped. Any other hit goes to TakeDamage, with the hitter's position as the damage origin.
    /// </summary>
    public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType)
    {
        if (hitType == eHitType.WalkInto)
        {
            bool dashAttack = MainScript.Main.PlayState.PlayerAction.Current is StateDashAttack;
            bool dashDefenseActive = (DashDefenseCoolOff > 0);

            if (dashAttack || dashDefenseActive)
            {
                return false;
            }
        }

        if (hitter == gameObject)
        {
            return false;
        }

        TakeDamage(hitter.transform.position, damage, hitType);
        return false;
    }

    /// <summary>
    /// Each drain hit takes the bullet manager's DrainAmount from stamina.
    /// </summary>
    public void OnHitDrain()
    {
        _stats.Stamina -= MainScript.Main.BulletManager.DrainAmount;
    }

    /// <summary>
    /// The hit is dropped while paused, while invincible, when damage is 0, when already dead,
    /// while Bezerk is active, or while the death state is on top. Armor is tested after these
    /// checks, so an armored hit still shakes the camera, triggers invincibility, plays the hurt
    /// sound and animation and pushes the damage state, but removes no health and shows no damage
    /// number.
    /// </summary>
    public void TakeDamage(Vector3 damageOrigin, int damage = 1, eHitType attackType = eHitType.Default)
    {
        if (Paused)
        {
            return;
        }

        if (
        _invincibility.IsInvincible || // already invincible
        damage == 0 || // no changes in health
        IsDead || // already dead
        IsItemInEffect(eItemType.Bezerk) || // bezerk will ignore this damage
        (_main.States.Top is StatePlayerDeath)
        ) // already playing animation
        {
            return;
        }

        MainScript.Main.PlayerDamagedShake();

        // FACE DAMAGEOR
        var dir = gameObject.transform.position - damageOrigin;
        dir.y = 0;
        dir.Normalize();

        if (IsItemInEffect(eItemType.Armor))
        {
            damage = 0;
        }
        else
        {
            MainScript.Main.Menus.HUD.TriggerDamageNumber(gameObject, damage, eDamageNumberFor.Player, 0f);
        }

        _stats.Health -= damage;

        // Getting hit mid charge-up stops that state's particle.
        if (StateChargeUp.IsChargeState(MainScript.Main.PlayState.PlayerAction))
        {
            StateChargeUp state = (StateChargeUp)MainScript.Main.PlayState.PlayerAction.Current;
            state.StopParticle();
        }

        _invincibility.Trigger(_stats.InvincibleTime);
        SoundEffectManager.Instance.OnPlayerHurt(_stats.Gender);

        // A hit while carrying a tablet is passed to the carry state.
        if (MainScript.Main.PlayState.PlayerAction.IsCurrent("carry"))
        {
            MainScript.Main.PlayState.CarryState.OnHit();
        }

        // Stealing attacks knock a coin loose; TryDropGold does nothing when there are no coins.
        if (attackType == eHitType.Stealing)
        {
            TryDropGold();
        }

        Vector3 hitPos = gameObject.transform.position + _characterController.center;
        // The particle sits at the capsule's centre height, pushed out by the capsule radius
        // toward the side the hit came from, and is parented so it follows the player.
        var ps = ParticleEffectManager.Instance.Play(eParticleEffect.PlayerTakeDamage, hitPos + dir * _characterController.radius, false);
        ps.gameObject.transform.parent = gameObject.transform;

        // Hurt animations are indexed by EquipState, and the carry state has none, so carrying
        // skips it.
        if (EquipState != ePlayerEquipState.Carrying)
        {
            Animator.Play(AnimatorStateIds.Hurt[(int)EquipState][0], 0, 0.0f);
        }

        Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);

        // On death, states above StatePlay are popped so that the damage state pushed below sits
        // directly on the play state.
        if (IsDead)
        {
            while (!(_main.States.Top is StatePlay))
            {
                _main.States.Pop();
            }

            SoundEffectManager.Instance.OnPlayerDie(_stats.Gender);
        }

        MainScript.Main.PlayState.GivePlayerControl();
        _main.PopMenus();

        // The damage state is pushed for every hit except a non-lethal acid hit. Acid then chips
        // health without interrupting the player's control.
        if (_stats.Health == 0 || attackType != eHitType.Acid)
        {
            MainScript.Main.States.Push(new StatePlayerTakeDamage(MainScript.Main, dir, IsDead));
        }
    }

    /// <summary>
    /// True when any slot is running the given item; slots are checked in order and the first match
    /// returns.
    /// </summary>
    public bool IsItemInEffect(eItemType item)
    {
        for (int i = 0; i < ItemSlotList.Length; ++i)
        {
            if (ItemSlotList[i].IsInEffect(item))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// for example if they use bezerk- the bomb item slot should be empty
    /// </summary>
    /// <param name="item"></param>
    void CancelActiveSlot(eItemType item)
    {
        for (int i = 0; i < ItemSlotList.Length; ++i)
        {
            if (ItemSlotList[i].IsInEffect(item))
            {
                ItemSlotList[i].ClearSlot();
            }
        }
    }

    /// <summary>
    /// Drop some materials and update the HUD
    /// </summary>
    public void ResourceDrop()
    {
        Debug.Log("PLAYER BEING TOLD TO DROP RESOURCES? GOLD???");
    }

    public int HealthPips()
    {
        if (HasUpgrade(eUpgrade.Player_HP_Up_III))
        {
            return 3;
        }
        if (HasUpgrade(eUpgrade.Player_HP_Up_II))
        {
            return 2;
        }
        if (HasUpgrade(eUpgrade.Player_HP_Up_I))
        {
            return 1;
        }

        return 0;
    }

    public int StaminaPips()
    {
        if (HasUpgrade(eUpgrade.Player_Stamina_Up_III))
        {
            return 3;
        }
        if (HasUpgrade(eUpgrade.Player_Stamina_Up_II))
        {
            return 2;
        }
        if (HasUpgrade(eUpgrade.Player_Stamina_Up_I))
        {
            return 1;
        }

        return 0;
    }

    public bool IsPauseForEndOfGame()
    {
        return _endOfGamePause;
    }

    public void EndOfGameHidePlayer()
    {
        _endOfGamePause = true;
        _animator.gameObject.SetActive(false);
    }

    /// <summary>
    /// The d-pad HUD moves through three stages. NotDisplayed becomes Showing once slot 0 is usable
    /// or any pocket upgrade is owned. Showing and Shown both ease opacity toward 1 when some
    /// allowed slot holds an item and toward 0 otherwise. Showing moves on to Shown once the
    /// opacity reads exactly 1.
    /// </summary>
    void Update()
    {
        if (_endOfGamePause)
        {
            return;
        }

        if (MainScript.Main.Menus.HUD.DpadDisplay == eDpadDisplay.NotDisplayed)
        {
            if (ItemSlotList[0].CanUse || HasUpgrade(eUpgrade.Player_Pockets_I) || HasUpgrade(eUpgrade.Player_Pockets_II) || HasUpgrade(eUpgrade.Player_Pockets_III))
            {
                MainScript.Main.Menus.HUD.DpadDisplay = eDpadDisplay.Showing;
            }
        }
        else if (MainScript.Main.Menus.HUD.DpadDisplay == eDpadDisplay.Showing)
        {
            if (!IsThereAFullItemSlot())
            {
                // Lerp with t = deltaTime * 5 closes a fixed fraction of the gap each frame. At 60
                // fps, t is about 0.083, so opacity moves about 8% of the way toward its target
                // per frame.
                MainScript.Main.Menus.HUD.DpadParent.Opacity = Mathf.Lerp(MainScript.Main.Menus.HUD.DpadParent.Opacity, 0, Time.deltaTime * 5);
            }
            else
            {
                MainScript.Main.Menus.HUD.DpadParent.Opacity = Mathf.Lerp(MainScript.Main.Menus.HUD.DpadParent.Opacity, 1, Time.deltaTime * 5);
            }

            if (MainScript.Main.Menus.HUD.DpadParent.Opacity == 1)
            {
                MainScript.Main.Menus.HUD.DpadDisplay = eDpadDisplay.Shown;
            }
        }
        else if (MainScript.Main.Menus.HUD.DpadDisplay == eDpadDisplay.Shown)
        {
            // Cancel when empty
            if (!IsThereAFullItemSlot())
            {
                MainScript.Main.Menus.HUD.DpadParent.Opacity = Mathf.Lerp(MainScript.Main.Menus.HUD.DpadParent.Opacity, 0, Time.deltaTime * 5);
            }
            else
            {
                MainScript.Main.Menus.HUD.DpadParent.Opacity = Mathf.Lerp(MainScript.Main.Menus.HUD.DpadParent.Opacity, 1, Time.deltaTime * 5);
            }
        }

        // Slot icons are refreshed every frame, even while paused: slot 0 is always lit, and slots
        // 1 to 3 are lit only with the matching pocket upgrade.
        EnabledDpad(0, true);
        EnabledDpad(1, HasUpgrade(eUpgrade.Player_Pockets_I));
        EnabledDpad(2, HasUpgrade(eUpgrade.Player_Pockets_II));
        EnabledDpad(3, HasUpgrade(eUpgrade.Player_Pockets_III));

        // Called before the pause check, so the ship ambience keeps fading while a menu is open.
        UpdateDockAmbient(Time.deltaTime);

        if (Paused || MainScript.Main.InMenu)
        {
            return;
        }

        // Counts the dash defence window down at one per second and holds it at 0.
        DashDefenseCoolOff = Mathf.Max(0, DashDefenseCoolOff - Time.deltaTime);
        // Moves at HPFlashLerpSpeed health per second. For example, with health dropping from 10
        // to 6, a speed of 100 and a 0.016 s frame, the tracker moves 1.6 per frame and catches up
        // in 3 frames. The middle bar shows tracker / MaxHealth.
        _healthHPBarTracker = Mathf.MoveTowards(_healthHPBarTracker, _stats.Health, Time.deltaTime * HPFlashLerpSpeed);

        MainScript.Main.Menus.HUD.HPBar.Pips = HealthPips();
        MainScript.Main.Menus.HUD.HPBar.Percentage01 = _stats.Health01;
        MainScript.Main.Menus.HUD.HPBar.OverrideMidBarPercent01 = _healthHPBarTracker / _stats.MaxHealth;


        MainScript.Main.Menus.HUD.StaminaBar.Percentage01 = _stats.Stamina01;
        MainScript.Main.Menus.HUD.StaminaBar.Pips = StaminaPips();

        _invincibility.ManualUpdate();

        // The buff particle object is only switched when its active state has to change, and it is
        // shown while any crew are active.
        _activeCrew = BuffController.GetActiveCrew();
        if (_activeCrew.Count > 0)
        {
            if (BuffParticleSystem.gameObject.activeSelf == false)
            {
                BuffParticleSystem.gameObject.SetActive(true);
            }
        }
        else
        {
            if (BuffParticleSystem.gameObject.activeSelf == true)
            {
                BuffParticleSystem.gameObject.SetActive(false);
            }
        }


        // The rising edge of TriggerHuddleEvent calls OnHuddle once. PartyMode is then set to
        // Huddle on every frame the trigger holds, including frames where OnHuddle returned early.
        if (TriggerHuddleEvent)
        {
            if (_prevTargetedValue == false)
            {
                OnHuddle();
            }

            PartyMode = ePartyMode.Huddle;
        }

        // The falling edge calls OnLineUp, which returns at once if the party is already lined up.
        if (TriggerHuddleEvent == false && _prevTargetedValue == true)
        {
            OnLineUp();
        }

        _prevTargetedValue = TriggerHuddleEvent;

        // Stamina only regenerates when not sprinting. With the regen upgrade, the upgraded
        // per-second rate replaces the base rate.
        if (Movement.Sprinting == false)
        {
            float regenPoints = UpgradeData.StaminaRegenPointPerSec;
            if (HasUpgrade(eUpgrade.Player_Stamina_Regen_Up))
            {
                regenPoints = UpgradeData.StaminaRegenUpPointPerSec;
            }
            _stats.UpdateStaminaRegen(regenPoints);
        }

        UpdateHPRegen();

        // Footsteps speed up by the item settings' SpeedUpMultiplier while SpeedUp or Bezerk is
        // active.
        float bezerkMult = 1f;
        if (IsItemInEffect(eItemType.SpeedUp) || IsItemInEffect(eItemType.Bezerk))
        {
            bezerkMult = _main.ItemSettings.SpeedUpMultiplier;
        }

        _stats.Footsteps.Update(bezerkMult);

        // The Huddler distance is only tested in huddle mode. Entering or leaving its radius
        // refreshes the buffs once per crossing.
        if (PartyMode == ePartyMode.Huddle)
        {
            // CALC IS IN RANGE
            bool inRange = (this.transform.position - Huddler.transform.position).magnitude <= Huddler.Radius;

            // NOW CHECK LAST PASS
            if ((inRange) && (!_wasInHuddleRange))
            {
                // ENTER
                _wasInHuddleRange = true;
                OnPlayerEnterHuddle();
            }
            else if ((!inRange) && (_wasInHuddleRange))
            {
                _wasInHuddleRange = false;
                OnPlayerExitHuddle();
            }
        }

        // KILL YAWN EFFECT IF WE WALK AWAY!
        if (YawnSoundEffect != null && YawnSoundEffect.isPlaying)
        {
            if (Controller.velocity.magnitude > 0.1f || EquipState != ePlayerEquipState.HandsFree)
            {
                YawnSoundEffect.Stop();
                YawnSoundEffect = null;
            }
        }
    }

    /// <summary>
    /// Needs MainScript, the island and the ship to exist, and does nothing otherwise. In the dock,
    /// the ship ambience eases toward the master SFX volume. Outside, it is first capped at that
    /// volume and then eased toward 0. Each step closes a fraction t * 2 of the gap: with t =
    /// 0.016, a volume of 0.5 heading for 1 becomes 0.516.
    /// </summary>
    public void UpdateDockAmbient(float t)
    {
        if (MainScript.Main != null && MainScript.Main.Island != null && MainScript.Main.Island.Ship != null)
        {
            bool playerInDock = MainScript.Main.Island.Ship.IsPlayerInDockArea;
            _isPlayerInDock = playerInDock;

            if (_isPlayerInDock)
            {
                MainScript.Main.Island.Ship.Ambient.volume = Mathf.Lerp(MainScript.Main.Island.Ship.Ambient.volume, 1 * SoundEffectManager.Instance.MasterSfxVolume, t * 2);
            }
            else
            {
                var current = MainScript.Main.Island.Ship.Ambient.volume;
                current = Mathf.Min(SoundEffectManager.Instance.MasterSfxVolume, current);
                MainScript.Main.Island.Ship.Ambient.volume = Mathf.Lerp(current, 0, t * 2);
            }
        }
    }

    /// <summary>
    /// Each pad has an enabled and a disabled icon, and exactly one of the two is shown.
    /// </summary>
    private void EnabledDpad(int padIndex, bool value)
    {
        MainScript.Main.Menus.HUD.DpadDisabled[padIndex].gameObject.SetActive(!value);
        MainScript.Main.Menus.HUD.DpadEnabled[padIndex].gameObject.SetActive(value);
    }

    /// <summary>
    /// While the tween runs, intensity is the tween value scaled by LanternLightIntensity. For
    /// example, a tween value of 0.5 with an intensity setting of 0.8 gives 0.4. Once the tween
    /// finishes, the light is left at its last value.
    /// </summary>
    public void UpdateLanternLight()
    {
        if (!_lanternLightTween.IsFinished())
        {
            _lanternLightTween.Update(Time.deltaTime);
            LanternLight.intensity = _lanternLightTween.Value * LanternLightIntensity;
        }
    }

    void OnPlayerEnterHuddle()
    {
        RefreshBuffs();
    }

    void OnPlayerExitHuddle()
    {
        RefreshBuffs();
    }

    /// <summary>
    /// Needs the Ship_Regen upgrade, health below max, and the player in the dock. Time builds up
    /// until it passes SecondsToRegenSomeHP, then the counter resets and DockHPRegenAmount is added
    /// with a sound and a floating number. For example, with 3 seconds, a tick lands a little after
    /// every 3 seconds spent in the dock.
    /// </summary>
    void UpdateHPRegen()
    {
        if (HasUpgrade(eUpgrade.Ship_Regen) == false ||
            _stats.Health == _stats.MaxHealth)
        {
            return;
        }

        if (_isPlayerInDock)
        {
            _hpRegenCounter += Time.deltaTime;
            if (_hpRegenCounter > _playerUpgrade.SecondsToRegenSomeHP)
            {
                _hpRegenCounter = 0;

                SoundEffectManager.Instance.OnHPRestored();
                MainScript.Main.Menus.HUD.FloatNumber(this.gameObject, _playerUpgrade.DockHPRegenAmount);
                _stats.Health += _playerUpgrade.DockHPRegenAmount;
            }
        }
    }
    #region DebugFunctionality

    /// <summary>
    /// Editor gizmos for the chosen debug mode. The Charge and Jump modes check that
    /// MainScript.Main exists, since gizmos also draw outside play mode.
    /// </summary>
    public void OnDrawGizmos()
    {
        switch (DebugMode)
        {
            case DebugDisplayMode.None:
                break;
            case DebugDisplayMode.Collision:
                {
                    Gizmos.color = Color.blue;
                    U.DrawCircleXZ(gameObject.transform.position, GetComponent<StatsParent>().CollisionRadius, 30);
                }
                break;
            case DebugDisplayMode.Charge:
                {
                    if (MainScript.Main != null && MainScript.Main.PlayState.PlayerAction.Current is StateDashAttack)
                    {
                        StateDashAttack state = (StateDashAttack)MainScript.Main.PlayState.PlayerAction.Current;
                        state.DebugDrawGizmos();
                    }
                } break;
            case DebugDisplayMode.Jump:
                {
                    if (MainScript.Main != null && MainScript.Main.PlayState.PlayerAction.Current is StateJump)
                    {
                        StateJump state = (StateJump)MainScript.Main.PlayState.PlayerAction.Current;
                        state.DebugDrawGizmos();
                    }
                }
                break;
        }
    }
    #endregion DebugFunctionality
    #endregion Functionality

    #region Helpers
    /// <summary>
    /// TriggerInvincible and CancelInvincibility let outside code start or end the same window that
    /// TakeDamage uses.
    /// </summary>
    internal void CancelInvincibility()
    {
        _invincibility.Cancel();
    }

    internal void TriggerInvincible(float time)
    {
        _invincibility.Trigger(time);
    }
    internal bool IsDead { get { return _stats.IsDead(); } }

    internal bool HasMacheteOut()
    {
        return EquipState == ePlayerEquipState.Machete || EquipState == ePlayerEquipState.MacheteAndLantern;
    }
    public bool HasLanternOut()
    {
        return EquipState == ePlayerEquipState.Lantern || EquipState == ePlayerEquipState.MacheteAndLantern;
    }

    /// <summary>
    /// At night without a lantern, the equip state gains the lantern and the animator cross-fades
    /// to the lantern version of the current state at the same normalized time, so the motion
    /// continues without restarting. During day with a lantern out, the reverse is chosen by the
    /// current animator state. A carry keeps its pose, and any other case hands over to a
    /// player-action state. Any daytime call fades the light out, even when nothing was held.
    /// </summary>
    public void DoLanternOutCheck(bool isNight, StateMachine playerAction)
    {
        if (isNight && !HasLanternOut())
        {
            AnimatorStateInfo prevState = Animator.GetCurrentAnimatorStateInfo(0);

            // The slash check comes before the equip-state checks, so a slash already in progress
            // swaps to the lantern slash instead of going through the Machete branch.
            if (prevState.nameHash == AnimatorStateIds.SlashId)
            {
                // Depending on how we get into night, we might already be in a slash state
                EquipState = ePlayerEquipState.MacheteAndLantern;
                Animator.CrossFade(AnimatorStateIds.SlashLanternId, 0.0f, 0, prevState.normalizedTime);
                TurnLanternLight(true);
            }
            else if (EquipState == ePlayerEquipState.Machete)
            {
                EquipState = ePlayerEquipState.MacheteAndLantern;
                Animator.CrossFade(AnimatorStateIds.MacheteLanternMove, 0.0f, 0, prevState.normalizedTime);
                TurnLanternLight(true);
            }
            else if (EquipState == ePlayerEquipState.HandsFree)
            {
                EquipState = ePlayerEquipState.Lantern;
                Animator.CrossFade(AnimatorStateIds.LanternMove, 0.0f, 0, prevState.normalizedTime);
                TurnLanternLight(true);
            }
            else if (MainScript.Main.PlayState.PlayerAction.IsCurrent("carry"))
            {
                TurnLanternLight(true);
            }
            else
            {
                playerAction.Change("take_lantern_out");
            }
        }
        else if (isNight == false && HasLanternOut())
        {
            AnimatorStateInfo prevState = Animator.GetCurrentAnimatorStateInfo(0);

            if (prevState.nameHash == AnimatorStateIds.LanternMove)
            {
                EquipState = ePlayerEquipState.HandsFree;
                Animator.CrossFade(AnimatorStateIds.FreeMove, 0.0f, 0, prevState.normalizedTime);
            }
            else if (prevState.nameHash == AnimatorStateIds.MacheteLanternMove)
            {
                EquipState = ePlayerEquipState.Machete;
                Animator.CrossFade(AnimatorStateIds.MacheteMove, 0.0f, 0, prevState.normalizedTime);
            }
            else if (prevState.nameHash == AnimatorStateIds.SlashLanternId)
            {
                Debug.Log("In machete and lantern slash");
                EquipState = ePlayerEquipState.Machete;
                Animator.CrossFade(AnimatorStateIds.SlashId, 0.0f, 0, prevState.normalizedTime);
            }
            else if (MainScript.Main.PlayState.PlayerAction.IsCurrent("carry"))
            {
                // DONT

            }
            else
            {
                playerAction.Change("put_lantern_away");
            }
        }

        if (!isNight)
        {
            TurnLanternLight(false);
        }
    }

    /// <summary>
    /// Does a linear scan of every island room for the smallest distance to the player and returns
    /// null when the island has no rooms.
    /// </summary>
    public GameObject FindNearestHex()
    {
        float closest = float.MaxValue;
        GameObject result = null;
        foreach (Vector2 axial in MainScript.Main.Island.AxialToRoom.Keys)
        {
            GameObject hex = MainScript.Main.Island.AxialToRoom[axial];
            float distance = U.DistanceXZ(hex.transform.position, this.gameObject.transform.position);
            if (distance < closest)
            {
                closest = distance;
                result = hex;
            }
        }
        return result;
    }

    /// <summary>
    /// Idle states are indexed by EquipState, and the carry state is skipped just as it is for hurt
    /// animations.
    /// </summary>
    internal void PlayIdle()
    {
        if (EquipState != ePlayerEquipState.Carrying)
        {
            _animator.Play(AnimatorStateIds.StandIdle[(int)EquipState]);
        }
    }

    /// <summary>
    /// Picks a random idle for the current equip state and returns the animator state it plays.
    /// With probability BiomeIdleChance, the biome's idle replaces it. Otherwise, when hands-free
    /// and index 0 is picked, a yawn sound plays and the time is stamped. Within 10 s of the last
    /// yawn, or on a boss journey, the sound is skipped.
    /// </summary>
    internal int PlayBored()
    {
        int idleIndex = UnityEngine.Random.Range(0, AnimatorStateIds.IdleStates[(int)EquipState].Length);
        int boredverb = AnimatorStateIds.IdleStates[(int)EquipState][idleIndex];

        // PLAY GENERIC
        if (UnityEngine.Random.value < MainScript.Main.BiomeIdleChance)
        {
            boredverb = MainScript.Main.GetBiomeIdleAnim();
        }
        else if (EquipState == ePlayerEquipState.HandsFree && idleIndex == 0)
        {
            float currentTimeDelt = Time.time - YawnTimeStamp;
            if (currentTimeDelt < 10 || MainScript.Main.JourneyData.Current.Boss)
            {
                idleIndex = 1;
            }
            else
            {
                // TOO SOON!
                if (YawnSoundEffect != null && YawnSoundEffect.isPlaying && currentTimeDelt < SoundEffectManager.Instance.GetCrew(_stats.Gender).YawnLengthSecs)
                {
                    YawnSoundEffect.Stop();
                    YawnSoundEffect = null;
                }

                YawnSoundEffect = SoundEffectManager.Instance.OnPlayerYawn(_stats.Gender);
                YawnTimeStamp = Time.time;
            }
        }

        _animator.Play(boredverb);
        return boredverb;
    }

    /// <summary>
    /// Both directions start from the current tween value and take LanternLightSpeed. The halo only
    /// appears when LanternGlowEnabled is set.
    /// </summary>
    public void TurnLanternLight(bool on)
    {
        if (on)
        {
            _lanternLightTween = new Tween(_lanternLightTween.Value, 1f, LanternLightSpeed);
            LanternHalo.gameObject.SetActive(LanternGlowEnabled);
        }
        else
        {
            _lanternLightTween = new Tween(_lanternLightTween.Value, 0f, LanternLightSpeed);
            LanternHalo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Zeroes camera velocity and the animator speed, stops dust, and sets the footsteps to
    /// standing, so all four agree that the player is still.
    /// </summary>
    public void StandStill()
    {
        MainScript.Main.CameraController.Velocity = Vector3.zero;
        Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);
        TurnOffDust();
        Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Stand;
    }

    public void TurnOffDust()
    {
        DustStats.TurnOffDust();
        // The dust counter is reset so dust does not restart at once when movement resumes.
        DustStats._dustCounter = 0.0f;
    }

    /// <summary>
    /// The tablet is marked deposited before the carry state drops its reference. Both triggers are
    /// reset first so a stale pickup trigger cannot fire after the drop.
    /// </summary>
    public void OnTabletDeposit()
    {
        MainScript.Main.PlayState.CarryState.Tablet.State = eTabletCarryState.Deposit;
        MainScript.Main.PlayState.CarryState.Tablet = null;
        EquipState = ePlayerEquipState.HandsFree;

        Animator.ResetTrigger("tablet_drop");
        Animator.ResetTrigger("tablet_pickup");
        Animator.SetTrigger("tablet_drop");
    }

    internal void Show()
    {
        PlayerMesh.SetActive(true);
    }

    internal void Hide()
    {
        PlayerMesh.SetActive(false);
    }

    /// <summary>
    /// Create a timer time for the idle animations
    /// </summary>
    /// <returns>seconds till next idle trigger</returns>
    internal float GenIdleTriggertime()
    {
        return UnityEngine.Random.Range(MainScript.Main.PlayerScript.IdleTriggerMin,
        MainScript.Main.PlayerScript.IdleTriggerMax);
    }

    #endregion Helpers

    #region I/O

    /// <summary>
    /// Upgrades are copied into a new array, so later changes to the live flags do not alter the
    /// saved data.
    /// </summary>
    public SaveDataPlayer Save()
    {
        SaveDataPlayer data = new SaveDataPlayer();
        data.AvatarToDisplay = AvatarToDisplay;
        data.Upgrades = new bool[Upgrades.Length];
        System.Array.Copy(Upgrades, data.Upgrades, Upgrades.Length);
        data.Stats = Stats.Save();
        return data;
    }

    /// <summary>
    /// The saved upgrades are copied over the current array from index 0, covering the saved
    /// length. The avatar is refreshed before the stats load. Each saved crew member is then
    /// spawned from its archetype's prefab at the player's position, marked hired, given the nav
    /// node near the ship as home when MainScript exists, and set to follow.
    /// </summary>
    public void Load(SaveDataPlayer data)
    {
        AvatarToDisplay = data.AvatarToDisplay;
        System.Array.Copy(data.Upgrades, Upgrades, data.Upgrades.Length);
        RefreshAvatar();
        Stats.Load(data.Stats);

        for (int i = 0; i < data.Crew.Length; ++i)
        {
            GameObject go = MainScript.Main.MapGenerator.ArchetypeToPrefab[data.Crew[i].Archetype];
            GameObject newCrew = GameObject.Instantiate(go, gameObject.transform.position, Quaternion.identity) as GameObject;
            Brain brain = newCrew.GetComponent<Brain>();
            CrewStats stats = newCrew.GetComponent<CrewStats>();
            stats.Load(data.Crew[i]);

            brain.Tracker.Hired = true;
            if (MainScript.Main != null)
            {
                MainScript main = MainScript.Main;
                brain.HomeNavNode = main.Island.NavNodeNearShip;
                // Crew are parented to the grandparent of the ship's nearby nav node.
                newCrew.transform.parent = main.Island.NavNodeNearShip.gameObject.transform.parent.transform.parent;
                brain.NavManager = main.NavManager;
            }
            stats.State = eCrewState.Following;
            Debug.Log(string.Format("Should load crew {0}. {1}", i, data.Crew[i].ToString()));
        }
    }
    #endregion I/O

    #region Key

    internal void RemoveKey()
    {
        HasKey = false;
        MainScript.Main.Menus.HUD.KeyItem.SetActive(false);
    }

    #endregion

    internal void DetachFromIsland()
    {
        transform.parent = null;
    }

    /// <summary>
    /// Inclusive: with 10 coins, a price of 10 is affordable.
    /// </summary>
    internal bool CanAfford(int coins)
    {
        return coins <= Coins;
    }

    /// <summary>
    /// Jumping is only allowed from free control; any other action state ignores the request.
    /// </summary>
    internal void Jump()
    {
        if (MainScript.Main.PlayState.PlayerAction.Current is StateFreeControl)
        {
            MainScript.Main.PlayState.PlayerAction.Change("jump");
        }
    }

    /// <summary>
    /// After Change, Current is the new state, which is cast to StateBalance to hand it the
    /// trigger; the "balance" state must therefore be a StateBalance.
    /// </summary>
    internal void Balance(TriggerBalance balance)
    {
        if (MainScript.Main.PlayState.PlayerAction.Current is StateFreeControl)
        {
            MainScript.Main.PlayState.PlayerAction.Change("balance");
            StateBalance state = (StateBalance)MainScript.Main.PlayState.PlayerAction.Current;
            state.Trigger = balance;
        }
    }

    /// <summary>
    /// The stats' base damage, plus DamageUpPerCrew for each active crew member with the
    /// player-damage trait, plus a random variance term scaled by AttackDamageVariance and floored,
    /// then multiplied during Bezerk. For example, base 3 with two such crew and 1 per crew gives 5
    /// before variance; a Bezerk multiplier of 2 then doubles the result after variance.
    /// </summary>
    public int AttackDamage
    {
        get
        {
            int damage = 0;
            int crewDamageUp = BuffController.CountTrait(eCrewTrait.Buff_PlayerDamage);

            // DAMAGE CALCS!
            if (crewDamageUp > 0)
            {
                // UPGRADE * CREW COUNT
                int crewDamageVal = _playerUpgrade.DamageUpPerCrew * crewDamageUp;
                Debug.Log("Crew attack bonus " + crewDamageVal);
                damage = _stats.AttackDamage + crewDamageVal;
            }
            else
            {
                damage = _stats.AttackDamage;
            }

            // Apply damage variance
            damage += Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * _stats.AttackDamageVariance);

            if (IsItemInEffect(eItemType.Bezerk))
            {
                damage *= _main.ItemSettings.BezerkDmgMultiplier;
            }

            return damage;
        }
    }

    /// <summary>
    /// The distance to the Huddler is measured before anything changes. The line is re-enabled and
    /// the huddle projector, range flag and Huddler are switched off. A player beyond
    /// Huddler.Radius disbands the huddle, while one inside it rebuilds the line from the huddle's
    /// members.
    /// </summary>
    public void OnLineUp()
    {
        if (PartyMode == ePartyMode.LineUp)
        {
            return;
        }

        // GET THE DISTACNCE
        float currentDist = (this.gameObject.transform.position - Huddler.gameObject.transform.position).magnitude;
        // CHOOSE A STATE
        _line.enabled = true;
        Huddler.Projector.TurnOff();

        _wasInHuddleRange = false;
        Huddler.enabled = false;
        PartyMode = ePartyMode.LineUp;
        if (currentDist > Huddler.Radius)
        {
            // KILL BUFFS
            Huddler.Disband();
        }
        else
        {
            _line.CreateFromHuddle(Huddler);

        }
    }

    /// <summary>
    /// Returns without change if already huddled or if no one follows. The huddle is centred on the
    /// average position of the line's members that still have a game object. For example, members
    /// at (0,0,0) and (4,0,2) give (2,0,1). The first line member's Brain then starts the huddle.
    /// </summary>
    public void OnHuddle()
    {
        if (PartyMode == ePartyMode.Huddle)
        {
            return;
        }

        if (_line.FollowerCount == 0)
        {
            return;
        }

        _line.enabled = false;

        var leadMember = _line.Members[0];

        Vector3 partyPos = Vector3.zero;
        int len = 0;

        for (int i = 0; i < _line.Members.Length; ++i)
        {
            if (_line.Members[i] != null && _line.Members[i].GameObject != null)
            {
                ++len;
                partyPos += _line.Members[i].GameObject.transform.position;
            }
        }

        partyPos /= len;

        Huddler.gameObject.transform.position = partyPos;
        Huddler.enabled = true;
        PartyMode = ePartyMode.Huddle;
        Huddler.CreateFromLine(_line);
        leadMember.GameObject.GetComponent<Brain>().DoHuddle();
    }

    internal void HuddleDisband()
    {
        OnLineUp();
    }

    public bool CanCrewOpenDoor()
    {
        return false;
    }

    /// <summary>
    /// Called on huddle enter and exit; it refreshes the stats' labels and then the rain.
    /// </summary>
    public void RefreshBuffs()
    {
        _stats.RefreshLabels();
        RefreshRainEffect();
    }

    /// <summary>
    /// Snow zones always stop rain. Elsewhere, rain starts at night unless StopRainForBoss is set,
    /// and stops by day. The isPlaying checks keep it from restarting the particle and loop every
    /// time this runs.
    /// </summary>
    private void RefreshRainEffect()
    {
        if (MainScript.Main.JourneyData.Zone == eZone.Snow)
        {
            MainScript.Main.CameraController.IsoCamera.RainParticle.Stop();
            SoundEffectManager.Instance.StopLoop(eLoopingSound.Rain);
        }
        else
        {
            if (MainScript.Main.DayNight.IsNight)
            {
                if (MainScript.Main.CameraController.IsoCamera.RainParticle.isPlaying == false && MainScript.Main.StopRainForBoss == false)
                {
                    MainScript.Main.CameraController.IsoCamera.RainParticle.Play();
                    SoundEffectManager.Instance.PlayLoop(eLoopingSound.Rain);
                }
            }
            else
            {
                if (MainScript.Main.CameraController.IsoCamera.RainParticle.isPlaying == true)
                {
                    MainScript.Main.CameraController.IsoCamera.RainParticle.Stop();
                    SoundEffectManager.Instance.StopLoop(eLoopingSound.Rain);
                }
            }
        }
    }

    /// <summary>
    /// The crew's Brain gets OnDie before the object is destroyed.
    /// </summary>
    internal void RemoveCrew(GameObject go)
    {
        go.gameObject.GetComponent<Brain>().OnDie();
        Destroy(go);
    }

    /// <summary>
    /// Gives 1 follower by default and 2, 3 or MaxPartySize with Leadership I, II or III. The
    /// highest tier owned wins.
    /// </summary>
    public int PartyCapacity
    {
        get
        {
            if (HasUpgrade(eUpgrade.Player_Leadership_III))
            {
                return MaxPartySize;
            }

            if (HasUpgrade(eUpgrade.Player_Leadership_II))
            {
                return 3;
            }

            if (HasUpgrade(eUpgrade.Player_Leadership_I))
            {
                return 2;
            }

            return 1;
        }
    }

    /// <summary>
    /// Crew only fetch tablets while the player is not within huddle range and a free carrier
    /// exists relative to the tablet's position.
    /// </summary>
    public bool CanCrewPickupTablet(Vector3 pos)
    {
        return !InHuddle && BuffController.DoesFreeCarrierExist(pos);
    }

    /// <summary>
    /// Finds the nearest trigger in the set. If a free carrier can reach it, the tablet's trigger
    /// is turned off so it is not claimed twice, and the crew's Brain is given the tablet and
    /// switched to tablet status.
    /// </summary>
    internal void InstructCrewToGetTablet()
    {
        var trigger = _main.TriggerSet.CalcNearest(); // findTablet
        if (trigger != null)
        {
            if (CanCrewPickupTablet(trigger.GameObject.transform.position) == false)
            {
                return;
            }

            var crew = MainScript.Main.PlayerScript.BuffController.GetFreeCarrier();
            if (crew == null)
            {
                Debug.Log("Something's gone wrong.");
                return;
            }

            var tablet = U.GetComponentFromParent<TabletScript>(trigger.Owner.GameObject);
            tablet.TurnOffTrigger();

            var brain = crew.gameObject.GetComponent<Brain>();
            brain.CarryTablet.Tablet = tablet;
            brain.Tracker.Status = eActorStatus.Tablet;
        }
    }

    /// <summary>
    /// Slot 0 is always allowed. Slots 1 to 3 count only with Pockets I, II or III. Slots past 3
    /// have no gate. IsThereAFullItemSlot and SetSecondaryItem apply the same rule.
    /// </summary>
    public bool IsThereAFreeItemSlot()
    {
        for (int i = 0; i < ItemSlotList.Length; ++i)
        {
            if (i == 1 && !HasUpgrade(eUpgrade.Player_Pockets_I))
            {
                continue;
            }
            if (i == 2 && !HasUpgrade(eUpgrade.Player_Pockets_II))
            {
                continue;
            }
            if (i == 3 && !HasUpgrade(eUpgrade.Player_Pockets_III))
            {
                continue;
            }

            if (ItemSlotList[i].IsEmpty)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsThereAFullItemSlot()
    {
        for (int i = 0; i < ItemSlotList.Length; ++i)
        {
            if (i == 1 && !HasUpgrade(eUpgrade.Player_Pockets_I))
            {
                continue;
            }
            if (i == 2 && !HasUpgrade(eUpgrade.Player_Pockets_II))
            {
                continue;
            }
            if (i == 3 && !HasUpgrade(eUpgrade.Player_Pockets_III))
            {
                continue;
            }

            if (ItemSlotList[i].IsEmpty == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// eItemType.None is ignored. The item fills the first allowed empty slot, and it is discarded
    /// when every allowed slot is full.
    /// </summary>
    internal void SetSecondaryItem(eItemType item)
    {
        if (item == eItemType.None)
        {
            return;
        }

        for (var i = 0; i < ItemSlotList.Length; ++i)
        {

            if (i == 1 && !HasUpgrade(eUpgrade.Player_Pockets_I))
            {
                continue;
            }
            if (i == 2 && !HasUpgrade(eUpgrade.Player_Pockets_II))
            {
                continue;
            }
            if (i == 3 && !HasUpgrade(eUpgrade.Player_Pockets_III))
            {
                continue;
            }

            if (ItemSlotList[i].IsEmpty)
            {
                ItemSlotList[i].Fill(item);
                return;
            }
        }
    }

    public List<CrewStats> StowedCrew { get { return _stowedCrew; } }

    /// <summary>
    /// Pauses the line's followers and unlinks the active crew from the actor pool. Each member is
    /// then detached from the island, has its floater hidden and its OwnedByPool component removed,
    /// and is deactivated and added to _stowedCrew. Anyone carrying a tablet is forced to drop it.
    /// </summary>
    public void GetCrewReadyToMoveIsland()
    {
        // SHUT OFF ALL THE NAVNODE CREW
        Line.PauseFollowers(true);

        List<CrewStats> crewList = BuffController.GetActiveCrew();
        MainScript.Main.ActorPool.UnlinkCrew(crewList);

        for (int i = 0; i < crewList.Count; ++i)
        {
            crewList[i].gameObject.transform.parent = null;

            Brain brain = crewList[i].GetComponent<Brain>();
            if (brain.Floater.gameObject.activeSelf)
            {
                brain.Floater.gameObject.SetActive(false);
            }

            OwnedByPool pool = crewList[i].gameObject.GetComponent<OwnedByPool>();
            if (pool != null)
            {
                Destroy(pool);
            }

            if (crewList[i].gameObject.activeSelf == true)
            {
                crewList[i].gameObject.SetActive(false);
            }
            _stowedCrew.Add(crewList[i]);

            if (crewList[i].IsCarryingTablet)
            {
                crewList[i].ForceDropTablet(false);
            }
        }
    }

    /// <summary>
    /// Waits 0.1 s, then writes the position again, overwriting any movement made in the frames
    /// between. The null check uses Unity's object comparison, which also catches a destroyed
    /// object.
    /// </summary>
    public static IEnumerator DelayPlace(GameObject go, Vector3 pos)
    {
        yield return new WaitForSeconds(0.1f);
        if (go != null)
        {
            go.transform.position = pos;
        }
    }

    /// <summary>
    /// A single skill roll is made for the whole group, so at most one crew member can gain a
    /// trait. Each stowed crew member is reactivated at the ship's spawn locator matching its list
    /// index, so there must be at least as many locators as stowed crew. The heal, halo and skill
    /// bonuses apply only when GenerateIslandWithContinue is false. Each bonus message shows at
    /// most once, and the stowed list is cleared at the end.
    /// </summary>
    public void RestoreFollowers(NavNode navNode, Vector3 vector3, List<CrewStats> unpackedCrew)
    {
        int skillChancesResult = 0;
        float skillChanceCalc = UnityEngine.Random.value;
        // For example, with NewCrewSkillChance 0.25, a roll of 0.1 grants one trait and a roll of
        // 0.3 grants none.
        if (this.HasUpgrade(eUpgrade.Ship_Crew_Skill_Chance) && skillChanceCalc < this.UpgradeData.NewCrewSkillChance)
        {
            skillChancesResult = 1;
        }

        bool anyCrewRestored = false;
        bool anyCrewLeveledUp = false;
        bool gotHaloFromUpgrade = false;

        for (int i = 0; i < _stowedCrew.Count; ++i)
        {
            CrewStats stat = _stowedCrew[i];
            if (stat != null)
            {
                Brain brain = stat.gameObject.GetComponent<Brain>();

                brain.gameObject.SetActive(true);
                brain.ActorController.gameObject.SetActive(true);
                brain.enabled = true;
                brain.ActorController.enabled = true;

                brain.Tracker.Home = navNode;
                brain.HomeNavNode = navNode;
                brain.gameObject.transform.position = MainScript.Main.Island.Ship.CrewSpawnLocators[i].transform.position;
                stat.gameObject.transform.parent = MainScript.Main.Island.gameObject.transform;
                stat.gameObject.SetActive(true);
                stat.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
                // The spawn position is set directly and then set again 0.1 s later by DelayPlace.
                StartCoroutine(DelayPlace(brain.gameObject, MainScript.Main.Island.Ship.CrewSpawnLocators[i].transform.position));
                stat.Native = false;
                unpackedCrew.Add(stat);
                MainScript.Main.Island.MapCache.AddCrew(stat);
                brain.Floater.gameObject.SetActive(true);

                if (MainScript.Main.Island.GenerateIslandWithContinue == false)
                {

                    // Only crew with the revive trait whose life is not already waiting to be
                    // given can roll for a halo. A roll at or below HaloRestoreChance grants it.
                    if (HasUpgrade(eUpgrade.Ship_Halo_Restore_Chance) && stat.HasTrait(eCrewTrait.Buff_Revive) && brain.LifeSystem.LifeToGive == false)
                    {
                        float haloChance = UnityEngine.Random.value;
                        if (haloChance <= MainScript.Main.PlayerScript.UpgradeData.HaloRestoreChance)
                        {
                            brain.LifeSystem.LifeToGive = true;
                            brain.LifeSystem.ParticleSystem.gameObject.SetActive(true);
                            gotHaloFromUpgrade = true;
                        }
                    }

                    // Only wounded crew are healed, with tier II's percentage taking priority over
                    // tier I's.
                    if (stat.Health < stat.MaxHealth)
                    {
                        if (_main.PlayerScript.HasUpgrade(eUpgrade.Ship_HP_Restore_II))
                        {
                            stat.Heal(_main.PlayerScript.UpgradeData.NewIslandHPRecoverPercentII);
                            anyCrewRestored = true;
                        }
                        else if (_main.PlayerScript.HasUpgrade(eUpgrade.Ship_HP_Restore_I))
                        {
                            stat.Heal(_main.PlayerScript.UpgradeData.NewIslandHPRecoverPercentI);
                            anyCrewRestored = true;
                        }
                    }

                    // Goes to the first crew member with an empty trait slot. If the random trait
                    // raises max HP, health is filled to the new max.
                    if (skillChancesResult > 0)
                    {
                        if (stat.HasEmptyTraitSlot())
                        {
                            eCrewTrait hpTrait = eCrewTrait.Buff_Natural_MaxHP;
                            anyCrewLeveledUp = true;
                            eCrewTrait newTrait = stat.AddRandomTrait();
                            if (newTrait == hpTrait)
                            {
                                stat.Health = stat.MaxHealth;
                            }
                            skillChancesResult--;
                        }
                    }
                }


            }
        }

        if (anyCrewRestored)
        {
            MainScript.Main.Menus.BonusMessage.TriggerBonusMessage(Localisation.Get("BONUS_TITLE_HEAL"), Localisation.Get("BONUS_DESC_HEAL"));
        }

        if (gotHaloFromUpgrade)
        {
            MainScript.Main.Menus.BonusMessage.TriggerBonusMessage(Localisation.Get("BONUS_TITLE_HALO"), Localisation.Get("BONUS_DESC_HALO"));
        }

        if (anyCrewLeveledUp)
        {
            MainScript.Main.Menus.BonusMessage.TriggerBonusMessage(Localisation.Get("BONUS_TITLE_SKILL"), Localisation.Get("BONUS_DESC_SKILL"));
        }

        _stowedCrew.Clear();
    }

    /// <summary>
    /// Does nothing while the camera is overridden, the slot cannot be used, or any slot already
    /// has an item running, so items never overlap. Usage is tracked before the switch. The
    /// duration notice and slot.Trigger come after it, so a case that returns early, such as the
    /// teleporter in a boss room, leaves the slot unspent.
    /// </summary>
    public void UseItem(ItemSlot slot)
    {
        if (MainScript.Main.CameraController.IsoCamera.Override)
        {
            return;
        }

        if (slot.CanUse == false)
        {
            return;
        }

        if (AreAnyItemsInUse())
        {
            return;
        }

        SoundEffectManager.Instance.OnItemUse();

        MainScript.Main.StatTracking.TrackItemUsed();
        MainScript.TrophyManager.IncrementCounter(eTrophyCount.UseItemAmount, 1);
        MainScript.Main.EverUsedItem = true;
        switch (slot.ItemType)
        {
            case eItemType.HealPlayer:
                {
                    _stats.Health += _main.ItemSettings.HealPlayerAmount;
                    MainScript.Main.Menus.HUD.FloatNumber(this.gameObject, _main.ItemSettings.HealPlayerAmount);
                    DisplayItem.Show(slot.ItemType);
                } break;
            case eItemType.Teleporter:
                {
                    if (MainScript.Main.Island.IsBossRoomActive)
                    {
                        return;
                    }

                    DisplayItem.Show(slot.ItemType);
                    List<CrewStats> teleportingCrew = new List<CrewStats>();
                    List<CrewStats> activeCrewlist = BuffController.GetActiveCrew();
                    // With no active crew, hired crew within 18 units on the crew mask are
                    // gathered instead, stopping at 4. Each teleported crew member is set alert
                    // and following, then placed at the ship spawn locator matching its index, and
                    // the player goes to the island's spawn point with the camera snapped.
                    if (activeCrewlist.Count == 0)
                    {
                        Collider[] hits = Physics.OverlapSphere(transform.position, 18f, MainScript.Main.CrewMask);
                        for (int i = 0; i < hits.Length; ++i)
                        {
                            Brain b = hits[i].gameObject.GetComponent<Brain>();
                            if (!b)
                            {
                                continue;
                            }

                            if (b.IsCrew && b.Tracker.Hired)
                            {
                                teleportingCrew.Add(b.Stats as CrewStats);
                            }

                            if (teleportingCrew.Count >= 4)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < activeCrewlist.Count; ++i)
                        {
                            teleportingCrew.Add(activeCrewlist[i]);
                        }
                    }

                    for (int i = 0; i < teleportingCrew.Count; ++i)
                    {
                        CrewStats crew = teleportingCrew[i];
                        crew.Brain.Tracker.Status = eActorStatus.Alert;
                        crew.Brain.ChangeState("follow");
                        crew.gameObject.transform.position = MainScript.Main.Island.Ship.CrewSpawnLocators[i].transform.position;
                    }

                    transform.position = _main.Island.PlayerSpawnPosition;
                    MainScript.Main.CameraController.IsoCamera.Snap();
                } break;
            case eItemType.Unlock:
                {
                    DisplayItem.Show(slot.ItemType);
                    OpenNearbyLock();
                } break;
            case eItemType.XPMultiplier:
                {
                    DisplayItem.Show(slot.ItemType);
                } break;
            case eItemType.SpeedUp:
                {
                    DisplayItem.Show(slot.ItemType);
                } break;
            case eItemType.Bezerk:
                {
                    DisplayItem.Show(slot.ItemType);
                } break;
            case eItemType.Bomb:
                {
                    Bomb bomb = MainScript.Main.Pool.Bomb();
                    bomb.Owner = gameObject;
                    // Damage is the base bomb damage plus a variance term scaled by
                    // BombDamageVariance and floored. The bomb is placed half a unit in front of
                    // the player.
                    bomb.Damage = _main.ItemSettings.BombDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * _main.ItemSettings.BombDamageVariance);
                    MainScript.Main.BombDropShake();
                    bomb.TimeUntilExplode = MainScript.Main.ItemSettings.BombDelaySecs;
                    bomb.transform.position = transform.position + transform.forward * 0.5f;
                    bomb.Trigger();
                } break;
            case eItemType.Bullet:
                {
                    DisplayItem.Show(slot.ItemType);

                    // Shooting while carrying passes a hit to the carry state before the action
                    // changes to shoot_gun.
                    if (IsCarryingTablet)
                    {
                        MainScript.Main.PlayState.CarryState.OnHit();
                    }

                    MainScript.Main.PlayState.PlayerAction.Change("shoot_gun");

                } break;
            case eItemType.ForceDay:
                {
                    DisplayItem.Show(slot.ItemType);
                    _main.DayNightUIElement.ForceDay();
                    _main.DayNightUIElement.Play();
                    _main.DayNightUIElement.Listener.OnDaybreak();
                } break;
            case eItemType.Armor:
                {
                    DisplayItem.Show(slot.ItemType);
                } break;
            case eItemType.HealParty:
                {
                    DisplayItem.Show(slot.ItemType);
                    HealAll(_main.ItemSettings.HealAllAmount);
                } break;
        }
        // Start Duration Bonus

        MainScript.Main.Menus.DurationBonus.TriggerDurationNotice(_main.ItemSettings.GetScreenNotice(slot.ItemType));

        slot.Trigger();
    }

    public bool AreAnyItemsInUse()
    {
        for (int i = 0; i < ItemSlotList.Length; ++i)
        {
            if (ItemSlotList[i].IsInEffect())
            {
                return true;
            }
        }

        return false;
    }

    #region Gun

    /// <summary>
    /// Waits the given delay, then hides the gun mesh if the player object still exists.
    /// </summary>
    IEnumerator HideGun(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (gameObject != null)
        {
            GunMesh.SetActive(false);
        }
    }

    #endregion Gun

    /// <summary>
    /// Heals the player and each active crew member by a percentage through Heal. The int overload
    /// instead adds a flat amount and shows it as a floating number on each of them.
    /// </summary>
    public void HealAll(float percent)
    {
        _stats.Heal(percent);
        List<CrewStats> list = BuffController.GetActiveCrew();
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].Heal(percent);
        }
    }

    public void HealAll(int amount)
    {
        _stats.Health += amount;
        MainScript.Main.Menus.HUD.FloatNumber(this.gameObject, amount);
        List<CrewStats> list = BuffController.GetActiveCrew();
        for (int i = 0; i < list.Count; ++i)
        {
            MainScript.Main.Menus.HUD.FloatNumber(list[i].gameObject, amount);
            list[i].Health += amount;
        }
    }

    /// <summary>
    /// Searches a 30-unit sphere on the locked-items mask and calls OpenLock on each hit's parent
    /// CrewLock. A StoneDoor among the hits returns at once, which leaves any later locks shut and
    /// skips the lockpick particle.
    /// </summary>
    void OpenNearbyLock()
    {
        Collider[] hits = Physics.OverlapSphere(gameObject.transform.position, 30f, MainScript.Main.LockedItemsMask);
        Debug.Log("Called nearby open lock. Colliders found " + hits.Length);
        for (int i = 0; i < hits.Length; ++i)
        {

            if (hits[i].gameObject != null)
            {
                GameObject parent = hits[i].transform.parent.gameObject;
                if (parent != null)
                {
                    //stonedoor cannot be opened with lockpick in this version
                    StoneDoor stonedoor = parent.GetComponent<StoneDoor>();
                    if (stonedoor != null)
                    {
                        return;
                    }

                    CrewLock stone = parent.GetComponent<CrewLock>();
                    stone.OpenLock();
                }
            }
        }

        OnUseLockPick.Play();
    }

    /// <summary>
    /// With VSyncSmoothPlayerMovement, the step is capped at 0.016 s and Time.maximumDeltaTime is
    /// set to 0.016 for the whole game. The player turns toward face, keeping the current forward
    /// when the reported magnitude is under 0.05. Movement stops once the magnitude toward pos is
    /// under 0.05. Otherwise the move is scaled by speed and the step, with ActorGravity pulling
    /// down.
    /// </summary>
    internal void WalkTo(Vector3 pos, Vector3 face, float speed)
    {
        float deltaTime = Time.deltaTime;

        if (MainScript.Main.VSyncSmoothPlayerMovement)
        {
            Time.maximumDeltaTime = 0.016f;

            if (deltaTime > 0.016f)
            {
                deltaTime = 0.016f;
            }
        }

        // rotate to face the speed
        Vector3 dir;
        float mag;
        dir = U.DirToXZ(gameObject.transform.position, face, out mag);

        if (mag < 0.05)
        {
            dir = gameObject.transform.forward;
        }

        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, Quaternion.LookRotation(dir), Stats.RotationSpeed * deltaTime);

        // NOW MOVE!
        dir = U.DirToXZ(gameObject.transform.position, pos, out mag);

        if (mag < 0.05)
        {
            return;
        }

        dir *= speed * deltaTime;
        dir.y -= _main.ActorGravity * deltaTime;

        _characterController.Move(dir);
        MainScript.Main.CameraController.UpdateCameraControls(false, false, false);

        _animator.SetFloat(AnimatorParamIds.SpeedId, Movement.WalkAnimationSpeed);
    }

    public bool IsCarryingTablet
    {
        get
        {
            return MainScript.Main.PlayState.PlayerAction.IsCurrent("carry");
        }
    }

    public TabletScript Tablet
    {
        get
        {
            return MainScript.Main.PlayState.CarryState.Tablet;
        }
    }

    public void OnEnableGlow()
    {
        LanternGlowEnabled = true;
        if (EquipState == ePlayerEquipState.Lantern)
        {
            LanternHalo.gameObject.SetActive(true);
        }
    }

    #region MacheteSlash
    /// <summary>
    /// Returns false only when the option is on, the player is slashing, spinning or dashing, and
    /// the attacker is at least 1 unit ahead along the player's forward. For example, an attacker 2
    /// units straight ahead gives a dot of 2 and is blocked, while one directly beside gives 0 and
    /// gets through.
    /// </summary>
    internal bool CanPlayerBeAttacked(GameObject attacker)
    {
        if (IgnoreHeadOnMeleeWhenSlashing == false)
        {
            //ALWAYS TRUE VELCRO
            return true;
        }

        if (IsAttacking == false)
        {
            // ALWAYS TRUE VELCRO
            return true;
        }

        if (Vector3.Dot(attacker.transform.position - gameObject.transform.position, gameObject.transform.forward) < 1.0f)
        {
            // HEAD ON UNVELCRO
            return true;
        }

        // LETS VELCRO!
        return false;
    }

    public bool IsAttacking
    {
        get
        {

            return MainScript.Main.PlayState.PlayerAction.IsCurrent("slash") ||
                  MainScript.Main.PlayState.PlayerAction.IsCurrent("spin_attack") ||
                  MainScript.Main.PlayState.PlayerAction.IsCurrent("dash_attack");
        }
    }

    #endregion MacheteSlash

    /// <summary>
    /// EnemyNearCrew takes the smallest NearestDangerMonster among active crew; with no crew it
    /// stays at float.MaxValue and gives false. EnemyNearPlayer reads the player stats'
    /// NearestMonster. Both treat a distance equal to HuddleTriggerRadius as near, and any other
    /// mode gives false.
    /// </summary>
    public bool TriggerHuddleEvent
    {
        get
        {
            switch (HuddleWhen)
            {
                case eHuddleTriggerEvent.EnemyLocksOnPlayer:
                    return EnemyLockedOnPlayer;
                case eHuddleTriggerEvent.EnemyNearCrew:
                    {
                        float closest = float.MaxValue;
                        for (int i = 0; i < _activeCrew.Count; ++i)
                        {
                            closest = Mathf.Min(_activeCrew[i].NearestDangerMonster, closest);
                        }

                        if (closest <= HuddleTriggerRadius)
                        {
                            return true;
                        }

                        return false;
                    }
                case eHuddleTriggerEvent.EnemyNearPlayer:
                    {
                        if (MainScript.Main.PlayerScript.Stats.NearestMonster <= HuddleTriggerRadius)
                        {
                            return true;
                        }

                        return false;
                    }
            }

            return false;
        }
    }

    public int AngrySighting { get { return _angrySighting; } set { _angrySighting = value; } }

    public bool EnemyLockedOnPlayer { get; set; }

    /// <summary>
    /// The brain's stats are cast to CritterStats, so only critters should be passed. The touch
    /// counts only when neither side is invincible, no damage state is on top, and the player can
    /// be attacked from that side. It is sent as WalkInto, so the dash rules in OnHit still apply.
    /// </summary>
    internal void OnTouchedCritter(Brain brain)
    {
        CritterStats stats = (CritterStats)brain.Stats;
        if (
            brain.IsInvincible == false &&
            IsTakingDamage == false &&
            IsInvincible == false &&
            CanPlayerBeAttacked(stats.gameObject))
        {
            Vector3 dir = stats.gameObject.transform.position - gameObject.transform.position;
            dir.Normalize();
            OnHit(dir, stats.gameObject.transform.position, stats.DamageOnCollide, stats.gameObject, eHitType.WalkInto);
        }
    }

    /// <summary>
    /// Checks the highest gold-store tier owned. The store is full once Coins reaches that tier's
    /// limit, inclusive.
    /// </summary>
    public bool CoinFull
    {
        get
        {
            if (HasUpgrade(eUpgrade.Ship_Gold_Store_III))
            {
                return Coins >= UpgradeData.CoinStoreIII;
            }

            if (HasUpgrade(eUpgrade.Ship_Gold_Store_II))
            {
                return Coins >= UpgradeData.CoinStoreII;
            }

            if (HasUpgrade(eUpgrade.Ship_Gold_Store_I))
            {
                return Coins >= UpgradeData.CoinStoreI;
            }

            return Coins >= UpgradeData.CoinStoreBase;
        }
    }

    /// <summary>
    /// Returns the first active crew member carrying a tablet, or null if none is.
    /// </summary>
    public CrewStats FindFirstCrewTablet()
    {
        for (int i = 0; i < _activeCrew.Count; ++i)
        {
            if (_activeCrew[i].IsCarryingTablet)
            {
                return _activeCrew[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Trophy and stat tracking see the amount before the coins are added.
    /// </summary>
    public void AddCoin(int amount)
    {
        MainScript.TrophyManager.IncrementCounter(eTrophyCount.GoldAmount, amount);
        MainScript.Main.StatTracking.TrackCoins(amount);
        MainScript.Main.Menus.HUD.PlayResourceScreenEffect(eResource.Coin);
        Coins += amount;
    }

    public void DisplayFullCoin()
    {
        CoinFullMessageTime = 2;
    }

    /// <summary>
    /// Does nothing below a full party. At a full party, the full-party trophy is tried until it is
    /// awarded. The revive trophy needs every line member to have the revive trait with a life
    /// ready to give, so the count must equal MaxPartySize.
    /// </summary>
    internal void PartyTrophyCheck(ILineMember[] lineMembers)
    {
        if (Line.FollowerCount == MaxPartySize)
        {
            if (_awardedTrophyFourCrew == false)
            {
                _awardedTrophyFourCrew = MainScript.TrophyManager.AwardTrophy(eTrophy.FullParty);
            }

            if (_awardedTrophyCrewRevive)
            {
                return;
            }

            int count = 0;
            for (int i = 0; i < lineMembers.Length; ++i)
            {
                if (lineMembers[i].GetCrewStats.HasTrait(eCrewTrait.Buff_Revive) &&
                lineMembers[i].GetCrewStats.Brain.LifeSystem.LifeToGive)
                {
                    ++count;
                }
            }

            if (count == MaxPartySize)
            {
                _awardedTrophyCrewRevive = MainScript.TrophyManager.AwardTrophy(eTrophy.FullReviveParty);
            }
        }
    }

    internal void OnBezerkFinished()
    {
        BezerkStreak = 0;
    }

    internal void DisableDust()
    {
        DustStats.Disable();
    }

    /// <summary>
    /// The boundary is inclusive: a point exactly MapDiscoverRadius away is revealed.
    /// </summary>
    public bool ShouldRevealOnMap(Vector3 pos)
    {
        return U.DistanceXZ(gameObject.transform.position, pos) <= MapDiscoverRadius;
    }

    /// <summary>
    /// Setting float.MaxValue means the next nearest-monster search starts from "nothing found".
    /// </summary>
    public void ResetCrewDistances()
    {
        for (int i = 0; i < _activeCrew.Count; ++i)
        {
            _activeCrew[i].NearestMonster = float.MaxValue;
        }
    }

    /// <summary>
    /// Zero health with no extra life left in ExtraLife.
    /// </summary>
    internal bool IsDeadWithoutHope()
    {
        return _stats.Health == 0 && !ExtraLife.HasExtraLife;
    }

    /// <summary>
    /// The player's own distance to itself in the line is always 0.
    /// </summary>
    public float LineMemberPlayerDistance { get { return 0f; } }
}
