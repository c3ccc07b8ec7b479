/*
 * Describes one straight shore segment, centred on a midpoint and lying across the land-to-water
 * forward direction.
 */
using UnityEngine;

public class Shore
{
    public Vector3 MidPoint;
    public Vector3 LeftPoint, RightPoint;

    public Vector3 RightVector;
    public Vector3 ForwardVector;

    /// <summary>
    /// The forwards vector should always go from land to water
    /// </summary>
    public Shore(Vector3 midPoint, Vector3 forwardVector, float segmentLength)
    {
        // For forward (0,0,1), Cross with up gives (-1,0,0). With length 4 this scales to
        // (-2,0,0), so LeftPoint and RightPoint end up 4 apart.
        RightVector = Vector3.Cross(forwardVector, Vector3.up);
        RightVector.Normalize();
        RightVector *= segmentLength / 2;

        RightPoint = midPoint + RightVector;
        LeftPoint = midPoint - RightVector;

        MidPoint = midPoint;
        ForwardVector = forwardVector;
    }

    /// <summary>
    /// Creates three debug spheres at the midpoint and both ends. They are not kept or cleaned up
    /// here.
    /// </summary>
    internal void CreateVisualisation()
    {
        var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.transform.position = MidPoint;
        sphere.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        var right = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        right.transform.position = sphere.transform.position + RightVector;

        var left = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        left.transform.position = sphere.transform.position - RightVector;
    }
}
