/*
 * Holds counter totals indexed by eTrophyCount and awards the counter trophies. Increments go out
 * through IncrementCounter to EASSteamController, which adds them to its Steam stats. The totals
 * come back in only through ApplyTrophyCounterData after a stats load or store. Init must run
 * before that copy or Update, because it allocates the array. Update compares each counter with
 * its TrophySettings threshold and asks the controller to unlock the matching achievement.
 */
using System.Xml.Serialization;
using UnityEngine;
using System;

public class TrophyManager
{
    private bool _initalised;
    /// <summary>
    /// Holds the last totals received from the controller. Increments made through this class do
    /// not change it until the controller's store round trip.
    /// </summary>
    private int[] _trophyCounters;

    public TrophyManager()
    {
    }

    public void ApplyTrophyCounterData(int[] counters)
    {
        // Copies counters.Length entries into the array Init created, so the incoming array must
        // not be longer than that array.
        Array.Copy(counters, _trophyCounters, counters.Length);
    }

    public void  IncrementCounter(eTrophyCount counter, int amount = 1)
    {
        // Only forwards the increment; for example, a kill adds 1 to the controller's "KillAmount"
        // stat, and this class sees it after the next store.
        EASSteamController.Instance.IncrementCounter(counter, amount);
    }

    /// <summary>
    /// Counters without a trophy, for example TreasureAmount, fall through and return eTrophy.END.
    /// </summary>
    private eTrophy TrophyCounterToTrophy(eTrophyCount counter)
    {
        switch (counter)
        {
            case eTrophyCount.HaloReviveAmount:
                return eTrophy.HaloReviveCountEver;
            case eTrophyCount.DieAmount:
                return eTrophy.DieCountEver;
            case eTrophyCount.HireAmount:
                return eTrophy.HireCountEver;
            case eTrophyCount.GoldAmount:
                return eTrophy.GoldCountEver;
            case eTrophyCount.XPAmount:
                return eTrophy.XPCountEver;
            case eTrophyCount.MapAmount:
                return eTrophy.MapRoomsCountEver;
            case eTrophyCount.UseItemAmount:
                return eTrophy.UseItemCountEver;
            case eTrophyCount.ShakeTreeAmount:
                return eTrophy.ShakeTreeCountEver;
            case eTrophyCount.KillAmount:
                return eTrophy.KillCritterCountEver;
            case eTrophyCount.SpinKillAmount:
                return eTrophy.SpinKillCritterCountEver;
            case eTrophyCount.DashKillAmount:
                return eTrophy.DashKillCritterCountEver;
            case eTrophyCount.GunKillAmount:
                return eTrophy.GunKillCritterCountEver;
            case eTrophyCount.BombKillAmount:
                return eTrophy.BombKillCritterCountEver;
            case eTrophyCount.BossKillAmount:
                return eTrophy.BossKillCountEver;
            case eTrophyCount.CrateSmashAmount:
                return eTrophy.SmashCrateCountEver;
            case eTrophyCount.BushSmashAmount:
                return eTrophy.SmashBushCountEver;
            case eTrophyCount.TabletAmount:
                return eTrophy.DeliverTabletCountEver;
            case eTrophyCount.SeaRescueCrewAmount:
                return eTrophy.SeaRescueCrewCountEver;
            case eTrophyCount.TrapAmount:
                return eTrophy.TrapTripperCountEver;
        }

        return eTrophy.END;
    }

    /// <summary>
    /// Thresholds come from MainScript.Main.TrophySettings, and counters that are not listed get 0.
    /// </summary>
    public int MaxValueForCounter(eTrophyCount counter)
    {
        switch (counter)
        {
            case eTrophyCount.HaloReviveAmount:
                return MainScript.Main.TrophySettings.HaloReviveAmount;
            case eTrophyCount.DieAmount:
                return MainScript.Main.TrophySettings.DieAmount;
            case eTrophyCount.HireAmount:
                return MainScript.Main.TrophySettings.HireAmount;
            case eTrophyCount.GoldAmount:
                return MainScript.Main.TrophySettings.GoldAmount;
            case eTrophyCount.XPAmount:
                return MainScript.Main.TrophySettings.XPAmount;
            case eTrophyCount.MapAmount:
                return MainScript.Main.TrophySettings.MapAmount;
            case eTrophyCount.UseItemAmount:
                return MainScript.Main.TrophySettings.UseItemAmount;
            case eTrophyCount.ShakeTreeAmount:
                return MainScript.Main.TrophySettings.ShakeTreeAmount;
            case eTrophyCount.KillAmount:
                return MainScript.Main.TrophySettings.KillAmount;
            case eTrophyCount.SpinKillAmount:
                return MainScript.Main.TrophySettings.SpinKillAmount;
            case eTrophyCount.DashKillAmount:
                return MainScript.Main.TrophySettings.DashKillAmount;
            case eTrophyCount.GunKillAmount:
                return MainScript.Main.TrophySettings.GunKillAmount;
            case eTrophyCount.BombKillAmount:
                return MainScript.Main.TrophySettings.BombKillAmount;
            case eTrophyCount.BossKillAmount:
                return MainScript.Main.TrophySettings.BossKillAmount;
            case eTrophyCount.CrateSmashAmount:
                return MainScript.Main.TrophySettings.CrateSmashAmount;
            case eTrophyCount.BushSmashAmount:
                return MainScript.Main.TrophySettings.BushSmashAmount;
            case eTrophyCount.TabletAmount:
                return MainScript.Main.TrophySettings.TabletAmount;
            case eTrophyCount.SeaRescueCrewAmount:
                return MainScript.Main.TrophySettings.SeaRescueCrewAmount;
            case eTrophyCount.TrapAmount:
                return MainScript.Main.TrophySettings.TrapAmount;
        }

        return 0;
    }

    public void Init()
    {
        // One slot per eTrophyCount index, since Update casts each array index to eTrophyCount.
        _trophyCounters = new int[20];
    }

    public void Update()
    {
        // A counter without a trophy (eTrophy.END) also has no threshold (0), so it is skipped
        // before its count is compared.
        for (var i = 0; i < _trophyCounters.Length; i++)
        {
            var trophy = TrophyCounterToTrophy((eTrophyCount)i);
            // Example: with a KillAmount count of 3000 and a TrophySettings.KillAmount of 3000,
            // the test holds and KillCritterCountEver is awarded. It is awarded again on every
            // Update, and UnlockAchievement ignores the repeats.
            if (trophy != eTrophy.END && _trophyCounters[i] >= MaxValueForCounter((eTrophyCount)i))
                AwardTrophy(trophy);
        }
    }

    public bool AwardTrophy(eTrophy trophy)
    {
        // Only marks the achievement as pending; Steam is told on the controller's next Update
        // once its stats are valid, and the method returns true in either case.
        EASSteamController.Instance.UnlockAchievement(trophy);
        return true;
    }

    internal int GetCount(int i)
    {
        // Returns the last total copied from the controller for counter index i.
        return _trophyCounters[i];
    }
}
