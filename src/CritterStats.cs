using UnityEngine;

/// <summary>
/// Stats of a critter: its kind (the brain picks its states from CritterType), the specific
/// variant, the damage it does when the player walks into it, and whether it is the room's boss.
/// </summary>
public class CritterStats : StatsParent
{
    public override eActorFlag ActorFlag { get { return eActorFlag.Critter; } }

    /// <summary>
    /// The kind of critter, which chooses the brain it runs.
    /// </summary>
    public eCritterType CritterType;
    /// <summary>
    /// The specific variant within the kind (CavemanSlash, FrogAcid, Shooter...).
    /// </summary>
    public eCritterType CritterVariantType;

    public int DamageOnCollide = 1;

    /// <summary>
    /// Set once a dodo is hit; it then chases and attacks the player.
    /// </summary>
    public bool DodoAngered;

    /// <summary>
    /// Marks critters spawned by a cutscene.
    /// </summary>
    public bool Tracked;

    public bool Boss { get; private set; }

    /// <summary>
    /// The boss room that takes the hits of a boss critter.
    /// </summary>
    public StateBossRoom BossController { get; private set; }

    public bool IsDodo { get { return CritterType == eCritterType.Dodo; } }
    public bool IsPlant { get { return CritterType == eCritterType.Plant; } }
    public bool IsRat { get { return CritterType == eCritterType.Ratman; } }

    /// <summary>
    /// Sounds are looked up by the variant; the sound table falls back to a variant's parent kind
    /// when the variant has no clip.
    /// </summary>
    public eCritterType CritterTypeForSound()
    {
        return CritterVariantType;
    }

    /// <summary>
    /// From now on the brain hands every hit on this critter to the boss room.
    /// </summary>
    public void SetAsBoss(StateBossRoom boss)
    {
        Boss = true;
        BossController = boss;
    }
}
