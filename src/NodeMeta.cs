/*
 * Stores one NavNode's graph links for pathfinding, as two parallel fixed arrays where
 * NeighbourList[i] is reached across EdgeList[i].
 */
using System;
using UnityEngine;
using Priority_Queue;

[Serializable]
public class NodeMeta : FastPriorityQueueNode, IAStarNode<NodeMeta>	// WARNING: Serializing prevents connections from being destroyed.
{
	public const int MaxNeighbours = 8;

	public const eActorFlag FreeWalk = eActorFlag.Player | eActorFlag.Crew | eActorFlag.Critter;

	[NonSerialized]
	private int _neighbourCount = 0;

	private NavNode _navNode;
	/// <summary>
	/// Copied at construction; later changes to the NavNode's Radius are not seen here.
	/// </summary>
	private float _radius;

	// Inverse relationships to allow for O(1) lookups.
	[NonSerialized]
	public NodeMeta[] NeighbourList = new NodeMeta[MaxNeighbours];
	[NonSerialized]
	public Edge[] EdgeList = new Edge[MaxNeighbours];

	[BitMask]
	public eActorFlag WalkableFlag = FreeWalk;

	public NodeMeta(NavNode w)
	{
		_navNode = w;
		_radius = w.Radius;
	}

	public int NeighbourCount
	{
		get	{ return _neighbourCount; }
	}

	public Vector3 Position
	{
		get { return _navNode.transform.position; }
	}

	public float Radius
	{
		get { return _radius; }
	}

	public NodeMeta Parent {
		get; set;
	}

	public float Cost	{
		get; set;
	}

	public NavNode Node
	{
		get { return _navNode; }
	}

	public void Reset()
	{
		// Fresh arrays drop old links; neighbours still holding this node are not touched.
		NeighbourList = new NodeMeta[MaxNeighbours];
		EdgeList = new Edge[MaxNeighbours];
		_neighbourCount = 0;
	}

	/// <summary>
	/// Appends at _neighbourCount; there is room for MaxNeighbours (8) links per node.
	/// </summary>
	public void Add(NavNode node, Edge edge)
	{
		NeighbourList[_neighbourCount] = node.Metadata;
		EdgeList[_neighbourCount] = edge;
		_neighbourCount++;
	}

	/// <summary>
	/// Linear scan over the first NeighbourCount entries; returns null when n2 is not linked.
	/// </summary>
	public Edge GetEdge(NodeMeta n2)
	{
		for(int i = 0; i < _neighbourCount; i++)
		{
			if (NeighbourList[i] == n2)
				return EdgeList[i];
		}

		return null;
	}
}
