using UnityEngine;

/// <summary>
/// What an actor's brain and its states share: the state machine, the status the brain switches
/// on, whether a crew member is hired, and who hit it last and when.
/// </summary>
public class AITracker : MonoBehaviour
{
    public StateMachine AIStates { get; set; }

    public Brain Brain { get; set; }

    public eActorStatus Status { get; set; }

    public bool Hired { get; set; }

    /// <summary>
    /// Set by the brain for the frame it was hit in; cleared again by its next tracker update.
    /// </summary>
    public GameObject Hitter { get; set; }

    /// <summary>
    /// Time.time of the last damaging hit.
    /// </summary>
    public float HitTimeStamp { get; set; }

    public NavNode Home { get; set; }

    /// <summary>
    /// Crew carry CrewStats; critters carry CritterStats.
    /// </summary>
    public bool IsCrew()
    {
        return GetComponent<CrewStats>() != null;
    }
}
