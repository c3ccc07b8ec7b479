/*
 * Serializable movement tuning: walk and run thresholds in the 0–1 range, a speed and an animation
 * speed for each gait, and sprint stamina cost and penalty time. It also holds two runtime flags
 * that are not given inspector defaults.
 */
using UnityEngine;

[System.Serializable]
public class MoveData
{
    [Range(0, 1)]
    public float WalkThreshold = 0.2f;
    [Range(0,1)]
    public float RunThreshold = 0.75f;
    public float WalkSpeed = 1.0f;
    public float RunSpeed = 2.5f;
    public float SprintSpeed = 4.0f;
    public int SprintStaminaCost = 2;
    public float SprintStaminaPenaltySecs = 1f;
    public float WalkAnimationSpeed = 0.2f;
    public float RunAnimationSpeed = 0.95f;
    public float SprintAnimatorSpeed = 1.2f;

    public bool CanRun { get; set; }
    public bool Sprinting { get; set; }		// sprinting is a detail: just slightly faster than running
}
