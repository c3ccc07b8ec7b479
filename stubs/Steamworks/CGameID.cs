// Stand-in for Steamworks.NET's CGameID: a game id built from an app id.
namespace Steamworks
{
	public struct CGameID
	{
		private ulong m_GameID;

		public CGameID(uint nAppID)
		{
			m_GameID = nAppID;
		}

		public static explicit operator ulong(CGameID that)
		{
			return that.m_GameID;
		}
	}
}
