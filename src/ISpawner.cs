using UnityEngine;

/// <summary>
/// Places actors or props on the island; spawned brains keep it to find their home node and to
/// report their death.
/// </summary>
public interface ISpawner
{
    /// <summary>
    /// Runs once the island is generated.
    /// </summary>
    void Go();

    /// <summary>
    /// Runs when the player enters the spawn trigger the spawner listens to.
    /// </summary>
    void TriggerGo();

    NavNode HomeNavNode { get; }

    GameObject GameObject { get; }

    void OnDeath(GameObject go);
}
