// Stand-in for Steamworks.NET's Callback<T>: registers a handler that SteamManager's Update calls
// with each result of type T the Steam stand-in posts.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate m_Func;

		private Callback(DispatchDelegate func)
		{
			m_Func = func;
			CallbackDispatcher.Register(typeof(T), result => m_Func((T)result));
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}
	}
}
