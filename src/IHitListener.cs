using UnityEngine;

/// <summary>
/// Receives the hits that a HitMeta collects: slashes, bullets, bombs and drain shots.
/// </summary>
public interface IHitListener
{
    /// <summary>
    /// Returns true when the hit destroyed the listener, so a slash can clean it up afterwards.
    /// </summary>
    bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType);

    void OnHitDrain();
}
