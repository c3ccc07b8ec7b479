using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A fresh temp folder made the working folder and Application.persistentDataPath for one test, with a
/// cleared engine; all put back on Dispose. Tests using it belong to the "Engine" collection.
/// </summary>
class WorkingFolder : IDisposable
{
	public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly string _before = Directory.GetCurrentDirectory();

	public WorkingFolder()
	{
		Directory.CreateDirectory(Path);
		Directory.SetCurrentDirectory(Path);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path);
		EngineLoop.Reset();
	}

	public string File(string name) { return System.IO.Path.Combine(Path, name); }

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.SetCurrentDirectory(_before);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		Directory.Delete(Path, true);
	}
}
