using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: builds the scene for the start mode given as the first argument (an eStartUp name,
/// Full by default), then runs the engine's loop with no window, driven by commands typed on
/// standard input, one a line: KeyCode names joined by + held together for a number of frames
/// (one if none is given; then released for one), a number of frames to run, an empty line for
/// one frame, screen (what the screen would show, see ScreenPrint), or quit. Prints the id of the
/// top state each time it changes. GAME_SEED, when set, seeds Random before the scene is built.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		eStartUp startUp = eStartUp.Full;
		if (args.Length > 0 && !Enum.TryParse(args[0], true, out startUp))
		{
			Console.Error.WriteLine("Unknown start mode " + args[0] + ". Modes: " + string.Join(", ", Enum.GetNames(typeof(eStartUp))));
			return 1;
		}

		int seed;
		if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed))
		{
			UnityEngine.Random.InitState(seed);
		}

		GameScene.Build(startUp);
		// Application.LoadLevel (MainScript.Reset) loads the game scene again.
		EngineLoop.SceneLoader = level => GameScene.Create(startUp, null);

		string shownState = null;
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
			{
				break;
			}
			if (line == "screen")
			{
				ScreenPrint.Print();
				continue;
			}

			int frames;
			List<KeyCode> keys = new List<KeyCode>();
			if (line.Length == 0)
			{
				frames = 1;
			}
			else if (int.TryParse(line, out frames))
			{
			}
			else if (!ParseKeys(line, keys, out frames))
			{
				Console.WriteLine("Unknown command " + line + " (keys such as W, W+Space or W 60, a number of frames, screen, or quit)");
				continue;
			}

			if (keys.Count > 0)
			{
				// Held for the frames given, then released for one, so that the same keys typed
				// twice make two presses.
				foreach (KeyCode key in keys) Input.SetKey(key, true);
				for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
				{
					EngineLoop.Step();
					shownState = ShowState(shownState);
				}
				foreach (KeyCode key in keys) Input.SetKey(key, false);
				frames = 1;
			}
			for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Step();
				shownState = ShowState(shownState);
			}
		}
		return 0;
	}

	/// <summary>"A+B 30": KeyCode names joined by +, then an optional number of frames (1 if none).</summary>
	static bool ParseKeys(string line, List<KeyCode> keys, out int frames)
	{
		frames = 1;
		string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length > 2 || (parts.Length == 2 && (!int.TryParse(parts[1], out frames) || frames < 1)))
		{
			return false;
		}
		foreach (string name in parts[0].Split('+'))
		{
			KeyCode key;
			if (int.TryParse(name, out _) || !Enum.TryParse(name, true, out key) || key == KeyCode.None)
			{
				return false;
			}
			keys.Add(key);
		}
		return true;
	}

	static string ShowState(string shown)
	{
		MainScript main = MainScript.Main;
		if (main == null || main.States == null)
		{
			return shown;
		}
		string id = main.States.Top.IdForCompare;
		if (id != shown)
		{
			Console.WriteLine("[state] " + id);
		}
		return id;
	}
}
