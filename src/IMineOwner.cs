/// <summary>
/// Owns mines (SporeScript); told when one is destroyed, and says whether an exploding mine is
/// destroyed or kept for reuse.
/// </summary>
public interface IMineOwner
{
	bool DestroyOnExplode { get; }
	void OnMineDestroyed(SporeScript mine);
}
