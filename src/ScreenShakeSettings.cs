/*
 * A serializable set of intensity and duration pairs, one pair per game event, edited in the
 * inspector of whatever object holds it.
 */
using UnityEngine;

[System.Serializable]
public class ScreenShakeSettings
{
    /// <summary>
    /// Range only limits the inspector slider, and code can still assign values outside it. Pairs
    /// without Range, such as door open or explode, accept any value.
    /// </summary>
    [Range(0.1f, 50f)]
    public float ContainerDestroyIntensity = 2f;
    [Range(0.01f, 5f)]
    public float ContainerDestroyDuration = 0.1f;

    [Range(0.1f, 50f)]
    public float SmashableDestroyIntensity = 2f;
    [Range(0.01f, 5f)]
    public float SmashableDestroyDuration = 0.1f;
	
    [Range(0.1f, 50f)]
    public float PlayerHitsEnemyIntensity = 1f;
    [Range(0.01f, 5f)]
    public float PlayerHitsEnemyDuration = 0.2f;

    [Range(0.1f, 50f)]
    public float PlayerDamagedIntensity = 3f;
    [Range(0.01f, 5f)]
    public float PlayerDamagedDuration = 0.06f;

    [Range(0.1f, 50f)]
    public float SlamIntensity = 1f;
    [Range(0.01f, 5f)]
    public float SlamDuration = 0.2f;

    public float DoorOpenIntensity = 3f;
    public float DoorOpenDuration = 2f;

    public float ExplodeIntensity = 5f;
    public float ExplodeDuration = 1f;

    public float BulletIntensity = 3f;
    public float BulletDuration = 0.4f;

    public float DropBombIntensity = 1f;
    public float DropBombDuration = 0.1f;

    [Range(0.1f, 50f)]
    public float PlayerJumpLandIntensity = 2f;
    [Range(0.01f, 5f)]
    public float PlayerJumpLandDuration = 0.1f;
}
