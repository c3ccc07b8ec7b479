// Stand-in for Steamworks.NET's callback dispatch (Steam's SteamAPI_RunCallbacks): results that the
// Steam stand-in posts wait in a queue until SteamManager runs them, one frame later, on every
// Callback<T> registered for their type.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	internal static class CallbackDispatcher
	{
		private static readonly Dictionary<Type, List<Action<object>>> s_registered = new Dictionary<Type, List<Action<object>>>();
		private static readonly Queue<object> s_pending = new Queue<object>();

		internal static void Register(Type type, Action<object> handler)
		{
			List<Action<object>> list;
			if (!s_registered.TryGetValue(type, out list))
			{
				list = new List<Action<object>>();
				s_registered[type] = list;
			}
			list.Add(handler);
		}

		internal static void Post(object result)
		{
			s_pending.Enqueue(result);
		}

		/// <summary>Runs the results queued before this call; results they post wait for the next run.</summary>
		internal static void RunCallbacks()
		{
			int count = s_pending.Count;
			for (int i = 0; i < count; i++)
			{
				object result = s_pending.Dequeue();
				List<Action<object>> list;
				if (!s_registered.TryGetValue(result.GetType(), out list))
				{
					continue;
				}
				foreach (Action<object> handler in list.ToArray())
				{
					handler(result);
				}
			}
		}

		/// <summary>As SteamAPI.Shutdown: registered callbacks and queued results are dropped.</summary>
		internal static void Shutdown()
		{
			s_registered.Clear();
			s_pending.Clear();
		}
	}
}
