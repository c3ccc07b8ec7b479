using System;
using System.Collections.Generic;
using System.Linq;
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

	/// <summary>Starts the program with Random seeded (as GAME_SEED does), so that the run repeats.</summary>
	public GameRun(eStartUp startUp, int seed = 1)
	{
		StartAgain(startUp, seed);
	}

	/// <summary>Starts the program again in the same working folder, as its next run would.</summary>
	public void StartAgain(eStartUp startUp, int seed = 1)
	{
		UnityEngine.Random.InitState(seed);
		// As in a new run of the program: MainScript's statics and the preferences in memory start over.
		MainScript.HasPlayedSplash = false;
		MainScript.TrophyManager = null;
		PlayerPrefsMock.Clear();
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

	/// <summary>In the workbench's menu, goes down to "leave island" and accepts it.</summary>
	public void ChooseLeaveIsland()
	{
		for (int i = 0; i < StateMenuWB.LeaveIsland; i++)
			Press(KeyCode.DownArrow, 2);
		Press(KeyCode.Return, 1);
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

	/// <summary>Holds the keys together for the frames, then releases them for one frame.</summary>
	public void Hold(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
			Input.SetKey(key, true);
		Frames(frames);
		foreach (KeyCode key in keys)
			Input.SetKey(key, false);
		Frames(1);
	}

	static readonly KeyCode[][] MoveKeys =
	{
		new[] { KeyCode.W }, new[] { KeyCode.S }, new[] { KeyCode.A }, new[] { KeyCode.D },
		new[] { KeyCode.W, KeyCode.A }, new[] { KeyCode.W, KeyCode.D }, new[] { KeyCode.S, KeyCode.A }, new[] { KeyCode.S, KeyCode.D },
	};

	/// <summary>
	/// Walks the hero toward the point as a player would: each frame it holds the move keys toward it
	/// (KeysToward).
	/// True once he is within reach of the point (on the ground plane), the keys released; it stops
	/// early, false, once stop (if given) holds.
	/// </summary>
	public bool WalkTo(Vector3 point, float reach, int maxFrames = 3000, Func<bool> stop = null)
	{
		return WalkTo(() => point, reach, maxFrames, stop);
	}

	/// <summary>As WalkTo a point, following the target as it moves.</summary>
	public bool WalkTo(Transform target, float reach, int maxFrames = 3000, Func<bool> stop = null)
	{
		return WalkTo(() => target.position, reach, maxFrames, stop);
	}

	/// <summary>As WalkTo a point, the point given anew each frame.</summary>
	public bool WalkTo(Func<Vector3> point, float reach, int maxFrames = 3000, Func<bool> stop = null)
	{
		Transform hero = Main.PlayerObject.transform;
		for (int i = 0; i < maxFrames; i++)
		{
			Vector3 way = point() - hero.position;
			way.y = 0f;
			if (way.magnitude <= reach || (stop != null && stop()))
				break;
			KeyCode[] best = KeysToward(point());
			foreach (KeyCode key in best)
				Input.SetKey(key, true);
			EngineLoop.Step();
			foreach (KeyCode key in best)
				Input.SetKey(key, false);
		}
		Vector3 left = point() - hero.position;
		left.y = 0f;
		return left.magnitude <= reach;
	}

	/// <summary>
	/// As WalkTo the point, from room to room through the middles of the links between them (the
	/// rooms' other sides are walled), on the fewest links from the room the hero is in to the point's.
	/// </summary>
	public bool WalkThroughRooms(Vector3 point, float reach, Func<bool> stop = null)
	{
		Dictionary<Vector2, GameObject> rooms = Main.Island.AxialToRoom;
		Func<Vector3, Vector2> roomAt = at => rooms.Keys.OrderBy(a => Vector3.Scale(rooms[a].transform.position - at, new Vector3(1f, 0f, 1f)).magnitude).First();
		Vector2 from = roomAt(Main.PlayerObject.transform.position);
		var cameFrom = new Dictionary<Vector2, Vector2> { { from, from } };
		var open = new Queue<Vector2>(new[] { from });
		while (open.Count > 0)
		{
			Vector2 room = open.Dequeue();
			for (int i = 0; i < 6; i++)
			{
				Vector2 next = room + MapGenerator.NeighourOffsets[i];
				if (rooms[room].GetComponent<HexMetadata>().LinkedHexes[i] && rooms.ContainsKey(next) && !cameFrom.ContainsKey(next))
				{
					cameFrom[next] = room;
					open.Enqueue(next);
				}
			}
		}
		var links = new List<Vector3>();
		for (Vector2 room = roomAt(point); room != from; room = cameFrom[room])
			links.Insert(0, (rooms[room].transform.position + rooms[cameFrom[room]].transform.position) * 0.5f);
		foreach (Vector3 link in links)
		{
			if (!WalkTo(link, 1f, 3000, stop))
				return false;
		}
		return WalkTo(point, reach, 3000, stop);
	}

	/// <summary>
	/// The move keys (one, or two together) whose way on screen (up moves away from the camera) is
	/// nearest the way from the hero to the point.
	/// </summary>
	public KeyCode[] KeysToward(Vector3 point)
	{
		Vector3 way = point - Main.PlayerObject.transform.position;
		way.y = 0f;
		Vector3 up = Main.CameraController.Camera.transform.forward;
		up.y = 0f;
		up.Normalize();
		Vector3 right = -Vector3.Cross(up, Vector3.up);
		KeyCode[] best = MoveKeys[0];
		float bestDot = float.MinValue;
		foreach (KeyCode[] keys in MoveKeys)
		{
			Vector3 dir = Vector3.zero;
			foreach (KeyCode key in keys)
				dir += key == KeyCode.W ? up : key == KeyCode.S ? -up : key == KeyCode.D ? right : -right;
			float dot = Vector3.Dot(dir.normalized, way.normalized);
			if (dot > bestDot)
			{
				bestDot = dot;
				best = keys;
			}
		}
		return best;
	}

	/// <summary>What the start's screen command prints now.</summary>
	public string Screen()
	{
		return Output(ScreenPrint.Print);
	}

	/// <summary>What the game printed while the action ran.</summary>
	public static string Output(Action action)
	{
		System.IO.TextWriter before = Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(before);
		}
		return output.ToString();
	}

	public void Dispose()
	{
		_folder.Dispose();
	}
}
