/*
 * Holds settings for a call that brings CritterAmount critters of type CritterToCall, and provides
 * static helpers for their approach path. In the editor, OnDrawGizmosSelected spaces the critters'
 * start points evenly on a circle of CallRadius, raised HeightOffset above the object. It then
 * finds each landing point with GetLandingPosition and draws the curved path between them using
 * CalcIncomingVector. Start calls Reset, which hides the particle effect and clears HasTriggered.
 * OnDodoCall shows and plays the effect.
 */
using UnityEngine;

public class BirdCallSettings : MonoBehaviour {
    [ShowForAttribute("USER-PROGRAMMER")]
    public bool HasTriggered;
    public ParticleSystem ParticleEffect;
    public float CallRadius = 10.0f;
    public float HeightOffset = 16.0f;
    public eCritterType CritterToCall = eCritterType.Dodo;
    public int CritterAmount = 3;
    public float BuildUpCounterSecs = 3.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float Bendiness = 180f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float BendyRange = 0.30f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float BangGrowSecs = 0.8f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public float LandingCircle = 2.0f;

    public float OnScreenCounter { get; set; }
    public float TimeToDescend = 1.0f;
    public float TimeOnScreenBeforeCall = 8.0f;

    public void OnDrawGizmosSelected()
    {
        Vector3 callPoint = transform.position + new Vector3(0, HeightOffset, 0);
        for (int i = 0; i < CritterAmount; ++i)
        {
            // Spaces the start points evenly. With three critters they sit at 0, 120 and 240
            // degrees around the object's up axis.
            Quaternion rot = Quaternion.AngleAxis((360f/CritterAmount) * i,gameObject.transform.up);
            Vector3 caller = rot * (transform.right * CallRadius);
            Gizmos.DrawWireSphere(callPoint + caller, 1f);
            
            Vector3 critterAirSpace = callPoint + caller;
            Vector3 critterLandSpace = GetLandingPosition(critterAirSpace, transform.position, LandingCircle);
            Vector3 toLanding = critterLandSpace - critterAirSpace;
            toLanding.Normalize();
            int lineSegments = 64;
            // The curve starts at value01 0, where cos(0) is 1, so the first point sits 0.045
            // times CallRadius to the side of the start point.
            Vector3 lastVec = CalcIncomingVector(0.0f,
                                                critterAirSpace,
                                                critterLandSpace,
                                                transform.right, CallRadius);

            for (int j = 0; j < lineSegments; ++j)
            {
                // Skips index 0 because lastVec already holds that point. The loop ends at 63/64,
                // so the drawn curve stops just before the landing point.
                if (j == 0)
                {
                    continue;
                }
                if (j%2 == 0)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.green;
                }
                float segValue = ((float)j)/((float)lineSegments);
                
                Vector3 nextVec = CalcIncomingVector(segValue,
                                                critterAirSpace,
                                                critterLandSpace,
                                                gameObject.transform.right, CallRadius);
                Gizmos.DrawLine(lastVec, nextVec);
                lastVec = nextVec;
            }
            Gizmos.color = Color.white;
        }

        Gizmos.color = Color.Lerp(Color.red,Color.yellow,0.5f);
        U.DrawCircleXZ(callPoint, CallRadius, 30);
        U.DrawCircleXZ(transform.position, LandingCircle, 30);
    }

    /// <summary>
    /// Moves linearly from startPos to targetPos by value01 and adds a sideways offset of right
    /// times cos(4 × value01) times 0.045 times radius. Example: with radius 10 the offset is 0.45
    /// at 0, about zero near 0.39, and about -0.29 at 1.
    /// </summary>
    public static Vector3 CalcIncomingVector(float value01, Vector3 startPos, Vector3 targetPos, Vector3 right, float radius)
    {
        Vector3 vec = targetPos - startPos;
        float distance = vec.magnitude;
        vec.Normalize();
        Vector3 final = startPos + (vec * value01 * distance);
        
        final += (right * Mathf.Cos(value01*4.0f) * 0.045f * radius);
        
        return final;
    }

    /// <summary>
    /// Moves from startPos towards targetPos but stops landingCircle short, then takes targetPos's
    /// height. Example: start (10,0,0), target at the origin and landingCircle 2 give (2,0,0).
    /// </summary>
    public static Vector3 GetLandingPosition(Vector3 startPos, Vector3 targetPos, float landingCircle)
    {
        Vector3 vec = targetPos - startPos;
        float distance = vec.magnitude;
        vec.Normalize();
        vec *= distance - landingCircle;
        Vector3 final = startPos + vec;
        final.y = targetPos.y;
        return final;
        
    }

    public void Reset()
    {
        // Start runs this, so the effect stays hidden until OnDodoCall turns it on.
        ParticleEffect.gameObject.SetActive(false);
        HasTriggered = false;
    }

    public void Start()
    {
        Reset();
    }

    public void OnDodoCall()
    {
        ParticleEffect.gameObject.SetActive(true);
        ParticleEffect.Play();
    }
}
