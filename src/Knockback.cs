using System;
using UnityEngine;

/// <summary>
/// Knockback tuning and a push whose speed decays to zero. The NEW* values drive the wound slide
/// of BSKnockback and the death slide of BSKO; Update moves a controller with the decaying speed.
/// </summary>
[Serializable]
public class Knockback
{
    /// <summary>
    /// Slide speed, in units per second, when a hit wounds the actor.
    /// </summary>
    public float NEWKnockSpeedWound = 10f;
    /// <summary>
    /// Seconds the wound slide lasts.
    /// </summary>
    public float NEWKnockbackTime = 0.25f;
    /// <summary>
    /// Seconds the slide lasts when the hit kills the actor.
    /// </summary>
    public float NEWKnockbackTimeDeath = 0.5f;

    /// <summary>
    /// Speed the push starts at after Reset.
    /// </summary>
    public float Speed = 10f;
    /// <summary>
    /// Share of the speed lost per second; the speed nears zero without reaching it.
    /// </summary>
    public float Decelerate = 5f;

    public float CurrentSpeed { get; private set; }

    public Knockback()
    {
    }

    public Knockback(float speed, float decelerate)
    {
        Speed = speed;
        Decelerate = decelerate;
        Reset();
    }

    public void Reset()
    {
        CurrentSpeed = Speed;
    }

    /// <summary>
    /// Moves the controller along dir at the current speed, with gravity pulling down, then lets the
    /// speed decay toward zero; with speed 10 and decelerate 5 it is down to 0.25 (where its callers
    /// end the push) after about 0.7 seconds and 2 units.
    /// </summary>
    public void Update(GameObject go, CharacterController controller, Vector3 dir, float gravity)
    {
        Vector3 motion = dir;
        motion.y = 0f;
        motion.Normalize();
        motion *= CurrentSpeed;
        motion.y -= gravity;
        controller.Move(motion * Time.deltaTime);

        CurrentSpeed = Mathf.Lerp(CurrentSpeed, 0f, Decelerate * Time.deltaTime);
    }
}
