// Stand-in for Steamworks.NET (the Steam client API, not available here): a Steam client that is
// running, its game language taken from the environment variable STEAM_LANGUAGE (default
// english), achievements and stats kept in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init()
		{
			return true;
		}

		public static void RunCallbacks()
		{
		}

		public static void Shutdown()
		{
		}
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			string language = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
			return string.IsNullOrEmpty(language) ? "english" : language;
		}
	}

	public static class SteamUserStats
	{
		internal static readonly HashSet<string> achieved = new HashSet<string>();
		internal static readonly HashSet<string> stored = new HashSet<string>();

		public static bool SetAchievement(string pchName)
		{
			achieved.Add(pchName);
			return true;
		}

		// Sends what was set to the (stand-in) Steam servers: it is then stored.
		public static bool StoreStats()
		{
			stored.UnionWith(achieved);
			return true;
		}

		internal static void Reset()
		{
			achieved.Clear();
			stored.Clear();
		}
	}
}
