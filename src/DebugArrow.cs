/*
 * A debug line between two points that fades out and then expires. Each Render call draws it in
 * blue, with alpha equal to its remaining lifetime capped at 1, and then subtracts the frame time.
 * IsDead turns true once that lifetime reaches zero.
 */
using UnityEngine;

public class DebugArrow
{
    public DebugArrow(Vector3 a, Vector3 b, float t = 15f)
    {
        A = a;
        B = b;
        Decay = t;
    }

    Vector3 A { get; set; }         // a and b
    Vector3 B { get; set; }
    float Decay { get; set; }
    public void Render()
    {
        // With the default lifetime of 15, the line stays opaque for about 14 seconds and fades
        // only in its last second.
        Gizmos.color = new Color(0, 0, 1, Mathf.Min(1, Decay));
        Gizmos.DrawLine(A, B);          // draws itself fading out
        Decay -= Time.deltaTime;
    }

    public bool IsDead
    {
        get
        {
            return Decay <= 0;
        }
    }
}
