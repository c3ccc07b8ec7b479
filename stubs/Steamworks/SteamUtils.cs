// Stand-in for Steamworks.NET's SteamUtils (Steam's ISteamUtils): there is no Steam app behind this
// run, so the app id is 0, Steam's invalid app id, and only serves to match callbacks to the game.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static uint GetAppID()
		{
			return 0;
		}
	}
}
