using UnityEngine;

/// <summary>
/// Something the player can use when near it; TriggerSet picks the nearest active one and the
/// navbar shows its AcceptKey and TriangleKey prompts.
/// </summary>
public interface IPlayerTrigger
{
	string AcceptKey { get; }
	string TriangleKey { get; }
	bool IsTriangleUsed { get; }
	bool IsAcceptEnabled { get; }
	bool IsActive { get; }
	bool HasPriority { get; }
	GameObject GameObject { get; }
	Vector3 TriggerPosition { get; }
	void OnUse();
}
