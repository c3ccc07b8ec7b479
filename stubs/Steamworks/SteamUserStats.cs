// Stand-in for Steamworks.NET's SteamUserStats (Steam's ISteamUserStats): stats and achievements are
// kept in memory for this run only. RequestCurrentStats and StoreStats answer through the
// UserStatsReceived_t and UserStatsStored_t callbacks, run by SteamManager on a later frame.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
		private static readonly HashSet<string> s_achieved = new HashSet<string>();
		private static readonly List<string> s_unstoredAchievements = new List<string>();

		public static bool RequestCurrentStats()
		{
			UserStatsReceived_t result = new UserStatsReceived_t();
			result.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
			result.m_eResult = EResult.k_EResultOK;
			CallbackDispatcher.Post(result);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = s_achieved.Contains(pchName);
			return true;
		}

		/// <summary>A stat never set in this run reads 0 and returns false.</summary>
		public static bool GetStat(string pchName, out int pData)
		{
			return s_stats.TryGetValue(pchName, out pData);
		}

		public static bool SetStat(string pchName, int nData)
		{
			s_stats[pchName] = nData;
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (s_achieved.Add(pchName))
			{
				s_unstoredAchievements.Add(pchName);
			}
			return true;
		}

		/// <summary>
		/// Posts UserStatsStored_t, and a UserAchievementStored_t for each achievement set since the
		/// last store.
		/// </summary>
		public static bool StoreStats()
		{
			ulong gameId = (ulong)new CGameID(SteamUtils.GetAppID());
			UserStatsStored_t stored = new UserStatsStored_t();
			stored.m_nGameID = gameId;
			stored.m_eResult = EResult.k_EResultOK;
			CallbackDispatcher.Post(stored);
			foreach (string name in s_unstoredAchievements)
			{
				CallbackDispatcher.Post(new UserAchievementStored_t());
			}
			s_unstoredAchievements.Clear();
			return true;
		}
	}
}
