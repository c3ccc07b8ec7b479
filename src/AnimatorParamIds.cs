/*
 * Precomputes Animator hashes for the names the animation code looks up, so callers pass an int
 * instead of hashing a string on every call. Each value comes from Animator.StringToHash and is
 * computed once, when its class is initialized. A bare name such as "speed" hashes only that name.
 * A dotted name such as "shake.shake_in" hashes a path with a prefix, so the bare and dotted forms
 * of the same name never give equal ids. AnimatorParamIds holds general entries and
 * "pirate."-prefixed boss entries; AnimatorCritterStateIds holds critter states, mostly under Base
 * with a few under Action.
 */
using UnityEngine;

/// <summary>
/// Every field is a plain int from StringToHash. A hash matches only if its string is
/// character-for-character identical to the Animator's name, including case and any prefix.
/// </summary>
public static class AnimatorParamIds
{
    //ANIMATOR PARAMETERS
    public static int SpeedId = Animator.StringToHash("speed");
    public static int LowHealthId = Animator.StringToHash("low_health");
    public static int DeadId = Animator.StringToHash("dead");
    public static int AttackId = Animator.StringToHash("attack");
    public static int AngryId = Animator.StringToHash("angry");

    /// <summary>
    /// The hash is of "release", not of the field's name, so the Animator name must be "release"
    /// for this id to match.
    /// </summary>
    public static int AttackReleaseId = Animator.StringToHash("release");
    public static int DefaultId = Animator.StringToHash("default");
    public static int InteractId = Animator.StringToHash("interact");
    public static int OpenId = Animator.StringToHash("open");

    public static int TotemPickUpId = Animator.StringToHash("tablet_pickup");
    public static int TotemDropId = Animator.StringToHash("tablet_drop");
    public static int TotemDepositId = Animator.StringToHash("tablet_deposit");

    public static int AlertId = Animator.StringToHash("alert");
    public static int ChargeInId = Animator.StringToHash("charge_in");
    public static int ChargeOutId = Animator.StringToHash("charge_out");
    public static int SpecialId = Animator.StringToHash("special");
    public static int MacheteOut = Animator.StringToHash("machete_out");
    public static int LanternOut = Animator.StringToHash("lantern_out");
    public static int WhistleInId = Animator.StringToHash("whistle_in");
    public static int WhistleOutId = Animator.StringToHash("whistle_out");
    public static int ShoutInId = Animator.StringToHash("shout_in");
    public static int ShoutOutId = Animator.StringToHash("shout_out");
    
    /// <summary>
    /// These two carry a "shake." prefix, so they match that full path and not the bare name
    /// shake_in.
    /// </summary>
    public static int ShakeInId = Animator.StringToHash("shake.shake_in");
    public static int ShakeOutId = Animator.StringToHash("shake.shake_out");

    public static int BackwardsId = Animator.StringToHash("backwards");
    public static int DashOutId = Animator.StringToHash("dash_out");    
    public static int BalanceOut = Animator.StringToHash("balance_out");

    public static int OpenDoorId = Animator.StringToHash("open_door");

    public static int MaleId = Animator.StringToHash("male");

    /// <summary>
    /// This hashes a hands_free path although it sits among bare names, so it never equals the hash
    /// of plain "happy_jump".
    /// </summary>
    public static int AirPunchId = Animator.StringToHash("hands_free.happy_jump");    
    
//BOSS PARAMETER IDS BELOW
    public static int BossJumpReadyId = Animator.StringToHash("pirate.Jump_get_ready");
    /// <summary>
    /// Every boss id uses the "pirate." prefix. If that prefix changes in the Animator, all of
    /// these hashes change together and each entry must be updated.
    /// </summary>
    public static int BossJumpAttackId = Animator.StringToHash("pirate.Land_attack");
    public static int BossLandBounceId = Animator.StringToHash("pirate.Land_bounce");
    public static int BossJumpInPunchId = Animator.StringToHash("pirate.Jump_in_Punch");

    public static int BossDazeToUpId = Animator.StringToHash("pirate.Daze_to_idle");
    public static int BossIntoNormalJumpId = Animator.StringToHash("pirate.Into_normal_jump");
    public static int BossNormalLandId = Animator.StringToHash("pirate.Land_normal");

    public static int BossAngry01 = Animator.StringToHash("pirate.Angry_01");
    public static int BossAngry02 = Animator.StringToHash("pirate.Angry_02");
    public static int BossTaunt = Animator.StringToHash("pirate.Taunt");

    /// <summary>
    /// Callers index this array. It has six entries, so valid indices run from 0 to 5. Entries 0
    /// and 1 hold the same hash, so either index selects the same state.
    /// </summary>
    public static int[] BossIntro = { 
        Animator.StringToHash("pirate.Pirate_intro_01"),
        Animator.StringToHash("pirate.Pirate_intro_01"),
        Animator.StringToHash("pirate.Pirate_intro_02"),
        Animator.StringToHash("pirate.Pirate_intro_03"),
        Animator.StringToHash("pirate.Pirate_intro_04"),
        Animator.StringToHash("pirate.Pirate_metal_intro_05")
    };

    public static int BossDieId = Animator.StringToHash("pirate.Pirate_death");                    

    public static int BossChargeLoopId = Animator.StringToHash("pirate.Charge_loop");
    public static int BossChargeCollideId = Animator.StringToHash("pirate.Charge_collide");
    public static int BossDizzyToIdleId = Animator.StringToHash("pirate.Dizzy_to_idle");

    public static int BossSpinInId = Animator.StringToHash("pirate.Spin_in");
    public static int BossSpinDizzyLoopId = Animator.StringToHash("pirate.Spin_dizzy");

    public static int BossFireInId = Animator.StringToHash("pirate.Idle_to_shoot");
    public static int BossFireOutId = Animator.StringToHash("pirate.Fire_to_idle");
    public static int BossButtDropId = Animator.StringToHash("pirate.Butt_slam_drop");

    public static int BossFireUpInId = Animator.StringToHash("pirate.Idle_to_shootup");
    public static int BossFireUpOutId = Animator.StringToHash("pirate.Shooup_to_idle");

    public static int BossIdle = Animator.StringToHash("pirate.Pirate_idle");

    /// <summary>
    /// This is not interchangeable with TotemDropId: this one hashes the tablet.tablet_drop path,
    /// while that one hashes the bare tablet_drop.
    /// </summary>
    public static int DropTabletId = Animator.StringToHash("tablet.tablet_drop");
}

/// <summary>
/// Critter states use the same precomputed-hash approach. Most are under Base, four are under
/// Action, and the last few use other prefixes or none.
/// </summary>
public static class AnimatorCritterStateIds
{
    public static int IdleId = Animator.StringToHash("Base.Idle");
    public static int LayEggId = Animator.StringToHash("Base.LayEgg");
    public static int MoveId = Animator.StringToHash("Base.Move");
    public static int CallId = Animator.StringToHash("Base.Call");

    public static int DeathId = Animator.StringToHash("Base.Death");

    public static int ShoutId = Animator.StringToHash("Base.Shout");
    public static int CavemanSlashId = Animator.StringToHash("Base.Slash");
    public static int FromSleep = Animator.StringToHash("Base.FromSleep");

    public static int AttackBase = Animator.StringToHash("Base.Attack");
    public static int SpitId = Animator.StringToHash("Base.Spit");

    /// <summary>
    /// AttackBase and AttackId share the state name Attack but have different prefixes, so their
    /// hashes differ. Pick the one whose prefix matches the state being checked.
    /// </summary>
    public static int AttackId = Animator.StringToHash("Action.Attack");
    public static int ToAttack = Animator.StringToHash("Action.ToAttack");
    public static int ActionEmpty = Animator.StringToHash("Action.Empty");
    public static int ActionThrow = Animator.StringToHash("Action.Throw");

    public static int HurtId = Animator.StringToHash("Base.Hurt");
    public static int ChargeId = Animator.StringToHash("Base.Charge");
    public static int ExplodeId = Animator.StringToHash("Base.TelegraphExplode");

    public static int FlyId = Animator.StringToHash("Base.Fly");
    public static int LandId = Animator.StringToHash("Base.Land");
    public static int OrientateId = Animator.StringToHash("Base.Orientate");
    public static int KnockbackId = Animator.StringToHash("Base.Knockback");
    public static int DazeId = Animator.StringToHash("Base.Daze");

    public static int TabletPickUpId = Animator.StringToHash("tablet.tablet_pick_up");

    /// <summary>
    /// This has no prefix, so it is the hash of the short name Hurt and differs from HurtId, which
    /// hashes Base.Hurt.
    /// </summary>
    public static int HurtNonBaseId = Animator.StringToHash("Hurt");

    /// <summary>
    /// These hash hands_free paths, not Base paths, even though they sit in the critter class.
    /// </summary>
    public static int TutWakeUpId = Animator.StringToHash("hands_free.wake");
    public static int BrokenId = Animator.StringToHash("broken"); //Tablet animation
    public static int FindMacheteId = Animator.StringToHash("hands_free.find_machete");
    public static int FindLanternId = Animator.StringToHash("hands_free.find_lantern");
}
