/// <summary>
/// Marks a listener of the player's inventory; nothing in the game calls through it.
/// </summary>
public interface IInvListener
{
}
