// Stand-in for Steamworks.NET's UserAchievementStored_t: posted by SteamUserStats.StoreStats for each
// achievement it stores.
namespace Steamworks
{
	public struct UserAchievementStored_t
	{
	}
}
