/*
 * Precomputes Animator hashes for character state paths, so code can compare them with an
 * animator's state or request a state without hashing at run time. Several tables share one
 * four-slot order: 0 hands_free, 1 machete, 2 lantern, 3 lantern_and_machete. A caller picks the
 * slot for the items currently held and reads the matching entry. IsIdleState tests a hash against
 * the stand-idle row of that table.
 */
using UnityEngine;

public static class AnimatorStateIds
{
    //QUICK ACCESS TO STATE NAMES

    //STATE MACHINE BASED STATES VARS
    public static int HuddleInId = Animator.StringToHash("hands_free.huddle_in");
    public static int HuddleInTabletId = Animator.StringToHash("hands_free.huddle_in_tablet");
    public static int HuddleOutId = Animator.StringToHash("hands_free.huddle_out");
    public static int HuddleOutTabletId = Animator.StringToHash("hands_free.huddle_out_tablet");
    public static int SlashId = Animator.StringToHash("machete.slash");
    public static int SlashLanternId = Animator.StringToHash("lantern_and_machete.machete_slash_l");
    public static int ChargeCancel = Animator.StringToHash("hands_free.charge_to_breathe");
    public static int FlinchId = Animator.StringToHash("machete.flinch_m");
    public static int FlinchLanternId = Animator.StringToHash("lantern_and_machete.flinch_ml");
    public static int Slash360Id = Animator.StringToHash("machete.slash_360");
    public static int RollId = Animator.StringToHash("hands_free.roll");
    public static int ChargeUpId = Animator.StringToHash("hands_free.breathe_to_charge_pose");
    public static int ShakingId = Animator.StringToHash("shake.shake");
    public static int ShootId = Animator.StringToHash("hands_free.shoot_gun");
    public static int LostIdleId = Animator.StringToHash("hands_free.lost");
    public static int GetUpId = Animator.StringToHash("hands_free.get_up");
    public static int IceIdleId = Animator.StringToHash("hands_free.shiver");
    public static int DesertIdle1Id = Animator.StringToHash("hands_free.shield_eyes");
    public static int DesertIdle2Id = Animator.StringToHash("hands_free.wipe_brow");    
    public static int SwampIdleId = Animator.StringToHash("hands_free.swat");
    public static int BossRunId = Animator.StringToHash("hands_free.boss_run");
    //IMPORTANT SPECIAL STATES IN ANIMATION NODES ONLY
    //BASE STATES
    public static int MacheteOutId = Animator.StringToHash("Base.machete_out");
    /// <summary>
    /// Each pair differs only by the _l or _m suffix in the state name, so the right hash depends
    /// on which second item is held.
    /// </summary>
    public static int MacheteOutWithLanternId = Animator.StringToHash("Base.machete_out_l");
    public static int MacheteBackId = Animator.StringToHash("Base.machete_away");
    public static int MacheteBackWithLanternId = Animator.StringToHash("Base.machete_away_l");
    public static int LanternOutId = Animator.StringToHash("Base.lantern_out");
    public static int LanternOutWithMacheteId = Animator.StringToHash("Base.lantern_out_m");
    public static int LanternBackId = Animator.StringToHash("Base.lantern_away");
    public static int LanternBackWithMacheteId = Animator.StringToHash("Base.lantern_away_m");
    public static int LanternMove = Animator.StringToHash("lantern.move");
    public static int MacheteLanternMove = Animator.StringToHash("lantern_and_machete.move");
    /// <summary>
    /// This hashes the bare name carrying_tablet, with no prefix, unlike the fields around it.
    /// </summary>
    public static int CarryingTabletBool = Animator.StringToHash("carrying_tablet");
    public static int MacheteMove = Animator.StringToHash("machete.machete_move");
    /// <summary>
    /// FreeMove, MacheteMove, LanternMove and MacheteLanternMove hash the same strings as Walk[0]
    /// to Walk[3], so the single fields and the array entries are equal ints.
    /// </summary>
    public static int FreeMove = Animator.StringToHash("hands_free.move");


    /// <summary>
    /// Both arrays follow the hands_free, machete, lantern, lantern_and_machete slot order.
    /// IsIdleState scans only StandIdle.
    /// </summary>
    public static int[] StandIdle = { Animator.StringToHash("hands_free.idle"), Animator.StringToHash("machete.idle_m"), Animator.StringToHash("lantern.idle_l"), Animator.StringToHash("lantern_and_machete.idle_ml") };
    public static int[] Walk = { Animator.StringToHash("hands_free.move"), Animator.StringToHash("machete.machete_move"), Animator.StringToHash("lantern.move"), Animator.StringToHash("lantern_and_machete.move") };

    /// <summary>
    /// This array is jagged. The outer index uses the same four-slot order, and the inner array
    /// lists alternatives for that slot. hands_free has three entries and each other slot has one,
    /// so a random pick must use the inner length of the chosen slot.
    /// </summary>
    public static int[][] IdleStates = {

        new int[] {
            Animator.StringToHash("hands_free.yawn"), Animator.StringToHash("hands_free.stretch"), Animator.StringToHash("hands_free.foot_tap")
        }, new int[] {
            Animator.StringToHash("machete.stretch_m")
        }, new int[] {
            Animator.StringToHash("lantern.stretch_l")
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.stretch_ml")
        }
    };

    public static int[][] Death = {
        new int[] {
            Animator.StringToHash("hands_free.death")
        }, new int[] {
            Animator.StringToHash("machete.death_m")
        }, new int[] {
            Animator.StringToHash("lantern.death_l")
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.death_ml")
        }
    };

    public static int[][] Hurt = {
        new int[] {
            Animator.StringToHash("hands_free.hurt")
        }, new int[] {
            Animator.StringToHash("machete.hurt_m")
        }, new int[] {
            Animator.StringToHash("lantern.hurt_l")
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.hurt_ml")
        }
    };

    /// <summary>
    /// Slots 0 and 1 both hold machete.dash, and slots 2 and 3 both hold
    /// lantern_and_machete.dash_ml, so only two distinct dash states exist.
    /// </summary>
    public static int[][] Dash = {
        new int[] {
            Animator.StringToHash("machete.dash"),
        }, new int[] {
            Animator.StringToHash("machete.dash"),
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.dash_ml"),
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.dash_ml"),
        }
    };

    public static int[][] Jump = {
        new int[] {
            Animator.StringToHash("hands_free.jump")
        }, new int[] {
            Animator.StringToHash("machete.jump_m")
        }, new int[] {
            Animator.StringToHash("lantern.jump_l")
        }, new int[] {
            Animator.StringToHash("lantern_and_machete.jump_ml")
        }
    };

    /// <summary>
    /// Unlike Jump or Hurt, this array is flat, so a slot index reads the hash directly with no
    /// inner index.
    /// </summary>
    public static int[] Balance = {
        Animator.StringToHash("hands_free.balance"), Animator.StringToHash("machete.balance_m"), Animator.StringToHash("lantern.balance_l"), Animator.StringToHash("lantern_and_machete.balance_ml")
    };

    //UNIQUE SITUATION ANIMATION UINODS
    public static int OutroBruce = Animator.StringToHash("Base.Run_into_portal");
    /// <summary>
    /// Both are Base paths; the hashes come from the quoted state names, not from the field names.
    /// </summary>
    public static int SpinBruce = Animator.StringToHash("Base.Outro_fall");



    /// <summary>
    /// Returns true only for the four stand-idle hashes, found by a linear scan. For example, the
    /// hash of hands_free.yawn from IdleStates returns false, as does any move hash from Walk.
    /// </summary>
    public static bool IsIdleState(int hash)
    {
        for (int i = 0; i < StandIdle.Length; i++ )
        {
            if (hash == StandIdle[i])
            {
                return true;
            }
        }
        return false;
    }
}
