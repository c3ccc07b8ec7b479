// Stand-in for XWeaponTrail, the weapon trail effect of a bought Unity asset: no trail is drawn; the
// component is only switched on and off (Behaviour.enabled) as the game shows and hides the trail.
using UnityEngine;

public class XWeaponTrail : MonoBehaviour
{
	/// <summary>Sets the trail up for a new swing; with nothing drawn there is nothing to set up.</summary>
	public void Init()
	{
	}

	public void Activate()
	{
		enabled = true;
	}

	public void Deactivate()
	{
		enabled = false;
	}

	/// <summary>Ends the trail with a fade; nothing is drawn, so it ends at once.</summary>
	public void StopSmoothly()
	{
		enabled = false;
	}
}
