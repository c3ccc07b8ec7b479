// Stand-in for Steamworks.NET's UserStatsStored_t: the answer to SteamUserStats.StoreStats.
namespace Steamworks
{
	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}
}
