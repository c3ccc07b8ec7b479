/*
 * A grid cell for the A* search, holding coordinates, a blocking flag, a scene object, and the
 * per-search step Cost and Parent link.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Priority_Queue;


public class AStarNode : FastPriorityQueueNode, IAStarNode<AStarNode>
{
    public GameObject gameObject;
    public bool blocking;
    public int x;
    public int y;

    public float Cost { get; set; }
    public AStarNode Parent { get; set; }
    public AStarNode()
    {
    }
}
