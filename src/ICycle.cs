using UnityEngine;

/// <summary>
/// One phase of a boss fight, run by StateBossRoom as a state: it reports when it has finished and
/// is handed every hit the boss takes while it runs.
/// </summary>
public interface ICycle
{
	bool IsFinished();
	void OnHit(GameObject attacker, int damage, eHitType type);
}
