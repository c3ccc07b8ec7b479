// Stand-in for Unity's UnityEngine.Shader: numbers shader property names; there is nothing to compile or warm up.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		/// <summary>The same number for the same name for the whole run, a new one for each new name.</summary>
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id))
			{
				id = s_Ids.Count + 1;
				s_Ids[name] = id;
			}
			return id;
		}

		public static void WarmupAllShaders()
		{
		}
	}
}
