using System.IO;
using System.Runtime.CompilerServices;

/// <summary>Where the repository's files are, found from this source file's own path.</summary>
static class TestFiles
{
	public static string RepoRoot { get { return Root(); } }

	static string Root([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", ".."));
	}
}

/// <summary>Calls the game's internal static methods, which the test assembly cannot see.</summary>
static class Internal
{
	public static object Call(System.Type type, string method, params object[] args) { return Invoke(type, null, method, args); }

	public static object CallOn(object target, string method, params object[] args) { return Invoke(target.GetType(), target, method, args); }

	static object Invoke(System.Type type, object target, string method, object[] args)
	{
		try
		{
			return type.GetMethod(method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(target, args);
		}
		catch (System.Reflection.TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}
}
