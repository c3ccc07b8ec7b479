/*
 * Connects the game to Steam user stats and achievements and keeps local copies in m_Stats and
 * m_Achievements. Awake publishes Instance and picks a language from Steam, and OnEnable registers
 * the callbacks. Update requests the current stats once. After OnUserStatsReceived loads them and
 * sets m_bStatsValid, each frame turns pending unlocks into SetAchievement calls and, while
 * m_bStoreStats is set, writes every stat and calls StoreStats. A successful store, or a load,
 * sends stat totals to TrophyManager through CheckForCounterAchievements. TrophyManager then calls
 * UnlockAchievement, which only marks the achievement for the next Update.
 */
using UnityEngine;
using Steamworks;

public class EASSteamController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake whether or not Steam is initialised, so TrophyManager can always forward
    /// counters here; with several instances, the last one to wake wins.
    /// </summary>
    public static EASSteamController Instance;
    public GameObject OverlayTestObject;
    /// <summary>
    /// Stays EN_US when Steam is not initialised or reports a language that the switch in Awake
    /// does not list.
    /// </summary>
    public eLanguage Language = eLanguage.EN_US;
    /// <summary>
    /// Keeps this placeholder until Awake reads the lowercased language name from Steam.
    /// </summary>
    public string LanguageAsString = "NOTHING YET";

    // Game ID
    private CGameID m_GameID;

    /// <summary>
    /// The member order is the index into m_Stats that StatToString uses.
    /// </summary>
    enum eStatOrder
    {
        TreasureCounter,
        TrapAmount,
        ShakeTreeAmount,
        BushSmashAmount,
        HireAmount,
        MapAmount,
        DashKillAmount,
        DieAmount,
        GunKillAmount,
        KillAmount,
        BossKillAmount,
        TabletAmount,
        BombKillAmount,
        SpinKillAmount,
        HaloReviveAmount,
        UseItemAmount,
        GoldAmount,
        CrateSmashAmount,
        XPAmount,
        SeaRescueCrewAmount,
    };

    /// <summary>
    /// Local copy of one Steam integer stat; Id is the stat's Steam name, and Amount is 0 until the
    /// stats are loaded.
    /// </summary>
    private class Stat_t
    {
        public string Id;
        public int Amount;

        public Stat_t(string id)
        {
            this.Id = id;
            this.Amount = 0;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Id, Amount);
        }
    };

    /// <summary>
    /// Indexed by (int)eStatOrder in StatToString, so both must list the stats in the same order;
    /// for example, eStatOrder.TrapAmount is 1 and gives "TrapAmount".
    /// </summary>
    private Stat_t[] m_Stats = new Stat_t[]
    {
        new Stat_t("TreasureCounter"),          // TreasureCounter  
        new Stat_t("TrapAmount"),               // TrapAmount       
        new Stat_t("ShakeTreeAmount"),          // ShakeTreeAmount  
        new Stat_t("BushSmashAmount"),          // BushSmashAmount  
        new Stat_t("HireAmount"),               // HireAmount       
        new Stat_t("MapAmount"),                // MapAmount        
        new Stat_t("DashKillAmount"),           // DashKillAmount   
        new Stat_t("DieAmount"),                // DieAmount        
        new Stat_t("GunKillAmount"),            // GunKillAmount    
        new Stat_t("KillAmount"),               // KillAmount       

        new Stat_t("BossKillAmount"),           // BossKillAmount   
        new Stat_t("TabletAmount"),             // TabletAmount     
        new Stat_t("BombKillAmount"),           // BombKillAmount   
        new Stat_t("SpinKillAmount"),           // SpinKillAmount   
        new Stat_t("HaloReviveAmount"),         // HaloReviveAmount 
        new Stat_t("UseItemAmount"),            // UseItemAmount    
        new Stat_t("GoldAmount"),               // GoldAmount       
        new Stat_t("CrateSmashAmount"),         // CrateSmashAmount 
        new Stat_t("XPAmount"),                 // XPAmount         
        new Stat_t("SeaRescueCrewAmount"),      // SeaRescueCrewAmount           
    };

    /// <summary>
    /// One achievement's local state: m_TryToAchieve marks a pending unlock that Update has not
    /// sent yet, and m_bAchieved means Steam already has it or it has been sent.
    /// </summary>
    private class Achievement_t
    {
        /// <summary>
        /// The constructor indexes this table by (int)eTrophy, so the entries must stay in the
        /// enum's order.
        /// </summary>
        public static string[] TrophyToId =
        {
            "CompleteTutorial",
            "SkipTutorial",
            "FindMachete",

            "FirstIslandDie",
            "HaloReviveCountEver",
            "DieCountEver",

            "HireCountEver",
            "FullParty",
            "FullReviveParty",

            "GoldCountEver",
            "XPCountEver",
            "BuildBridge",

            "DigHole",
            "PickChest",
            "MapRoomsCountEver",

            "UseItemCountEver",
            "ShakeTree",
            "ShakeTreeCountEver",

            "KillCritterCountEver",
            "SpinKillCritterCountEver",
            "DashKillCritterCountEver",

            "GunKillCritterCountEver",
            "BombKillCritterCountEver",
            "BossKill",

            "BossKillCountEver",
            "BezerkKillCountStreak",
            "SmashCrateCountEver",

            "SmashBushCountEver",
            "AllUpgradeSession",
            "AllHealthUpdates",

            "AllStaminaUpgrades",
            "CompleteZone1",
            "CompleteZone2",

            "CompleteZone3",
            "CompleteZone4",
            "CompleteGame",

            "CompleteGameTimed",
            "CompleteGameNoCrew",
            "CompleteGameNoUpgrades",

            "CompleteGameNoUseItem",
            "DeliverTabletCountEver",
            "TabletHighRoller",

            "GottaCatchEmAll",
            "TrapTripperCountEver",
            "TreasureHunter",

            "SeaRescueCrewCountEver",
            "END"
        };
        /// <summary>
        /// The eTrophy member's name, passed to Steam as the achievement name in GetAchievement and
        /// SetAchievement.
        /// </summary>
        public string Id { get { return m_eAchievementID.ToString(); } }

        public eTrophy m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;
        public bool m_TryToAchieve;
        /// <summary>
        /// Holds the constructor's second argument and is -1 when that argument is omitted.
        /// </summary>
        public int LockAmount = -1;

        public Achievement_t(eTrophy achievementID, int lockAmount = -1)
        {
            m_eAchievementID = achievementID;
            m_strName = TrophyToId[(int)achievementID];
            m_strDescription = string.Empty;
            m_bAchieved = false;
            m_TryToAchieve = false;
            LockAmount = lockAmount;
        }
    };
    /// <summary>
    /// UnlockAchievement indexes this array by (int)eTrophy, so it needs exactly one entry per
    /// trophy, in enum order.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] 
    {
        new Achievement_t(eTrophy.CompleteTutorial),
        new Achievement_t(eTrophy.SkipTutorial),
        new Achievement_t(eTrophy.FindMachete),
        new Achievement_t(eTrophy.FirstIslandDie),
        new Achievement_t(eTrophy.HaloReviveCountEver, 50),
        new Achievement_t(eTrophy.DieCountEver, 50),
        new Achievement_t(eTrophy.HireCountEver, 100),
        new Achievement_t(eTrophy.FullParty),
        new Achievement_t(eTrophy.FullReviveParty),
        new Achievement_t(eTrophy.GoldCountEver, 10000),
        new Achievement_t(eTrophy.XPCountEver, 50000),
        new Achievement_t(eTrophy.BuildBridge),
        new Achievement_t(eTrophy.DigHole),
        new Achievement_t(eTrophy.PickChest),
        new Achievement_t(eTrophy.MapRoomsCountEver, 1000),
        new Achievement_t(eTrophy.UseItemCountEver, 100),
        new Achievement_t(eTrophy.ShakeTree),
        new Achievement_t(eTrophy.ShakeTreeCountEver, 50),
        new Achievement_t(eTrophy.KillCritterCountEver, 3000),
        new Achievement_t(eTrophy.SpinKillCritterCountEver, 100),
        new Achievement_t(eTrophy.DashKillCritterCountEver, 100),
        new Achievement_t(eTrophy.GunKillCritterCountEver, 25),
        new Achievement_t(eTrophy.BombKillCritterCountEver, 50),
        new Achievement_t(eTrophy.BossKill),
        new Achievement_t(eTrophy.BossKillCountEver, 20),
        new Achievement_t(eTrophy.BezerkKillCountStreak),
        new Achievement_t(eTrophy.SmashCrateCountEver, 5000),
        new Achievement_t(eTrophy.SmashBushCountEver, 5000),
        new Achievement_t(eTrophy.AllUpgradeSession),
        new Achievement_t(eTrophy.AllHealthUpdates),
        new Achievement_t(eTrophy.AllStaminaUpgrades),
        new Achievement_t(eTrophy.CompleteZone1),
        new Achievement_t(eTrophy.CompleteZone2),
        new Achievement_t(eTrophy.CompleteZone3),
        new Achievement_t(eTrophy.CompleteZone4),
        new Achievement_t(eTrophy.CompleteGame),
        new Achievement_t(eTrophy.CompleteGameTimed),
        new Achievement_t(eTrophy.CompleteGameNoCrew),
        new Achievement_t(eTrophy.CompleteGameNoUpgrades),
        new Achievement_t(eTrophy.CompleteGameNoUseItem),
        new Achievement_t(eTrophy.DeliverTabletCountEver, 100),
        new Achievement_t(eTrophy.TabletHighRoller),
        new Achievement_t(eTrophy.GottaCatchEmAll),
        new Achievement_t(eTrophy.TrapTripperCountEver, 100),
        new Achievement_t(eTrophy.TreasureHunter, 18),
        new Achievement_t(eTrophy.SeaRescueCrewCountEver, 10),
    };

    /// <summary>
    /// Set once RequestCurrentStats succeeds; while it stays false, Update asks again every frame.
    /// </summary>
    private bool m_bRequestedStats;
    /// <summary>
    /// Set only by a successful, matching OnUserStatsReceived; until then Update neither unlocks
    /// nor stores.
    /// </summary>
    private bool m_bStatsValid;
    /// <summary>
    /// Set by any stat change or unlock, and cleared only when StoreStats succeeds, so a failed
    /// store is retried on the next frame.
    /// </summary>
    private bool m_bStoreStats;
    
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    private void Awake()
    {
        Instance = this;
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            print(name);
            var steamLang = SteamApps.GetCurrentGameLanguage();
            // Lowercased so that the case-sensitive switch below matches regardless of how Steam
            // capitalises the name.
            steamLang = steamLang.ToLowerInvariant();
            LanguageAsString = steamLang;
            print (steamLang);
            switch(steamLang)
            {
                    case "brazilian":
                        Language = eLanguage.PT_BR;
                        break;
                    case "french":
                        Language = eLanguage.FR_FR;
                        break;
                    case "german":
                        Language = eLanguage.DE_DE;
                        break;
                    case "italian":
                        Language = eLanguage.IT_IT;
                        break;
                    case "japanese":
                        Language = eLanguage.JA_JP;
                        break;
                    case "polish":
                        Language = eLanguage.PL_PL;
                        break;
                    case "portuguese":
                        Language = eLanguage.PT_PT;
                        break;
                    case "schinese":
                        Language = eLanguage.ZH_CH;
                        break;
                    case "spanish":
                        Language = eLanguage.ES_ES;
                        break;
                    case "russian":
                        Language = eLanguage.RU_RU;
                        break;
                    default:
                        Language = eLanguage.EN_US;
                        break;
                }
            }
    }

    private void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            // Cache the GameID for use in the Callbacks
            m_GameID = new CGameID(SteamUtils.GetAppID());

            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

            // These need to be reset to get the stats upon an Assembly reload in the Editor.
            m_bRequestedStats = false;
            // Clearing both flags makes Update request the stats again and hold back unlocks and
            // stores until they arrive.
            m_bStatsValid = false;
        }
    }

    private void OnAchievementStored(UserAchievementStored_t param)
    {
        print("Achievement Stored");
    }

    private void OnUserStatsStored(UserStatsStored_t param)
    {
        // Stats callbacks are global, so a result for another game ID is ignored.
        if ((ulong)m_GameID == param.m_nGameID)
        {
            if (param.m_eResult == EResult.k_EResultOK)
            {
                // Hands the stored counts to TrophyManager after a successful store.
                CheckForCounterAchievements();
            }
            else if (param.m_eResult == EResult.k_EResultInvalidParam)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // The fake callback must carry OK and this game's ID, otherwise
                // OnUserStatsReceived's checks would return before reloading.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                print("StoreStats - failed, " + param.m_eResult);
            }
        }
    }

    private void OnUserStatsReceived(UserStatsReceived_t param)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // Ensure that it's for our game as the callback is global
        if ((ulong)m_GameID != param.m_nGameID)
        {
            return;
        }

        if (param.m_eResult != EResult.k_EResultOK)
        {
            print("RequestStats - failed, " + param.m_eResult);
            return;
        }

        // Set before loading because Update only acts once this flag is true; any pending unlocks
        // and stores go out on the next frame.
        m_bStatsValid = true;

        // Load achievements
        foreach (Achievement_t ach in m_Achievements)
        {
            // Writes Steam's unlocked state straight into m_bAchieved, which stops Update from
            // sending achievements the player already has.
            bool ret = SteamUserStats.GetAchievement(ach.Id, out ach.m_bAchieved);
        }

        int statVal;
        foreach (Stat_t stat in m_Stats)
        {
            // Replaces each local Amount with Steam's value, which discards any increments made
            // before the stats arrived.
            bool ret = SteamUserStats.GetStat(stat.Id, out statVal);
            stat.Amount = statVal;
        }

        // Sends the loaded totals to TrophyManager, so thresholds reached in earlier sessions can
        // unlock on its next Update.
        CheckForCounterAchievements();
        print("User stats recieved");
    }

    private void CheckForCounterAchievements()
    {
        // Each counter's count, read from the stat it is kept in, goes to TrophyManager, whose Update
        // awards the trophies that reached their thresholds.
        var counters = new int[System.Enum.GetValues(typeof(eTrophyCount)).Length];
        // Each index i is read as an eTrophyCount value. A counter whose CounterToStatName returns
        // null matches no stat and stays 0; for example, TreasureAmount takes the
        // "TreasureCounter" stat's Amount.
        for (var i = 0; i < counters.Length; i++)
        {
            var statName = CounterToStatName((eTrophyCount)i);
            foreach (Stat_t stat in m_Stats)
            {
                if (stat.Id == statName)
                    counters[i] = stat.Amount;
            }
        }
        MainScript.TrophyManager.ApplyTrophyCounterData(counters);
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t param)
    {
        if (SteamManager.Initialized)
        {
            // m_bActive is nonzero while the Steam overlay is showing, and the test object mirrors
            // that state.
            bool bOverlayOn = (param.m_bActive != 0);
            OverlayTestObject.SetActive(bOverlayOn);
        }
    }

    private void Update()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (!m_bRequestedStats)
        {
            // Is Steam loaded? If not we can't get stats.
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }
            
            // Load stats and achievements
            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // Storing the result means a failed request is retried on the next frame.
            m_bRequestedStats = bSuccess;
        }

        // Pending unlocks and stat changes wait here until the stats have loaded, because loading
        // would overwrite them.
        if (!m_bStatsValid)
        {
            return;
        }

        // Evaluate achievements
        foreach (var achievement in m_Achievements)
        {
            // Achieved entries are skipped, so each unlock is sent to Steam once per session.
            if (achievement.m_bAchieved)
                continue;

            if (achievement.m_TryToAchieve)
            {
                TellSteamToUnlock(achievement);
            }
        }

        if (m_bStoreStats)
        {
            foreach (Stat_t stat in m_Stats)
            {
                // Writes every stat, not only the changed ones, before the single StoreStats call.
                SteamUserStats.SetStat(stat.Id, stat.Amount);
            }

            // Store stats in the Steam database
            bool bSuccess = SteamUserStats.StoreStats();
            // A successful store later raises UserStatsStored, which reaches OnUserStatsStored and
            // refreshes TrophyManager's counters.
            m_bStoreStats = !bSuccess;
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Unlock an achievement
    //-----------------------------------------------------------------------------
    private void TellSteamToUnlock(Achievement_t achievement)
    {
        // Marked first so the loop in Update skips this achievement from now on.
        achievement.m_bAchieved = true;

        SteamUserStats.SetAchievement(achievement.Id);
    
        // Because the store block in Update runs after the unlock loop, the unlock is committed in
        // the same frame.
        m_bStoreStats = true;
    }

    public void UnlockAchievement(eTrophy t)
    {
        // TrophyManager.Update calls this every frame while a counter stays at or above its
        // threshold, so repeat calls return here without logging or changing anything.
        if (m_Achievements[(int)t].m_TryToAchieve || m_Achievements[(int)t].m_bAchieved)
            return;

        print("UNLOCKING T: " + t);
        m_Achievements[(int)t].m_TryToAchieve = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: Set some global stats
    //-----------------------------------------------------------------------------
    public void UpdateStat(string name, int newValue)
    {
        // Linear search by Steam stat name. The value replaces Amount rather than adding to it; an
        // unknown name only logs a warning.
        for(var i = 0; i < m_Stats.Length; i++)
        {
            if(m_Stats[i].Id == name)
            {
                m_Stats[i].Amount = newValue;
                m_bStoreStats = true;
                return;
            }
        }

        Debug.LogWarning("Couldnt find stat:" + name);
    }

    public void IncrementCounter(eTrophyCount counter, int amount)
    {

        // Counters with no matching stat (null) leave without changing anything.
        var statName = CounterToStatName(counter);
        // The amount is added to the local stat and marked for storing. TrophyManager only sees
        // the new total after the next successful StoreStats triggers CheckForCounterAchievements.
        if (statName == null)
            return;

        for (var i = 0; i < m_Stats.Length; i++)
        {
            if (m_Stats[i].Id == statName)
            {
                m_Stats[i].Amount += amount;
                m_bStoreStats = true;
                return;
            }
        }

        Debug.LogWarning("Couldnt find stat:" + statName);
    }

    /// <summary>
    /// The id of the stat that keeps each counter; null for a counter that has none.
    /// </summary>
    private string CounterToStatName(eTrophyCount counter)
    {
        // Every listed case overwrites this empty string, and unlisted counters return null.
        var statName = string.Empty;
        switch (counter)
        {
            case eTrophyCount.BombKillAmount:
                statName = StatToString(eStatOrder.BombKillAmount);
                break;
            case eTrophyCount.BossKillAmount:
                statName = StatToString(eStatOrder.BossKillAmount);
                break;
            case eTrophyCount.BushSmashAmount:
                statName = StatToString(eStatOrder.BushSmashAmount);
                break;
            case eTrophyCount.CrateSmashAmount:
                statName = StatToString(eStatOrder.CrateSmashAmount);
                break;
            case eTrophyCount.DashKillAmount:
                statName = StatToString(eStatOrder.DashKillAmount);
                break;
            case eTrophyCount.DieAmount:
                statName = StatToString(eStatOrder.DieAmount);
                break;
            case eTrophyCount.GoldAmount:
                statName = StatToString(eStatOrder.GoldAmount);
                break;
            case eTrophyCount.GunKillAmount:
                statName = StatToString(eStatOrder.GunKillAmount);
                break;
            case eTrophyCount.HaloReviveAmount:
                statName = StatToString(eStatOrder.HaloReviveAmount);
                break;
            case eTrophyCount.HireAmount:
                statName = StatToString(eStatOrder.HireAmount);
                break;
            case eTrophyCount.KillAmount:
                statName = StatToString(eStatOrder.KillAmount);
                break;
            case eTrophyCount.MapAmount:
                statName = StatToString(eStatOrder.MapAmount);
                break;
            case eTrophyCount.SeaRescueCrewAmount:
                statName = StatToString(eStatOrder.SeaRescueCrewAmount);
                break;
            case eTrophyCount.ShakeTreeAmount:
                statName = StatToString(eStatOrder.ShakeTreeAmount);
                break;
            case eTrophyCount.SpinKillAmount:
                statName = StatToString(eStatOrder.SpinKillAmount);
                break;
            case eTrophyCount.TabletAmount:
                statName = StatToString(eStatOrder.TabletAmount);
                break;
            case eTrophyCount.TrapAmount:
                statName = StatToString(eStatOrder.TrapAmount);
                break;
            // The one counter whose stat has a different name: TreasureAmount is kept in
            // "TreasureCounter".
            case eTrophyCount.TreasureAmount:
                statName = StatToString(eStatOrder.TreasureCounter);
                break;
            case eTrophyCount.UseItemAmount:
                statName = StatToString(eStatOrder.UseItemAmount);
                break;
            case eTrophyCount.XPAmount:
                statName = StatToString(eStatOrder.XPAmount);
                break;
            default:
                return null;
        }

        return statName;
    }

    private string StatToString(eStatOrder id)
    {
        // Reads the name by position, which relies on m_Stats following eStatOrder.
        return m_Stats[(int)id].Id;
    }
}
