using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene for the start mode given as the first argument (an eStartUp name,
/// Full by default), then runs the engine's loop with no window, driven by commands typed on
/// standard input, one a line: a KeyCode name held for one frame (then released for one), a number
/// of frames to run, an
/// empty line for one frame, or quit. Prints the id of the top state each time it changes.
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

			int frames;
			KeyCode key = KeyCode.None;
			if (line.Length == 0)
			{
				frames = 1;
			}
			else if (int.TryParse(line, out frames))
			{
			}
			else if (Enum.TryParse(line, true, out key))
			{
				frames = 1;
			}
			else
			{
				Console.WriteLine("Unknown command " + line + " (a KeyCode name, a number of frames, or quit)");
				continue;
			}

			if (key != KeyCode.None)
			{
				// Held for one frame, then released for one, so that the same key typed twice makes
				// two presses.
				Input.SetKey(key, true);
				EngineLoop.Step();
				Input.SetKey(key, false);
				shownState = ShowState(shownState);
			}
			for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Step();
				shownState = ShowState(shownState);
			}
		}
		return 0;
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
