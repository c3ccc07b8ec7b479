/// <summary>
/// Told when the tutorial critter spawned near the guide dies.
/// </summary>
public interface ITutorialCritterDeathListener
{
    void OnCritterDeath();
}
