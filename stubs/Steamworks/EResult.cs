// Stand-in for Steamworks.NET's EResult (Steam's result codes), with the codes the game reads, at
// Steam's values.
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8,
	}
}
