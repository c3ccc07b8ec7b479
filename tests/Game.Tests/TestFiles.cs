using System;
using System.IO;

/// <summary>Where the repository's files are, found upward from the test's output folder.</summary>
static class TestFiles
{
	public static string RepoRoot
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "src", "Game.csproj")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}
}
