/*
 * Keeps the list of interactable player triggers and picks the one to offer. Owners add and remove
 * themselves by GameObject. CalcNearest first prunes destroyed or distant entries, then picks the
 * nearest active trigger, letting priority triggers override distance, and records the choice for
 * the navbar.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps an IPlayerTrigger and caches its GameObject at construction; that cached reference is what
/// Add, Remove and ClearDeadTriggers compare.
/// </summary>
public class PlayerTrigger
{
    public GameObject GameObject;
    public PlayerTrigger(IPlayerTrigger owner)
    {
        this.Owner = owner;
        this.GameObject = owner.GameObject;
    }

    public IPlayerTrigger Owner { get; set; }
}

public class TriggerSet
{
    private const float MaxTriggerDist = 15f;

    private PlayerTrigger _lastShownTrigger;
    private UINavbar _navbar;

    public List<PlayerTrigger> _triggerList = new List<PlayerTrigger>();

    public TriggerSet(UINavbar navbar)
    {
        this._navbar = navbar;
        this._lastShownTrigger = null;
    }

    /// <summary>
    /// Appends without the duplicate check that the IPlayerTrigger overload performs.
    /// </summary>
    public void Add(PlayerTrigger t)
    {
        this._triggerList.Add(t);
    }

    /// <summary>
    /// Does nothing if an entry with the same GameObject already exists, so callers may add every
    /// frame, as the fool does at the dock.
    /// </summary>
    public void Add(IPlayerTrigger go)
    {
        for(int i = this._triggerList.Count - 1; i >= 0; i--)
        {
            if(this._triggerList[i].GameObject == go.GameObject)
            {
                return;
            }
        }

        PlayerTrigger pt = new PlayerTrigger(go);
        this._triggerList.Add(pt);
    }

    /// <summary>
    /// Removes only the last matching entry; duplicates can arise only through the PlayerTrigger
    /// overload.
    /// </summary>
    public void Remove(GameObject go)
    {
        for(int i = this._triggerList.Count - 1; i >= 0; i--)
        {
            if(this._triggerList[i].GameObject == go)
            {
                this._triggerList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Refreshes the navbar only when the chosen trigger changes, including a change to null.
    /// </summary>
    private void UpdateNavbar(PlayerTrigger t)
    {
        if(t != this._lastShownTrigger)
        {
            this._lastShownTrigger = t;
            this.SetNavbarData(this._navbar, this._lastShownTrigger);
        }
    }

    public void RefreshNavbar()
    {
        this.CalcNearest();
        this.SetNavbarData(this._navbar, this._lastShownTrigger);
    }

    private void SetNavbarData(UINavbar navbar, PlayerTrigger trigger)
    {
    }

    /// <summary>
    /// Returns the closest active trigger; a HasPriority trigger sets nearestDist to -1, so after it only
    /// another priority trigger can replace it.
    /// </summary>
    public PlayerTrigger CalcNearest()
    {
        this.ClearDeadTriggers();

        Vector3 pos = MainScript.Main.PlayerScript.transform.position;
        PlayerTrigger nearest = null;
        float nearestDist = float.MaxValue;

        // With several active priority triggers, the last one in the list wins, because a priority
        // trigger always replaces the current choice.
        for(int i = 0; i < this._triggerList.Count; i++)
        {
            if(this._triggerList[i].Owner.IsActive)
            {
                float dist = (this._triggerList[i].Owner.TriggerPosition - pos).magnitude;
                if(dist < nearestDist || this._triggerList[i].Owner.HasPriority)
                {
                    nearestDist = dist;
                    nearest = this._triggerList[i];

                    if(this._triggerList[i].Owner.HasPriority)
                    {
                        nearestDist = -1f;
                    }
                }
            }
        }

        UpdateNavbar(nearest);
        return nearest;
    }

    /// <summary>
    /// Also resets the last shown trigger, so the next CalcNearest result refreshes the navbar.
    /// </summary>
    public void ClearAllTriggers()
    {
        this._triggerList.Clear();
        this._lastShownTrigger = null;
        this._navbar.TurnOff();
    }

    public void PrintDebugData()
    {
        for(int i = 0; i < this._triggerList.Count; i++)
        {
            Debug.Log(string.Format("{0}|{1}", i, U.FullName(this._triggerList[i].Owner.GameObject)));
        }
    }

    public void ClearDeadTriggers()
    {
        Vector3 pos = MainScript.Main.PlayerScript.transform.position;

        for(int i = this._triggerList.Count - 1; i >= 0; i--)
        {
            // Unity's overloaded null check catches destroyed GameObjects. Entries more than
            // MaxTriggerDist (15) from the player are also dropped, so distant triggers must be
            // added again.
            if(this._triggerList[i].GameObject == null)
            {
                this._triggerList.RemoveAt(i);
            }
            else if((this._triggerList[i].Owner.TriggerPosition - pos).magnitude > MaxTriggerDist)
            {
                this._triggerList.RemoveAt(i);
            }
        }
    }
}
