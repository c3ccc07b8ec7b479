/*
 * Inspector-only data with no behavior; RunWhenHealthBelow is limited to 0..1.
 */
using UnityEngine;

public class AvoidSettings : MonoBehaviour
{
    [Range(0, 1)]
    public float RunWhenHealthBelow = 0.3f;

    public int GainAmount = 1;

    public float SecondsToGainHP;

    public int GainVariance;
}
