/*
 * Holds a single delay in seconds, SwipeDelaySecs, for a slash attack.
 */
using UnityEngine;

public class SlashSettings : MonoBehaviour
{
    public float SwipeDelaySecs = 0.25f;
}
