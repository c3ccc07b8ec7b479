using System;
using UnityEngine;

/// <summary>
/// Runs the game as the start does: the scene that host/GameScene builds for a start mode, then
/// frames of the engine's loop, with keys held for a frame as the start's typed commands do. In a
/// fresh working folder; tests using it belong to the "Engine" collection.
/// </summary>
class GameRun : IDisposable
{
	readonly WorkingFolder _folder = new WorkingFolder();
	public MainScript Main { get; private set; }

	public GameRun(eStartUp startUp)
	{
		// As in a new run of the program: MainScript's statics start over.
		MainScript.HasPlayedSplash = false;
		MainScript.TrophyManager = null;
		Main = GameScene.Build(startUp);
	}

	/// <summary>Starts the program again in the same working folder, as its next run would.</summary>
	public void StartAgain(eStartUp startUp)
	{
		MainScript.HasPlayedSplash = false;
		MainScript.TrophyManager = null;
		Main = GameScene.Build(startUp);
	}

	/// <summary>The id of the state on top of MainScript's stack.</summary>
	public string Top { get { return Main.States.Top.IdForCompare; } }

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			EngineLoop.Step();
	}

	/// <summary>Holds the key for one frame, then runs the given frames.</summary>
	public void Press(KeyCode key, int framesAfter = 10)
	{
		Input.SetKey(key, true);
		EngineLoop.Step();
		Input.SetKey(key, false);
		Frames(framesAfter);
	}

	/// <summary>Runs frames until the condition holds; false if it never did within maxFrames.</summary>
	public bool RunUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
				return true;
			EngineLoop.Step();
		}
		return condition();
	}

	public void Dispose()
	{
		_folder.Dispose();
	}
}
