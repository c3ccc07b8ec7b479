/*
 * Holds outline-effect settings for depth sensitivity, normal sensitivity, threshold, exponent and
 * sample distance.
 */
using UnityEngine;

[System.Serializable]
public class OutlineEffect {
    public float SenstivityDepth = 1.2f;
    public float SenstivityNormals = 0.6f;
    public float LumpThreshold = 1.0f;
    public float EdgeExp = 1;
    public float SampleDist = -1.28f;
}
