/*
 * Configures crew traits: how many a new crew member gets, which traits can be picked and with
 * what weights, and each trait's localised name, description and colour. GenerateRandomTraitSet
 * draws a count from a weighted table built in Awake, then fills that many slots from GoodTraits
 * through MakeValidPool, so no trait repeats. AddRandomTrait puts one more trait into the first
 * empty slot. The static dictionaries map each trait to the localisation keys used by GetTraitName
 * and GetTraitDescription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrewTraitSettings : MonoBehaviour
{
    /// <summary>
    /// Every trait array built here has this many slots, and unused slots hold eCrewTrait.None.
    /// </summary>
    public const int MaxTraits = 4;
    const string ReplaceToken = "[AMOUNT]";

    public int HPBuffI = 2;
    public int HPDebuffI = -2;

    public int XPBuffI = 1;
    public int XPDebuffI = 1;

    public int[] TraitWeightings = new int[] { 1, 1, 1, 1, 1, 1, 1 };
    public int SingleTrait = 4;
    public int DoubleTrait = 3;
    public int TripleTrait = 2;
    public int QuadTrait = 1;

    private OddmentTable<int> _traitNumberTable;

    [Range(0, 1)]
    public float GoodTraitChance = 0.5f;

    public Color BuffColor = Color.green;
    public Color DebuffColor = Color.red;

    eCrewTrait[] GoodTraits = new eCrewTrait[]
    {
        eCrewTrait.Buff_Invunerable,
        eCrewTrait.Buff_XP,
        eCrewTrait.Buff_OpenLock,
        eCrewTrait.Buff_Dig,
        eCrewTrait.Buff_Bridge,
        eCrewTrait.Buff_PlayerDamage,
        eCrewTrait.Buff_Revive,
    };

    public int InvunerableHPBuff = 50;

    public static Dictionary<eCrewTrait, string> TraitToNameKey;
    public static Dictionary<eCrewTrait, string> TraitToDescKey;

    static CrewTraitSettings()
    {
        TraitToNameKey = new Dictionary<eCrewTrait, string>()
        {
            { eCrewTrait.Buff_Invunerable, "BUFF_INVUNERABLE" },
            { eCrewTrait.Buff_XP, "BUFF_XP" },
            { eCrewTrait.Buff_OpenLock, "BUFF_OPENLOCK" },
            { eCrewTrait.Buff_Dig, "BUFF_DIG" },
            { eCrewTrait.Buff_Bridge, "BUFF_BRIDGE" },
            { eCrewTrait.Buff_PlayerDamage, "BUFF_PLAYERDAMAGE" },
            { eCrewTrait.Buff_Revive, "BUFF_REVIVE" },
        };
        TraitToDescKey = new Dictionary<eCrewTrait, string>()
        {
            { eCrewTrait.Buff_Invunerable, "BUFF_INVUNERABLE_DESC" },
            { eCrewTrait.Buff_XP, "BUFF_XP_DESC" },
            { eCrewTrait.Buff_OpenLock, "BUFF_OPENLOCK_DESC" },
            { eCrewTrait.Buff_Dig, "BUFF_DIG_DESC" },
            { eCrewTrait.Buff_Bridge, "BUFF_BRIDGE_DESC" },
            { eCrewTrait.Buff_PlayerDamage, "BUFF_PLAYERDAMAGE_DESC" },
            { eCrewTrait.Buff_Revive, "BUFF_REVIVE_DESC" },
        };
    }

    public int GetWeighting(eCrewTrait t)
    {
        // The trait's numeric enum value indexes TraitWeightings directly, so every trait that can
        // be picked needs a value below that array's length.
        int i = (int)t;
        return TraitWeightings[i];
    }

    public void Awake()
    {
        // Must run before GenerateRandomTraitSet, which picks from this table. It registers the
        // trait counts 1 to 4 against SingleTrait through QuadTrait, the same values Chance turns
        // into percentages.
        _traitNumberTable = new OddmentTable<int>();
        _traitNumberTable.Add(1, SingleTrait);
        _traitNumberTable.Add(2, DoubleTrait);
        _traitNumberTable.Add(3, TripleTrait);
        _traitNumberTable.Add(4, QuadTrait);
    }

    /// <summary>
    /// With the defaults 4, 3, 2 and 1 the total is 10, so Chance(0) returns 40 and Chance(3)
    /// returns 10. Any i above 2 gives the QuadTrait share.
    /// </summary>
    public float Chance(int i)
    {
        float all = SingleTrait + DoubleTrait + TripleTrait + QuadTrait;
        float f = 0;
        if (i == 0)
        {
            f = SingleTrait;
        }
        else if (i == 1)
        {
            f = DoubleTrait;
        }
        else if (i == 2)
        {
            f = TripleTrait;
        }
        else
        {
            f = QuadTrait;
        }
        return (f / all) * 100.0f;
    }

    public eCrewTrait[] GenerateRandomTraitSet()
    {
        eCrewTrait[] traits = new eCrewTrait[MaxTraits];
        for (int i = 0; i < traits.Length; ++i)
        {
            traits[i] = eCrewTrait.None;
        }

        int traitCount = _traitNumberTable.Pick();
        for (int i = 0; i < traitCount; ++i)
        {
            eCrewTrait[] pickSource = GoodTraits;

            // The pool is rebuilt on each pass from the traits chosen so far, so a trait already
            // in the set is never drawn twice. If GoodTraits runs out, the slot stays None.
            List<eCrewTrait> validPool = MakeValidPool(traits, pickSource);

            if (validPool.Count == 0)
            {
                traits[i] = eCrewTrait.None;
            }
            else
            {
                // A new table is built on each pass and weights each remaining trait by
                // GetWeighting. The trait is stored as an int and cast back after Pick.
                OddmentTable<int> t = new OddmentTable<int>();
                for (int j = 0; j < validPool.Count; j++)
                {
                    t.Add((int)validPool[j], GetWeighting(validPool[j]));
                }
                traits[i] = (eCrewTrait)t.Pick();
            }
        }

        return traits;
    }

    public static bool IsTraitPresent(eCrewTrait[] source, eCrewTrait t)
    {
        if (source == null)
        {
            return false;
        }
        for (int i = 0; i < source.Length; ++i)
        {
            if (source[i] == t)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false for every input, so MakeValidPool filters only on whether a trait is present.
    /// </summary>
    bool IsTraitExcluded(eCrewTrait[] source, eCrewTrait t)
    {
        // In this function you can add rules to exclude a concurrent combination of traits from occuring.
        return false;
    }

    List<eCrewTrait> MakeValidPool(eCrewTrait[] currentTraits, eCrewTrait[] pickSource)
    {
        List<eCrewTrait> validPool = new List<eCrewTrait>();
        for (int i = 0; i < pickSource.Length; ++i)
        {
            bool traitPresent = IsTraitPresent(currentTraits, pickSource[i]);
            bool traitExcluded = IsTraitExcluded(currentTraits, pickSource[i]);
            if (!traitPresent && !traitExcluded)
            {
                validPool.Add(pickSource[i]);
            }
        }
        return validPool;
    }

    public bool IsBuff(eCrewTrait trait)
    {
        if (trait == eCrewTrait.None)
        {
            return false;
        }

        for (int i = 0; i < GoodTraits.Length; ++i)
        {
            if (trait == GoodTraits[i])
            {
                return true;
            }
        }

        return false;
    }

    internal string GetTraitName(eCrewTrait trait)
    {
        // A trait with no name key, such as None, gets fixed placeholder text instead of a
        // localisation lookup.
        if (!TraitToNameKey.ContainsKey(trait))
        {
            return "Couldn't find trait key";
        }
        return Localisation.Get(TraitToNameKey[trait]);
    }

    public string AssignTokens(string s, int amount)
    {
        // The amount is formatted with string.Format, so a float uses the current culture's
        // decimal separator.
        return s.Replace(ReplaceToken, string.Format("{0}", amount));
    }
    public string AssignTokens(string s, float amount)
    {
        return s.Replace(ReplaceToken, string.Format("{0}", amount));
    }

    internal string GetTraitDescription(eCrewTrait trait)
    {
        // Only Buff_XP has its [AMOUNT] token replaced, with XPBuffI. The other mapped traits
        // return the localised text unchanged, and the default branch returns "error".
        string s = Localisation.Get(TraitToDescKey[trait]);
        switch (trait)
        {
            case eCrewTrait.Buff_Invunerable:
                return s;
            case eCrewTrait.Buff_XP:
                return AssignTokens(s, XPBuffI);
            case eCrewTrait.Buff_OpenLock:
                return s;
            case eCrewTrait.Buff_Dig:
                return s;
            case eCrewTrait.Buff_Bridge:
                return s;
            case eCrewTrait.Buff_PlayerDamage:
                return s;
            case eCrewTrait.Buff_Revive:
                return s;
            default:
                return "error";
        }
    }

    public Color GetTraitColor(eCrewTrait trait)
    {
        // Any trait not in GoodTraits, including None, gets DebuffColor.
        Color c = DebuffColor;

        if(IsBuff(trait))
        {
            c = BuffColor;
        }
        return c;
    }

    internal eCrewTrait AddRandomTrait(eCrewTrait[] traits)
    {
        List<eCrewTrait> validPool = MakeValidPool(traits, GoodTraits);
        eCrewTrait pick = U.Pick(validPool);

        // The pick goes into the first None slot. If all MaxTraits slots are full, it is returned
        // without being stored.
        for (int i = 0; i < MaxTraits; ++i)
        {
            if(traits[i] == eCrewTrait.None)
            {
                traits[i] = pick;
                return pick;
            }
        }

        return pick;
    }
}
