/*
 * Holds egg-laying and blast tuning and an anger timer. ResetAngryCounter sets the timer to
 * AngryTime and UpdateAngryCounter counts it down, stopping at zero. While the timer is above
 * zero, IsAngry is true and AngryModifier returns AngrySpeedUp instead of 1.
 */
using UnityEngine;
using System;

public class EggLaySettings : MonoBehaviour {

    private float _angryCounter = 0.0f;

    public float LayDelay = 3.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float BangGrowSecs = 1.0f;

    public float BlastDelay = 3.0f;
    public float EggLayingStateDuration = 5.0f;
    public float BlastRadius = 2.0f;
    public float LayTime = 0.3f;
    
    [ShowForAttribute("USER-PROGRAMMER")]
    public float AngryTime = 4.0f;
    
    [ShowForAttribute("USER-PROGRAMMER")]
    public float AngrySpeedUp = 0.5f;

    public float AngryCounter { get { return _angryCounter; } }

    public float AngryModifier
    {
        get { return IsAngry ? AngrySpeedUp : 1.0f; }
    }

    public void OnDrawGizmosSelected()
    {
    }

    public void UpdateAngryCounter()
    {
        // The owner must call this every frame. Example: AngryTime 4 keeps the owner angry for
        // about four seconds of frames.
        _angryCounter = Math.Max(0, _angryCounter - Time.deltaTime);
    }
    
    public bool IsAngry { get { return _angryCounter > 0.0f; } }

    public void ResetAngryCounter()
    {
        _angryCounter = AngryTime;
    }
}
