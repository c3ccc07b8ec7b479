using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public class AStarNode : PriorityQueueNode, IAStarNode<AStarNode>
{
    public GameObject gameObject;
    public bool blocking;
    public int x;
    public int y;

    /// <summary>
    /// Reused across searches; both Cost and Parent are reset to defaults after each search.
    /// </summary>
    public float Cost { get; set; }
    public AStarNode Parent { get; set; }
    public AStarNode()
    {
    }
}
