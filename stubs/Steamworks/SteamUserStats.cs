// Stand-in for Steamworks.NET's SteamUserStats (Steam's ISteamUserStats): stats and achievements are
// kept for the user between runs in a file of their own, steam_user_stats.txt under
// Application.persistentDataPath: StoreStats writes it and RequestCurrentStats reads it.
// RequestCurrentStats and StoreStats answer through the UserStatsReceived_t and UserStatsStored_t
// callbacks, run by SteamManager on a later frame.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();
		private static readonly HashSet<string> s_achieved = new HashSet<string>();
		private static readonly List<string> s_unstoredAchievements = new List<string>();

		private const string FileName = "steam_user_stats.txt";

		/// <summary>The user's stored stats and achievements, read from the file (none if there is no file).</summary>
		public static bool RequestCurrentStats()
		{
			s_stats.Clear();
			s_achieved.Clear();
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (File.Exists(path))
			{
				// One a line: "stat <name> <value>" or "achievement <name>".
				foreach (string line in File.ReadAllLines(path))
				{
					string[] parts = line.Split(' ');
					int value;
					if (parts.Length == 3 && parts[0] == "stat" && int.TryParse(parts[2], out value)) s_stats[parts[1]] = value;
					else if (parts.Length == 2 && parts[0] == "achievement") s_achieved.Add(parts[1]);
				}
			}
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

		/// <summary>A stat neither set nor stored reads 0 and returns false.</summary>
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
		/// Writes the stats and achievements to the file, then posts UserStatsStored_t, and a
		/// UserAchievementStored_t for each achievement set since the last store.
		/// </summary>
		public static bool StoreStats()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> stat in s_stats) lines.Add("stat " + stat.Key + " " + stat.Value);
			foreach (string name in s_achieved) lines.Add("achievement " + name);
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, FileName), lines);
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
