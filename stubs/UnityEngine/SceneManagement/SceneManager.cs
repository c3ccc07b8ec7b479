// Stand-in for Unity's UnityEngine.SceneManagement namespace: src/ imports it but calls none of its members, so
// SceneManager is here only to give the namespace a type.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
