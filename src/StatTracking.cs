/*
 * Keeps four tallies of player statistics and moves counts between them at game milestones. Each
 * Track method adds to both SaveStats and SessionStats. GlobalStats grows only when a finish or
 * quit folds SaveStats into it. After each such event the global totals are written to user
 * settings as a pipe-delimited string. ApplyGlobalStatsData reads that string back, and
 * GetLiveStats combines the global and current-save totals without changing either.
 */
using UnityEngine;
using System;

public class StatTracking
{
    /// <summary>
    /// Lifetime totals, and the only tally that SaveGloballyTrackedStats writes out and
    /// ApplyGlobalStatsData restores.
    /// </summary>
    public TrackedStats GlobalStats;
    /// <summary>
    /// Counts since the last finish, quit or quit-and-continue; OnZoneFinished leaves this tally
    /// untouched.
    /// </summary>
    public TrackedStats SessionStats;
    /// <summary>
    /// Counts not yet folded into GlobalStats; each of the four On handlers empties it.
    /// </summary>
    public TrackedStats SaveStats;
    /// <summary>
    /// Scratch instance reused by GetLiveStats, so each call overwrites its contents.
    /// </summary>
    public TrackedStats LiveStats;

	public StatTracking()
	{
        GlobalStats = new TrackedStats();
        SessionStats = new TrackedStats();
        SaveStats = new TrackedStats();
        LiveStats = new TrackedStats();
	}

    public string GlobalStatAsString(eTrackedStat stats)
    {
        return GlobalStats.StatAsString(stats);
    }

    public string SessionStatAsString(eTrackedStat stats)
    {
        return SessionStats.StatAsString(stats);
    }

    public void TrackCrewRescued()
    {
        SaveStats.CrewRescued++;
        SessionStats.CrewRescued++;
    }

    public void TrackCritterKilled()
    {
        SaveStats.CrittersKilled++;
        SessionStats.CrittersKilled++;
    }

    public void TrackGameTime()
    {
        // Time.deltaTime is the duration of the last frame in seconds, so calling this once per
        // frame accumulates elapsed play time in both tallies.
        TimeSpan dT = TimeSpan.FromSeconds(Time.deltaTime);
        SaveStats.GameTime += dT;
        SessionStats.GameTime += dT;
    }

    public void TrackTime(TimeSpan ts)
    {
        SaveStats.GameTime += ts;
        SessionStats.GameTime += ts;
    }

    public void TrackXP(long amount)
    {
        SaveStats.XPGained += amount;
        SessionStats.XPGained += amount;
    }

    public void TrackCoins(long amount)
    {
        SessionStats.CoinsCollected += amount;
        SaveStats.CoinsCollected += amount;
    }

    public void TrackItemUsed()
    {
        SessionStats.ItemsUsed++;
        SaveStats.ItemsUsed++;
    }

    public void TrackPlayerDeath()
    {
        SessionStats.Deaths++;
        SaveStats.Deaths++;
    }

    public void TrackRoomDiscovered()
    {
        SessionStats.RoomsDiscovered++;
        SaveStats.RoomsDiscovered++;
    }

    public void OnGameFinished()
    {
        // SaveStats must be added to GlobalStats before it is cleared, or the run's counts are
        // lost; saving comes last so the stored string includes them.
        GlobalStats.Add(this.SaveStats);
        this.SaveStats.Clear();
        this.SessionStats.Clear();

        SaveGloballyTrackedStats();
    }

    public void OnQuit()
    {
        GlobalStats.Add(this.SaveStats);
        this.SaveStats.Clear();
        this.SessionStats.Clear();

        SaveGloballyTrackedStats();
    }

    /// <summary>
    /// Unlike OnQuit, this discards SaveStats without adding it to GlobalStats, so these counts
    /// never reach the lifetime totals; the save rewrites the unchanged global totals.
    /// </summary>
    public void OnQuitContinue()
    {
        this.SaveStats.Clear();
        this.SessionStats.Clear();

        SaveGloballyTrackedStats();
    }

    /// <summary>
    /// Folds the zone's counts into GlobalStats but keeps SessionStats, so session totals carry on
    /// across zones.
    /// </summary>
    public void OnZoneFinished()
    {
        GlobalStats.Add(this.SaveStats);
        this.SaveStats.Clear();

        SaveGloballyTrackedStats();
    }

    /// <summary>
    /// Game time is stored as whole total hours plus the minute, second and millisecond components.
    /// For example, 26 h 5 min 3 s 7 ms gives the tail 26|5|3|7, because TotalHours 26.08 floors to
    /// 26 instead of wrapping at 24 like the Hours component.
    /// </summary>
    void SaveGloballyTrackedStats()
    {
        MainScript.Main.UserSettings.StatsAsString = ToSaveString(GlobalStats.RoomsDiscovered,
                                                                  GlobalStats.CrewRescued,
                                                                  GlobalStats.XPGained,
                                                                  GlobalStats.CrittersKilled,
                                                                  GlobalStats.CoinsCollected,
                                                                  GlobalStats.ItemsUsed,
                                                                  GlobalStats.Deaths,
                                                                  (int)Math.Floor(GlobalStats.GameTime.TotalHours),
                                                                  GlobalStats.GameTime.Minutes,
                                                                  GlobalStats.GameTime.Seconds,
                                                                  GlobalStats.GameTime.Milliseconds
                                                                 );
        MainScript.Main.UserSettings.Save();
    }

    /// <summary>
    /// Joins the values with '|' in the fixed order that ApplyGlobalStatsData indexes: counters in
    /// fields 0 to 6, time in fields 7 to 10.
    /// </summary>
    internal static string ToSaveString(long rooms, long crew, long xp, long critters,
                                      long coins, long items, long deaths,
                                      long hours, long minutes, long seconds, long miliseconds)
    {
        string data =
                string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}",
                                rooms, crew, xp, critters,
                                      coins, items, deaths,
                                      hours, minutes, seconds, miliseconds);
        return data;
    }

    /// <summary>
    /// Expects at least eleven '|'-separated integer fields; fewer makes the segs index throw, and
    /// non-numeric text makes Int64.Parse throw. The session and save tallies are emptied before
    /// any parsing.
    /// </summary>
    public void ApplyGlobalStatsData(string data)
    {
        this.SessionStats.Clear();
        this.SaveStats.Clear();

        string[] segs = data.Split('|');

        // Days are zero and hours may exceed 23, which TimeSpan normalises, so 26|5|3|7 becomes 1
        // day 2 h 5 min 3 s 7 ms. The assignment goes through the GameTime setter, so the
        // 9999-hour cap applies.
        this.GlobalStats.GameTime = new TimeSpan(0,
                                                    (int) Int64.Parse(segs[7]),
                                                    (int) Int64.Parse(segs[8]),
                                                    (int) Int64.Parse(segs[9]),
                                                    (int) Int64.Parse(segs[10]));
        this.GlobalStats.RoomsDiscovered = Int64.Parse(segs[0]);
        this.GlobalStats.CrewRescued = Int64.Parse(segs[1]);
        this.GlobalStats.XPGained = Int64.Parse(segs[2]);
        this.GlobalStats.CrittersKilled = Int64.Parse(segs[3]);
        this.GlobalStats.CoinsCollected = Int64.Parse(segs[4]);
        this.GlobalStats.ItemsUsed = Int64.Parse(segs[5]);
        this.GlobalStats.Deaths = Int64.Parse(segs[6]);
    }

    /// <summary>
    /// Rebuilds LiveStats as GlobalStats plus SaveStats and returns that shared instance, so a
    /// reference kept across calls sees later changes. The sums are clamped by the TrackedStats
    /// setters.
    /// </summary>
    public TrackedStats GetLiveStats()
    {
        this.LiveStats.Clear();
        this.LiveStats.Add(this.GlobalStats);
        this.LiveStats.Add(this.SaveStats);

        return this.LiveStats;
    }
}
