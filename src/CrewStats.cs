using UnityEngine;

/// <summary>
/// Stats of a crew member (and of the player, who carries the same component and is marked with
/// MarkAsPlayer): look, traits, line and huddle state, the tablet it carries, and the tools its
/// animations show. An unhired crew member is also a trigger the player walks up to and hires.
/// </summary>
public class CrewStats : StatsParent, ILineMember, IPlayerTrigger
{
    public override eActorFlag ActorFlag { get { return _actorType; } }

    public eCrewType Archetype;
    public eGender Gender;
    /// <summary>
    /// CrewTraitSettings.MaxTraits slots; unused ones hold None.
    /// </summary>
    public eCrewTrait[] Traits;
    /// <summary>
    /// Look of each archetype, in eCrewType order.
    /// </summary>
    public AvatarData[] Avatars;

    public eCrewState State;

    /// <summary>
    /// False for crew brought from another island or rescued from the sea.
    /// </summary>
    public bool Native = true;
    public bool HasBeenOnScreen;
    /// <summary>
    /// Asks the crew brain to run RefreshAvatar on its next update.
    /// </summary>
    public bool RefreshAvatarsOnAnimatorReady;
    /// <summary>
    /// Set when the crew member takes damage; drops it from the line until it joins again.
    /// </summary>
    public bool LeaveLineBecauseHurt;

    public float FollowDistanceGiveUp = 20f;
    /// <summary>
    /// Distance kept behind the player by the first follower.
    /// </summary>
    public float FollowDistanceMaintain = 4f;
    /// <summary>
    /// Distance kept behind another crew member.
    /// </summary>
    public float FollowDistanceMaintainInner = 2.5f;

    public float NearestMonster { get; set; } = float.MaxValue;
    public float NearestDangerMonster { get; set; } = float.MaxValue;

    public GameObject Hammer;
    public GameObject Shovel;
    public GameObject LocatorShovelDirt;
    public GameObject PickupLocator;
    public CrewInteractScript InteractScript;

    public bool IsCarryingTablet { get; set; }
    public TabletScript CarriedTablet { get; set; }

    ILineMember _leader;

    /// <summary>
    /// A crew member draws a fresh trait set (and with it its halo) before its health is filled,
    /// since a trait can raise MaxHealth; the player (no brain) has no traits.
    /// </summary>
    public override void Init(Brain brain)
    {
        if (brain != null)
        {
            Traits = MainScript.Main.CrewTraitSettings.GenerateRandomTraitSet();
            brain.LifeSystem.Init(brain, this);
        }
        else
        {
            Traits = new eCrewTrait[CrewTraitSettings.MaxTraits];
            for (int i = 0; i < Traits.Length; ++i)
            {
                Traits[i] = eCrewTrait.None;
            }
        }
        base.Init(brain);
    }

    public void MarkAsPlayer()
    {
        _actorType = eActorFlag.Player;
    }

    public bool HasTrait(eCrewTrait trait)
    {
        return CrewTraitSettings.IsTraitPresent(Traits, trait);
    }

    public bool HasEmptyTraitSlot()
    {
        return HasTrait(eCrewTrait.None);
    }

    public eCrewTrait AddRandomTrait()
    {
        return MainScript.Main.CrewTraitSettings.AddRandomTrait(Traits);
    }

    /// <summary>
    /// Restores a fraction (0 to 1) of MaxHealth, rounded up; health never passes MaxHealth.
    /// </summary>
    public void Heal(float percent)
    {
        Health += Mathf.CeilToInt(MaxHealth * percent);
    }

    /// <summary>
    /// Puts on the mesh, materials and gender of the archetype's avatar.
    /// </summary>
    public void RefreshAvatar()
    {
        AvatarData avatar = Avatars[(int)Archetype];
        SkinnedMeshRenderer source = avatar.AvatarObj.GetComponent<SkinnedMeshRenderer>();
        _brain.Mesh.sharedMesh = source.sharedMesh;
        _brain.Mesh.sharedMaterials = source.sharedMaterials;
        Gender = avatar.Gender;
        _brain.Animator.SetBool(AnimatorParamIds.MaleId, Gender == eGender.Male);
    }

    #region Tablet

    /// <summary>
    /// True while the crew member is on its way to pick up a tablet.
    /// </summary>
    public bool IsAttemptingToGetTablet()
    {
        return _brain.Tracker.Status == eActorStatus.Tablet;
    }

    /// <summary>
    /// Lets go of the carried tablet. Deposited at the map table, the table takes it over;
    /// otherwise it falls in front of the crew member and can be picked up again. Does nothing when
    /// no tablet is carried.
    /// </summary>
    public void ForceDropTablet(bool deposited)
    {
        if (!IsCarryingTablet)
        {
            return;
        }

        TabletScript tablet = CarriedTablet;
        IsCarryingTablet = false;
        CarriedTablet = null;
        _brain.Animator.SetTrigger(AnimatorParamIds.TotemDropId);

        if (deposited)
        {
            return;
        }

        tablet.transform.parent = MainScript.Main.Island.gameObject.transform;
        tablet.DropTarget = tablet.CalculatePickUpPos(transform.position, transform.forward);
        tablet.State = eTabletCarryState.Falling;
        tablet.TurnOnTrigger();
        MainScript.Main.TriggerSet.Add(tablet);
    }

    #endregion Tablet

    #region Save

    public SaveDataCrew Save()
    {
        SaveDataCrew data = new SaveDataCrew();
        Save(data);
        data.Archetype = Archetype;
        data.Traits = (eCrewTrait[])Traits.Clone();
        return data;
    }

    public void Load(SaveDataCrew data)
    {
        base.Load(data);
        Archetype = data.Archetype;
        Traits = (eCrewTrait[])data.Traits.Clone();
    }

    #endregion Save

    #region ILineMember

    /// <summary>
    /// Joining the line (being given a leader) clears the hurt mark.
    /// </summary>
    public ILineMember Leader
    {
        get { return _leader; }
        set
        {
            _leader = value;
            LeaveLineBecauseHurt = false;
        }
    }

    /// <summary>
    /// Hired, alive and not just hurt.
    /// </summary>
    public bool RemainInLine
    {
        get { return _brain.Tracker.Hired && !IsDead() && !LeaveLineBecauseHurt; }
    }

    public GameObject GameObject { get { return gameObject; } }

    public CrewStats GetCrewStats { get { return this; } }

    #endregion ILineMember

    #region IPlayerTrigger

    public string AcceptKey { get { return "TALK"; } }
    public string TriangleKey { get { return string.Empty; } }
    public bool IsTriangleUsed { get { return false; } }
    public bool HasPriority { get { return false; } }
    public bool IsAcceptEnabled { get { return true; } }

    /// <summary>
    /// Only a living crew member nobody has hired yet can be talked to.
    /// </summary>
    public bool IsActive { get { return !_brain.Tracker.Hired && !IsDead(); } }

    public Vector3 TriggerPosition { get { return gameObject.transform.position; } }

    /// <summary>
    /// Opens the hire screen for this crew member.
    /// </summary>
    public void OnUse()
    {
        MainScript.Main.States.Push(new StateCrewHire(MainScript.Main, this, MainScript.Main.PlayerScript));
    }

    #endregion IPlayerTrigger
}
