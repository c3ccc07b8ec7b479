/// <summary>
/// Told when a boss dies.
/// </summary>
public interface IBossDeathListener
{
	void OnDeath();
}
