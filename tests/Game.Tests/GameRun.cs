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

	/// <summary>
	/// Walks the hero to within reach of a point as a player would: each step holds the movement
	/// keys (one or two of W, A, S, D, which move along the camera's view) that lead most nearly
	/// toward it. False if he did not get there within maxFrames.
	/// </summary>
	public bool WalkTo(Func<Vector3> target, float reach, int maxFrames = 3000)
	{
		Transform hero = Main.PlayerObject.transform;
		Transform view = Main.CameraController.Camera.transform;
		KeyCode[][] moves =
		{
			new[] { KeyCode.W }, new[] { KeyCode.S }, new[] { KeyCode.A }, new[] { KeyCode.D },
			new[] { KeyCode.W, KeyCode.A }, new[] { KeyCode.W, KeyCode.D }, new[] { KeyCode.S, KeyCode.A }, new[] { KeyCode.S, KeyCode.D },
		};
		for (int frames = 0; frames < maxFrames; frames += 10)
		{
			Vector3 to = target() - hero.position;
			to.y = 0f;
			if (to.magnitude <= reach)
				return true;
			Vector3 forward = new Vector3(view.forward.x, 0f, view.forward.z).normalized;
			Vector3 right = new Vector3(view.right.x, 0f, view.right.z).normalized;
			KeyCode[] best = null;
			float bestDot = float.MinValue;
			foreach (KeyCode[] move in moves)
			{
				Vector3 way = Vector3.zero;
				foreach (KeyCode key in move)
					way += key == KeyCode.W ? forward : key == KeyCode.S ? -forward : key == KeyCode.D ? right : -right;
				float dot = Vector3.Dot(way.normalized, to.normalized);
				if (dot > bestDot)
				{
					bestDot = dot;
					best = move;
				}
			}
			foreach (KeyCode key in best)
				Input.SetKey(key, true);
			Frames(10);
			foreach (KeyCode key in best)
				Input.SetKey(key, false);
		}
		return false;
	}

	/// <summary>What the start's screen command prints now.</summary>
	public string Screen()
	{
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter text = new System.IO.StringWriter();
		Console.SetOut(text);
		try
		{
			ScreenPrint.Print();
		}
		finally
		{
			Console.SetOut(console);
		}
		return text.ToString();
	}

	public void Dispose()
	{
		_folder.Dispose();
	}
}
