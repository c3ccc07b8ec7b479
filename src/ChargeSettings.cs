/*
 * Holds tuning values for a charge attack, covering turning, charge distance and speed, knockback,
 * recovery, slow-down, live tracking and damage with a variance. Nothing here reads them.
 */
using UnityEngine;

public class ChargeSettings : MonoBehaviour {

    public bool IsSlowed;

    public bool TrackDuringOrientate;
    public bool LiveTrack;

    public float OrientateTime = 0.5f;
    public float OrientateSpeed = 4.0f;

    public float ChargeDistance = 8.0f;
    public float Speed = 15.0f;

    public float KnockbackSpeed = 10.0f;
    public float KnockbackDecelerate = 5f;

    public float RecoverTime = 1.0f;

    public float SlowSpeedMod = 0.5f;

    public float LiveTrackSpeed = 8f;

    public int ChargeDamage = 20;
    public int ChargeDamageVariance = 10;
}
