/*
 * Builds and queries a navigation graph of circular NavNode areas. AnnotateNodes caches every
 * NavNode, resets their links and joins each pair whose circles overlap on the XZ plane, storing
 * the shared chord as an Edge; FindPath reads that cached graph, so it must run afterwards.
 * FindPath finds the start and end nodes, runs A* with FindNeighbours and CostHeuristic, lays a
 * raw route through edge centres, then straightens it by pulling points onto lines that cross as
 * many consecutive edges as possible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NavManager : MonoBehaviour
{
	private NavNode[] _allNodes;

	public NavManagerDebug DebugViz = NavManagerDebug.None;

	AStarImproved<NodeMeta> AStar = new AStarImproved<NodeMeta>(FindNeighbours, CostHeuristic);

	public void AnnotateNodes()
	{
		// Data & Caching
		_allNodes = FindObjectsOfType<NavNode>();
		// Resetting first keeps a repeated call from appending the same links again on top of old
		// ones.
		ClearNodes(_allNodes);

		// Do it at run time
		for (int i = 0; i < _allNodes.Length; i++)
		{
			NavNode node1 = _allNodes[i];
			// Starting at i + 1 visits each unordered pair once; both nodes then get the same Edge
			// instance.
			for (int j = i + 1; j < _allNodes.Length; j++)
			{
				NavNode node2 = _allNodes[j];

				Vector3 pos1 = node1.transform.position;
				Vector3 pos2 = node2.transform.position;

				float xi, yi, xi_prime, yi_prime;
				bool foundPoints = GeoUtil.calc_power_line(pos1.x, pos1.z, node1.Radius,
															  pos2.x, pos2.z, node2.Radius,
															out xi, out yi,
															out xi_prime, out yi_prime);

				// Easier to work with only one edge, and enables us to always know the direction to the neighbour.
				if (foundPoints)
				{
					// The chord's 2D points become X/Z, all at node2's height; NeighbourDistance
					// is the full 3D centre-to-centre distance. Each NodeMeta holds at most
					// MaxNeighbours links.
					Edge e = new Edge(xi, yi, xi_prime, yi_prime, node2.transform.position.y);
					e.NeighbourDistance = (node1.transform.position - node2.transform.position).magnitude;
					node1.AddNeighbour(node2, e);
					node2.AddNeighbour(node1, e);
				}
			}
		}
	}

	public void ClearNodes(NavNode[] waypointList)
	{
		foreach (NavNode w in waypointList)
			w.Metadata.Reset();
	}

	public void ClearNodes()
	{
		NavNode[] waypointList = FindObjectsOfType<NavNode>();
		ClearNodes(waypointList);
	}

	/// <summary>
	/// Returns every node whose radius reaches the point by 3D distance, in _allNodes order; with
	/// defaultToNearest and no hits, the node with the nearest centre is returned instead.
	/// </summary>
	internal List<NodeMeta> GetNodesAt(Vector3 point, bool defaultToNearest = false)
	{
		var nodes = new List<NodeMeta>();

		NodeMeta closest = null;
		float closestDist = float.MaxValue;
		if (_allNodes != null)
		{
			for (int i = 0; i < _allNodes.Length; i++)
			{
				var delta = _allNodes[i].transform.position - point;
				var distance = delta.magnitude;

				if (distance <= _allNodes[i].Radius)
				{
					nodes.Add(_allNodes[i].Metadata);
				}

				if (distance < closestDist)
				{
					closest = _allNodes[i].Metadata;
					closestDist = distance;
				}
			}
		}

		if (defaultToNearest && nodes.Count == 0)
			nodes.Add(closest);

		return nodes;
	}

	/// <summary>
	/// Placement recomputes candidate chords from the scene, so it works before AnnotateNodes has
	/// run; GeneratedGraph draws the links AnnotateNodes stored.
	/// </summary>
	void OnDrawGizmos()
	{
		switch (DebugViz)
		{
			case NavManagerDebug.None:
				return;
			case NavManagerDebug.Placement:
				// Show possible connections
				var nodes = GameObject.FindObjectsOfType<NavNode>();
				for (int i = 0; i < nodes.Length; i++)
				{
					var node = nodes[i];
					Gizmos.color = Color.white;
					GeoUtil.DrawCircle(node.transform.position, node.Radius);
					// Show links
					for (int j = i + 1; j < nodes.Length; j++)
					{
						var next = nodes[j];

						// Show possible edges (based on the original code that found linkages)
						Vector3 pos1 = node.transform.position;
						Vector3 pos2 = next.transform.position;

						float xi, yi, xi_prime, yi_prime;

						bool foundPoints = GeoUtil.calc_power_line(pos1.x, pos1.z, node.Radius, 
																	  pos2.x, pos2.z, next.Radius, out xi, out yi, out xi_prime, out yi_prime);

						if (foundPoints)
						{
							Gizmos.color = Color.green;
							Gizmos.DrawLine(new Vector3(xi, pos1.y, yi), new Vector3(xi_prime, pos1.y, yi_prime));
							if (pos1.y != pos2.y)
								Gizmos.DrawLine(new Vector3(xi, pos2.y, yi), new Vector3(xi_prime, pos2.y, yi_prime));
						}
					}
				}
				break;
			case NavManagerDebug.GeneratedGraph:
				// Show links
				var nodes2 = GameObject.FindObjectsOfType<NavNode>();
				var color = new Color(204f / 255f, 235f / 255f, 240f / 255f);
				for (int i = 0; i < nodes2.Length; i++)
					nodes2[i].DebugDraw(color);
				break;
		}
		
	}

	public NavNode RandomNode()
	{
		return _allNodes[Random.Range(0, _allNodes.Length)];
	}

	public NavNode FindNode(Vector3 pos, bool orNearest = false)
	{
		return FindNode(_allNodes, pos, orNearest);
	}

	/// <summary>
	/// Returns the first node in array order that contains pos, which need not be the nearest;
	/// otherwise, with orNearest, the node with the closest centre, and null for an empty array.
	/// </summary>
	public static NavNode FindNode(NavNode[] nodes, Vector3 pos, bool orNearest)
	{
		// Data & Caching
		NavNode neighbour = null;

		float dist = float.MaxValue;
		for (int i = 0; i < nodes.Length; i++)
		{
			var delta = nodes[i].transform.position - pos;
			var distance = delta.magnitude;
			if (distance <= nodes[i].Radius)
				return nodes[i];

			if (distance < dist)
			{
				dist = distance;
				neighbour = nodes[i];
			}

		}
		if (orNearest && dist != float.MaxValue)
			return neighbour;
		return null;
	}

	internal GameObject GetRandomBeachCapLinkedToIsland()
	{
		var nodes = new List<CapMetadata>();
		foreach (var cap in FindObjectsOfType<CapMetadata>())
		{
			if (cap.PathToIsland())
			{
				nodes.Add(cap);
			}
		}

		return nodes[Random.Range(0,nodes.Count)].gameObject;
	}

	/// <summary>
	/// Copies into the caller's array only neighbours whose WalkableFlag has the actor's flag and
	/// returns how many were written.
	/// </summary>
	static int FindNeighbours(NodeMeta node, NodeMeta[] neighbours, eActorFlag flag)
	{
		int output = 0;
		for (int i = 0; i < node.NeighbourCount; i++)
		{
			if (node.NeighbourList[i].WalkableFlag.Has(flag))
			{
				neighbours[output] = node.NeighbourList[i];
				output++;
			}
		}
		return output;
	}

	static float CostHeuristic(NodeMeta start, NodeMeta end)
	{
		for (int i = 0; i < start.NeighbourCount; i++)
		{
			if (end == start.NeighbourList[i])
				return float.MaxValue - start.EdgeList[i].NeighbourDistance;
		}

		return float.MaxValue - (start.Position - end.Position).sqrMagnitude;
	}

	/// <summary>
	/// inter starts at the edge centre, so if the lines do not meet the centre is returned;
	/// LineIntersection writes only x and z, so y always comes from the centre.
	/// </summary>
	private static Vector3 EdgeIntersect(Edge edge, Vector3 start, Vector3 end)
	{
		Vector3 inter = edge.Center;
		bool result = GeoUtil.LineIntersection(edge.Start, edge.End, start, end, ref inter);
		return inter;
	}

	/// <summary>
	/// True when edges start..cap-1 are all crossed by the segment, checked from the far end back;
	/// a range of one or no edge passes without testing.
	/// </summary>
	static bool CanFitLine(List<Edge> edgeList, int start, int cap, Vector3 startpoint, Vector3 endPoint)
	{
		if (start >= cap - 1)
		{
			return true;
		}

		for (int i = cap - 1; i >= start; i--)
		{
			var edge = edgeList[i];
			Vector3 dummy;
			dummy = new Vector3();
			var result = GeoUtil.LineIntersection(edge.Start, edge.End, startpoint, endPoint, ref dummy);
			if (!result)
			{
				return false;
			}
		}

		return true;

	}

	public bool FindPath(Vector3 start, Vector3 end, List<Vector3> path, eActorFlag actorFlag)
	{
		// Data & Caching
		NodeMeta first = null;
		NodeMeta last = null;

		var startNodes = GetNodesAt(start, true);
		var endNodes = GetNodesAt(end, true);

		if (startNodes.Count == 0 || endNodes.Count == 0)
		{
			Debug.LogError("SOMETHING WENT SUPER WRONG - NO NAVNODES?");
			return false;
		}

		// Short circuit if they share a node.
		for (int i = 0; i < startNodes.Count; i++)
		{
			for (int j = 0; j < endNodes.Count; j++)
			{
				if (startNodes[i] == endNodes[j])
				{
					path.Add(start);
					path.Add(end);
					return true;
				}
			}
		}

		first = startNodes[0];
		last = endNodes[0];

		List<NodeMeta> routePlaceholderForAStar = new List<NodeMeta>();
		bool pathFound = AStar.Find(first, last, routePlaceholderForAStar, actorFlag);

		routePlaceholderForAStar.Reverse();

		if (!pathFound)		return false;

		List<Edge> edgeList = new List<Edge>();

		// path gets start, one edge centre per route step, then end, so path[i + 1] always matches
		// edgeList[i]; the funnel loop relies on that offset.
		path.Add(start);
		for (int i = 1; i < routePlaceholderForAStar.Count; i++)
		{
			// Build list of edges
			var current = routePlaceholderForAStar[i-1];
			var whereAmI = routePlaceholderForAStar[i];

			var edge = current.GetEdge(whereAmI);
			path.Add(edge.Center);
			edgeList.Add(edge);
			if (edge == null)
				Debug.LogError("Should never get called.");
		}
		path.Add(end);

		// Calculate portal / northwest corner 
		int apex = 0;
		int cap = edgeList.Count; // The point where we must pop 

		// Example with three edges: if the line from start to end misses edge 2, cap drops to 2
		// and the target becomes edge 2's centre; path[1] and path[2] move onto that line, apex
		// becomes 2 and the next pass runs from edge 2's centre to end.
		Vector3 lineStart = start;
		do {

			// Reset the how much of the stack we can compress.
			cap = edgeList.Count;

			Vector3 endPoint = end;
			// cap can only fall to apex + 1, where CanFitLine returns true, so this loop always
			// ends.
			while (!CanFitLine(edgeList, apex, cap, lineStart, endPoint))
			{
				cap--;
				endPoint = edgeList[cap].Center;
			}

			for (int i = apex; i < cap; i++)
			{
				path[i+1] = EdgeIntersect(edgeList[i], lineStart, endPoint);
			}

			apex = cap;
			if (apex < edgeList.Count)
				lineStart = edgeList[apex].Center;
		} while (cap != edgeList.Count);

		return true;
	}

	/// <summary>
	/// Fills the output list up to the depth provided.
	/// </summary>
	internal void GetNeigbours(NavNode node, int depth, List<NavNode> output, int currentDepth = 0)
	{
		if (currentDepth == depth)
			return;

		if (!output.Contains(node))
			output.Add(node);
		for (int i = 0; i < node.Metadata.NeighbourCount; i++)
		{
			var neighbour = node.Metadata.NeighbourList[i].Node;
			if (currentDepth + 1 < depth)
			{
				GetNeigbours(neighbour, depth, output, currentDepth + 1);
			}
		}
	}

}
