/*
 * Answers questions about the player's crew, such as trait counts, XP and health modifiers, and
 * who can carry the tablet. Most queries build their crew from the current huddle or line
 * formation through GetActiveCrew. XPModifier and TraitExists switch to the boss room's crew list
 * while that room is active. Values for the traits come from settings cached in Start, so queries
 * that read _traitSettings depend on Start having run. Player must be assigned before any instance
 * query is made.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuffController : MonoBehaviour
{

    public Color32 DefaultNumberColor;
    public Color32 BuffedNumberColor;
    public Color32 DebuffedNumberColor;
    public PlayerScript Player { get; set; }

    private CrewTraitSettings _traitSettings = null;
    public CrewTraitSettings TraitSettings { get { return _traitSettings; } }



    public void Start()
    {
        // This is cached once. Later changes to MainScript.Main.CrewTraitSettings are not seen
        // here.
        _traitSettings = MainScript.Main.CrewTraitSettings;
    }

    /// <summary>
    /// The colour is chosen by the sign of MaxHealthModifier: zero gives the default colour, a
    /// negative value the debuffed colour, and a positive value the buffed colour.
    /// </summary>
    internal Color32 HealthColor()
    {
        int modifier = MaxHealthModifier();
        if (modifier == 0)
        {
            return DefaultNumberColor;
        }
        else if (modifier < 0)
        {
            return DebuffedNumberColor;
        }
        else if (modifier > 0)
        {
            return BuffedNumberColor;
        }
        return DefaultNumberColor;
    }

    internal int MaxHealthModifier()
    {
        int healthMod = 0;

        if (Player.HasUpgrade(eUpgrade.Player_HP_Up_III))
        {
            healthMod += _traitSettings.HPBuffI * 3;
        }
        else if (Player.HasUpgrade(eUpgrade.Player_HP_Up_II))
        {
            healthMod += _traitSettings.HPBuffI * 2;
        }
        else if (Player.HasUpgrade(eUpgrade.Player_HP_Up_I))
        {
            healthMod += _traitSettings.HPBuffI * 1;
        }

        return healthMod;
    }

    public int XPModifier()
    {
        List<CrewStats> crewToCheck = null;
        if (MainScript.Main.Island.IsBossRoomActive)
        {
            crewToCheck = MainScript.Main.Island.BossSettings.CrewList;
        }
        else
        {
            crewToCheck = GetActiveCrew();
        }

        int xpMod = 0;
        // Every Buff_XP entry on every member adds XPBuffI, so the trait stacks. Two members
        // carrying it, with XPBuffI = 10, give 20.
        for (int i = 0; i < crewToCheck.Count; ++i)
        {
            for (int j = 0; j < crewToCheck[i].Traits.Length; ++j)
            {
                eCrewTrait trait = crewToCheck[i].Traits[j];
                if (trait == eCrewTrait.Buff_XP)
                {
                    xpMod += _traitSettings.XPBuffI;
                }
            }
        }
        return xpMod;
    }

    public bool TraitExists(eCrewTrait trait)
    {
        List<CrewStats> crewToCheck = null;
        if (MainScript.Main.Island.IsBossRoomActive)
        {
            crewToCheck = MainScript.Main.Island.BossSettings.CrewList;
        }
        else
        {
            crewToCheck = GetActiveCrew();
        }
        for (int i = 0; i < crewToCheck.Count; ++i)
        {
            if (crewToCheck[i].HasTrait(trait))
            {
                return true;
            }
        }

        return false;
    }

    internal CrewStats GetCrewWithTrait(eCrewTrait trait)
    {
        // Unlike TraitExists, this always searches the formation crew, even in the boss room. It
        // returns the first match in formation order, or null if there is none.
        List<CrewStats> crew = GetActiveCrew();

        for (int i = 0; i < crew.Count; ++i)
        {
            if (crew[i].HasTrait(trait))
            {
                return crew[i];
            }
        }
        return null;
    }



    /// <summary>
    /// A member counts as free only when it is neither carrying a tablet nor trying to pick one up.
    /// </summary>
    public bool IsFreeToCarryTablet(CrewStats s)
    {
        bool crewMemberCanCarryTablet = true;
        return crewMemberCanCarryTablet && !s.IsCarryingTablet && !s.IsAttemptingToGetTablet();
    }


    public bool DoesFreeCarrierExist(Vector3 position)
    {
        List<CrewStats> crew = GetActiveCrew();
        for (int i = 0; i < crew.Count; ++i)
        {
            // Only height is compared: the member must be within 2.5 units vertically of position,
            // whatever the horizontal distance. GetFreeCarrier has no such check, so it can return
            // a member this method would reject.
            float distY = Mathf.Abs(crew[i].gameObject.transform.position.y - position.y);
            bool isYVaild = distY < 2.5f;

            if (IsFreeToCarryTablet(crew[i]) && isYVaild)
            {
                return true;
            }
        }
        return false;
    }

    internal CrewStats GetFreeCarrier()
    {
        List<CrewStats> crew = GetActiveCrew();
        for (int i = 0; i < crew.Count; ++i)
        {
            if (IsFreeToCarryTablet(crew[i]))
            {
                return crew[i];
            }
        }
        return null;
    }

    public List<CrewStats> GetActiveCrew()
    {
        GameObject[] members = null;

        // In huddle mode with no huddle formed, members stays null and an empty list is returned.
        if (Player.PartyMode == ePartyMode.Huddle)
        {
            if (Player.InHuddle)
            {
                Player.Huddler.MaintainHuddleIntegrity();
                members = Player.Huddler.Members;
            }
        }
        else
        {
            Player.Line.MaintainLineIntegrity();
            
            // Non-null slots are counted, and then the first count slots are copied. This relies
            // on MaintainLineIntegrity leaving all members at the front of the array. Example: [A,
            // B, null] gives count 2, which copies A and B.
            int count = 0;
            for (int i = 0; i < Player.Line.Members.Length; i++)
            {
                if ( Player.Line.Members[i] != null )
                {
                    count++;
                }
            }

            members = new GameObject[count];
            
            for (int i = 0; i < count; i++)
            {
                members[i] = Player.Line.Members[i].GameObject;
            }
        }

        if (members == null)
        {
            return new List<CrewStats>();
        }

        List<CrewStats> crew = new List<CrewStats>();

        for (int i = 0; i < members.Length; ++i)
        {
            // Null entries are skipped, and Contains stops the same CrewStats from being added
            // twice.
            if (members[i] != null && !crew.Contains(members[i].GetComponent<CrewStats>()))
            {
                crew.Add(members[i].GetComponent<CrewStats>());
            }
        }

        return crew;
    }

    internal bool IsCompassBroken()
    {
        return false;
    }

    internal void Clear()
    {   
        // Only the array of the current formation is emptied; the other formation's member array
        // is left unchanged.
        if (Player.PartyMode == ePartyMode.Huddle)
        {
            for ( int i = 0; i < Player.Huddler.Members.Length; ++i )
            {
                Player.Huddler.Members[i] = null;
            }    
        }
        else
        {
            for ( int i = 0; i < Player.Line.Members.Length; ++i )
            {
                Player.Line.Members[i] = null;
            }
        }
    }

    /// <summary>
    /// This is static and does not use the formation. In the boss room it counts the boss crew
    /// list. Otherwise it counts crew-layer colliders within 28 units of the player whose Brain
    /// mesh is visible, whose Tracker is Hired and who have the trait.
    /// </summary>
    internal static int CountTrait(eCrewTrait trait)
    {
        if ( MainScript.Main.Island.IsBossRoomActive )
        {

            int traitedMembers = 0;
            for (int i = 0; i < MainScript.Main.Island.BossSettings.CrewList.Count; ++i)
            {
                CrewStats stats = MainScript.Main.Island.BossSettings.CrewList[i];
                if (stats.HasTrait(trait))
                {
                    traitedMembers++;
                }
            }
            return traitedMembers;
        }
        
        Collider[] colliders = Physics.OverlapSphere(MainScript.Main.PlayerScript.gameObject.transform.position, 28, MainScript.Main.CrewMask);
        
        int validCount = 0;
        for (int i = 0; i < colliders.Length; ++i)
        {
            Brain b = colliders[i].GetComponent<Brain>();
            CrewStats s = b.GetComponent<CrewStats>();
            if ( (b.Mesh.isVisible) && (b.Tracker.Hired) && s.HasTrait(trait) )
            {
                ++validCount;
            }
        }

        return validCount; 
    }
}
