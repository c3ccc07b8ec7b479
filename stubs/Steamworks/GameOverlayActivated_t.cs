// Stand-in for Steamworks.NET's GameOverlayActivated_t. There is no Steam overlay in this run, so the
// stand-in never posts it.
namespace Steamworks
{
	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}
}
