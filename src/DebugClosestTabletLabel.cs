using UnityEngine;

/// <summary>
/// Debug readout of how far the nearest placed tablet is from the player.
/// </summary>
public class DebugClosestTabletLabel : MonoBehaviour
{
	public TextMesh Label;

	private TabletScript _closest;

	public void Update()
	{
		if (Label == null || MainScript.Main.Island == null || MainScript.Main.PlayerScript == null)
		{
			return;
		}

		Vector3 player = MainScript.Main.PlayerScript.transform.position;
		float best = float.MaxValue;
		_closest = null;
		var tablets = MainScript.Main.Island.MapCache.TempTabletList;
		for (int i = 0; i < tablets.Count; ++i)
		{
			if (tablets[i] == null)
			{
				continue;
			}
			float dist = (tablets[i].transform.position - player).magnitude;
			if (dist < best)
			{
				best = dist;
				_closest = tablets[i];
			}
		}

		Label.text = _closest == null ? string.Empty : string.Format("Tablet {0:0.0}m", best);
	}

	/// <summary>
	/// Forgets the tablets of the island being left.
	/// </summary>
	public void ClearTablets()
	{
		_closest = null;
		if (Label != null)
		{
			Label.text = string.Empty;
		}
	}
}
