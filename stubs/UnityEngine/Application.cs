// Stand-in for Unity's UnityEngine.Application: paths, flags and Quit (which sets EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		PS4 = 25,
		XboxOne = 27,
		Switch = 32
	}

	public static class Application
	{
		/// <summary>Where saves go: $GAME_DATA_PATH if set, else IslandGame in this user's local application data.
		/// Made on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IslandGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static int loadedLevel { get; private set; }

		/// <summary>At the end of the frame, destroys the scene's objects (not those kept with DontDestroyOnLoad)
		/// and hands the level index to EngineLoop.SceneLoader.</summary>
		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			EngineLoop.RequestLevel(index);
		}

		public static void Quit() { EngineLoop.QuitRequested = true; }
	}
}
