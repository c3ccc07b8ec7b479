/*
 * Holds tuning for a charm behaviour, covering target, radius, timings and death radius, plus a
 * DeathCounter that other code reads and writes.
 */
using UnityEngine;

public class CharmSettings : MonoBehaviour {

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject CharmTarget;

    public float CharmRadius = 5.0f;

    public float CharmTime = 3.0f;
    public float OffScreenDeathTimeSecs = 0.2f;
    public float DeathRadius = 9.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float GiveUpSecs = 2.0f;

    public float DeathCounter { get;set; }
}
