/*
 * Draws editor gizmos that show U.ProjectPointOnLine at work: a 20-unit line through Line along
 * its right axis, Point as a sphere, the projected point in red, and a yellow segment from Point
 * to its projection.
 */
using UnityEngine;

public class TestLinePoint : MonoBehaviour
{
    public GameObject Line;
    public GameObject Point;

    public void OnDrawGizmos()
    {
        var lineStart = Line.transform.position;
        var lineDir = Line.transform.right;
        var pointPos = Point.transform.position;

        Gizmos.DrawLine(lineStart, lineStart + lineDir * 10f);
        Gizmos.DrawLine(lineStart, lineStart + lineDir * -10f);
        Gizmos.DrawSphere(pointPos, 0.1f);

        Vector3 projected = U.ProjectPointOnLine(pointPos, lineStart, lineDir);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(projected, 0.1f);

        float distance = Vector3.Distance(projected, pointPos);
        Gizmos.color = Color.yellow;
        Vector3 toLine = projected - pointPos;
        toLine.Normalize();
        Gizmos.DrawLine(pointPos, pointPos + toLine * distance);
    }
}
