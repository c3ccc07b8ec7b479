/*
 * Holds dodge tuning and a dodge timer that other code advances. CanDodge turns true only once
 * that timer is strictly greater than DodgeCoolDown.
 */
using UnityEngine;

public class DodgeSettings : MonoBehaviour {

    public enum eAvoidanceOptions
    {
        Wait,
        Flank
    }

    public eAvoidanceOptions InsteadOfWalkingIntoSword;

    public GameObject TrailOrigin;

    public float DodgeCoolDown = 5.0f;
    public float DodgeSpeedMPS = 1.0f;
    public float PostDodgePause = 0.2f;
    
    public float TimeSinceLastDodged { get; set; }

    internal bool CanDodge()
    {
        // At exactly DodgeCoolDown, for example 5.0 seconds, this still returns false.
        return TimeSinceLastDodged > DodgeCoolDown;
    }
}
