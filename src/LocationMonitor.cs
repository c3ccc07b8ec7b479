using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each registered ApproachRadius listed as an occupant of the nav node it stands in, so
/// neighbours can be found through NavNode.GetOccupants. Moving ones are re-placed every
/// ManualUpdate; static ones only until they have a node. Each ManualUpdate also gives every
/// tracked creature its distance from the hero (StatsParent.DistanceToPlayer).
/// </summary>
public class LocationMonitor : MonoBehaviour
{
	private List<ApproachRadius> _tracked = new List<ApproachRadius>();

	public void Register(ApproachRadius approach)
	{
		if (!_tracked.Contains(approach))
		{
			_tracked.Add(approach);
		}
	}

	public void Deregister(ApproachRadius approach)
	{
		_tracked.Remove(approach);
		if (approach != null && approach.NavNode != null)
		{
			approach.NavNode.Remove(approach);
			approach.NavNode = null;
		}
	}

	public void ManualUpdate()
	{
		// The nav nodes are collected when an island finishes generating; until then there is
		// nothing to place on.
		NavManager nav = MainScript.Main.NavManager;
		if (nav == null || !MainScript.Main.GenerationFinished)
		{
			return;
		}

		for (int i = _tracked.Count - 1; i >= 0; --i)
		{
			ApproachRadius approach = _tracked[i];
			if (approach == null)
			{
				_tracked.RemoveAt(i);
				continue;
			}
			StatsParent stats = approach.GetComponent<StatsParent>();
			if (stats != null)
			{
				stats.DistanceToPlayer = (approach.transform.position - MainScript.Main.PlayerScript.transform.position).magnitude;
			}
			if (approach.Static && approach.NavNode != null)
			{
				continue;
			}

			NavNode node = nav.FindNode(approach.transform.position, true);
			if (node == approach.NavNode)
			{
				continue;
			}
			if (approach.NavNode != null)
			{
				approach.NavNode.Remove(approach);
			}
			if (node != null)
			{
				node.Add(approach);
			}
			approach.NavNode = node;
		}
	}
}
