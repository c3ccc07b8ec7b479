// Stand-in for Steamworks.NET's SteamFriends (Steam's ISteamFriends): the persona name comes from the
// GAME_STEAM_PERSONA setting, "Player" when unset.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			string name = Environment.GetEnvironmentVariable("GAME_STEAM_PERSONA");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}
}
