using UnityEngine;

/// <summary>
/// The floating health bar over a crew member; Brain makes it from Menus.PrefabFloater and moves it
/// through Follower each frame.
/// </summary>
public class CrewStatusUI : MonoBehaviour
{
	public dfFollowObject Follower;
	public dfSprite HealthForeground;

	/// <summary>
	/// The crew member is gone, so the floater goes too.
	/// </summary>
	public void OnCrewDie()
	{
		Destroy(gameObject);
	}
}
