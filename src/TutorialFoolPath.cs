/*
 * Ordered waypoints the tutorial fool walks, with the last node's forward as its dock facing. When
 * selected in the editor, it draws lines between consecutive nodes, raised half a unit.
 */
using UnityEngine;

public class TutorialFoolPath : MonoBehaviour
{
    public GameObject[] Nodes;
    public void OnDrawGizmosSelected()
    {
        if(this.Nodes == null)
        {
            return;
        }

        for(int i = 0; i < this.Nodes.Length - 1; i++)
        {
            Gizmos.DrawLine(this.Nodes[i].transform.position + Vector3.up * 0.5f, this.Nodes[i + 1].transform.position + Vector3.up * 0.5f);
        }
    }
}
