using System;
using UnityEngine;

/// <summary>
/// The halo a crew member with the revive trait carries: it holds one life to give the player
/// (ExtraLifeSystem takes it), and its particle floats over the crew member's head while held.
/// </summary>
[Serializable]
public class CrewLifeSystem
{
    /// <summary>
    /// The halo effect; ExtraLifeSystem flies its own effect from here to the player.
    /// </summary>
    public ParticleSystem ParticleSystem;

    Brain _brain;
    CrewStats _stats;

    public bool LifeToGive { get; set; }

    /// <summary>
    /// A crew member starts with a life only when it has the revive trait.
    /// </summary>
    public void Init(Brain brain, CrewStats stats)
    {
        _brain = brain;
        _stats = stats;
        LifeToGive = stats.HasTrait(eCrewTrait.Buff_Revive);
    }

    /// <summary>
    /// Run by the crew brain while the member is alive: shows the halo over the head while a life
    /// is held and hides it once given.
    /// </summary>
    public void ManualUpdate()
    {
        GameObject halo = ParticleSystem.gameObject;
        if (halo.activeSelf != LifeToGive)
        {
            halo.SetActive(LifeToGive);
        }

        if (LifeToGive)
        {
            halo.transform.position = _brain.BodyTopPoint;
        }
    }
}
