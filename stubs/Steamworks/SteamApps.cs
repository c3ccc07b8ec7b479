// Stand-in for Steamworks.NET's SteamApps (Steam's ISteamApps): the game language comes from the
// GAME_STEAM_LANGUAGE setting (a Steam language name such as "english" or "german"), "english"
// when unset.
using System;

namespace Steamworks
{
	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			string language = Environment.GetEnvironmentVariable("GAME_STEAM_LANGUAGE");
			return string.IsNullOrEmpty(language) ? "english" : language;
		}
	}
}
