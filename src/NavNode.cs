/*
 * Marks a circular walkable area in the scene and holds its graph links in a NodeMeta created in
 * Awake, so Metadata is null until Awake runs. It also keeps a list of ApproachRadius occupants
 * that callers add and remove.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavNode : MonoBehaviour
{
	public NodeMeta Metadata;
	public float Radius = 10;
	public List<ApproachRadius> Occupants = new List<ApproachRadius>();

	public void Awake()
	{
		Metadata = new NodeMeta(this);
	}

	internal void AddNeighbour(NavNode node, Edge edge)
	{
		Metadata.Add(node,edge);
	}

	/// <summary>
	/// Uses full 3D distance, so a point well above or below the centre can fall outside.
	/// </summary>
	public bool ContainsPoint(Vector3 point)
	{
		return (transform.position - point).magnitude <= Radius;
	}

	public Vector3 RandomPointInNode(float y)
	{
		// insideUnitCircle scaled by Radius spreads points over the disk's area, not just its rim.
		Vector2 xz = Random.insideUnitCircle * Radius;
		return new Vector3(gameObject.transform.position.x + xz.x, y, gameObject.transform.position.z + xz.y);
	}

	public void OnDrawGizmosSelected()
	{
		DebugDraw(Color.yellow);
	}

	internal void DebugDraw(Color c)
	{
		if (Metadata == null || Metadata.NeighbourList == null || Metadata.EdgeList == null)
			return;
		var node = this;

		Gizmos.color = c;
		Gizmos.DrawSphere(node.transform.position, 0.05f);
		GeoUtil.DrawCircle(node.transform.position, node.Radius);

		for (int i = 0; i < node.Metadata.NeighbourCount; i++)
		{
			Edge edge = node.Metadata.EdgeList[i];
			NodeMeta neighbour = node.Metadata.NeighbourList[i];

			Gizmos.color = c;
			Gizmos.DrawLine(edge.Start, edge.End);

			Gizmos.color = new Color(c.r, c.g, c.b, 0.7f);
			Gizmos.DrawLine(node.transform.position, neighbour.Position);
		}
	}

	public void Add(ApproachRadius approachRadius)
	{
		Occupants.Add(approachRadius);
	}

	public void Remove(ApproachRadius approachRadius)
	{
		Occupants.Remove(approachRadius);
	}

	/// <summary>
	/// Returns a new list of this node's occupants followed by each neighbour's; an occupant listed
	/// on several nodes appears once per list.
	/// </summary>
	internal List<ApproachRadius> GetOccupants()
	{
		List<ApproachRadius> final = new List<ApproachRadius>();

		final.AddRange(Occupants);

		for (int i = 0; i < Metadata.NeighbourCount; i++)
		{
			var neighbour = Metadata.NeighbourList[i];

			final.AddRange(neighbour.Node.Occupants);
		}

		return final;
	}
}
