/*
 * Marks one node of the island-map layout with a column, six directional links to other nodes, an
 * island prefab and an occupied flag. Gizmos show a circle of radius RandomOffset around the node,
 * and lines to linked nodes when it is selected.
 */
using UnityEngine;

public class IslandNode : MonoBehaviour
{
    public int Column = 1;
    public GameObject N;
    public GameObject NE;
    public GameObject SE;
    public GameObject SW;
    public GameObject NW;
    public GameObject S;

    public GameObject PrefabIsland;

    public bool Occupied;
    public float RandomOffset = 20;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.Lerp(Color.red, Color.yellow, 0.5f);
        U.DrawCircleXZ(transform.position, RandomOffset, 30);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        DrawLink(N);
        DrawLink(NE);
        DrawLink(SE);
        DrawLink(SW);
        DrawLink(NW);
        DrawLink(S);

    }

    /// <summary>
    /// Unset links are skipped, so edge nodes can leave directions empty.
    /// </summary>
    void DrawLink(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        Gizmos.DrawLine(transform.position, target.transform.position);
    }
}
