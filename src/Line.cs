/*
 * Keeps the player's followers in a fixed four-slot array and chains them so that each follows the
 * one ahead. Each ManualUpdate, MaintainLineIntegrity compacts the array and relinks Leader
 * references back to the player component found in Awake. With DebugLineSorting on, the chain is
 * then rebuilt by distance to the player. When a slot fails the keep check, the player's buffs are
 * refreshed.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    ILineMember _leader;
    ILineMember[] _tmpMembers;
    ILineMember[] _members;
    
    public float LeaveDistance = 10f;

    public ILineMember[] Members { get { return _members; } }

    /// <summary>
    /// Example with PartyCapacity 2: [A, null, ...] returns true at slot 1, and [A, B, ...] returns
    /// false at slot 1 without looking further. A capacity above four only checks the four slots.
    /// </summary>
    public bool IsSpaceForOneMore
    {
        get
        {
            for(int i=0;i<_members.Length;i++)
            {
                if (_members[i] == null)
                {
                    return true;
                }
                if (i == ( MainScript.Main.PlayerScript.PartyCapacity - 1) )
                {
                    return false;
                }
            }
            return false;
        }
    }

    internal void PrintDebug()
    {
        for( int i=0;i<_members.Length;i++)
        {
            if( _members[i] == null )
            {
                Debug.Log(string.Format("{0}. {1}", i, "null"));
            }
            else
            {
                CrewStats stats = _members[i].GetCrewStats;
                Debug.Log(string.Format("{0}. Remain in line? {1} Is Hired? {2}", i, _members[i].RemainInLine, stats.Brain.Tracker.Hired));
            }
        }
    }

    public void Awake()
    {
        _tmpMembers = new ILineMember[4];
        _members = new ILineMember[4];

        // The leader is the PlayerScript on this same object, so Line has to sit on the player.
        _leader = gameObject.GetComponent<PlayerScript>();
    }

    int FollowSorter(ILineMember a, ILineMember b)
    {
        // Null or destroyed members sort as infinitely far away and end up at the back.
        float distA = float.MaxValue;
        float distB = float.MaxValue;
        if( a != null && a.GameObject != null )
        {
            distA = U.DistanceXZ(a.GameObject.transform.position, MainScript.Main.PlayerObject.transform.position);
        }
        if( b != null && b.GameObject != null )
        {
            distB = U.DistanceXZ(b.GameObject.transform.position, MainScript.Main.PlayerObject.transform.position);
        }
        return distA.CompareTo(distB);
    }

    public void ManualUpdate()
    {
        bool killedMember = MaintainLineIntegrity();

        if( MainScript.Main.PlayerScript.DebugLineSorting )
        {
            System.Array.Sort(_members, FollowSorter);

            ILineMember current = MainScript.Main.PlayerScript;
            for (int i = 0; i < _members.Length; i++)
            {
                if (_members[i] == null || _members[i].GameObject == null)
                {
                    continue;
                }
                _members[i].Leader = current;
                current = _members[i];
            }
        }

        // refresh buffs if any member left the line
        if(killedMember)
        {
            MainScript.Main.PlayerScript.RefreshBuffs();
        }
    }

    public bool KeepInLine( ILineMember member )
    {
        // This check goes through the CrewStats type, where Unity's overloaded equality treats
        // destroyed components as null. Destroyed crew and members that are not crew are both
        // dropped.
        if( member == null || member as CrewStats == null )
        {
            return false;
        }

        bool keepInLine = member.RemainInLine;
        return keepInLine;
    }

    public void AddFollower( ILineMember follower )
    {
        for( int i=0;i<_members.Length;i++)
        {
            // Slots of destroyed members are reused as well. When all four slots hold live
            // members, the follower is not added and nothing reports it.
            if( _members[i] == null || _members[i].GameObject == null )
            {
                _members[i] = follower;
                // Points at the player for now; the next MaintainLineIntegrity relinks it to the
                // member ahead.
                follower.Leader = _leader;
                MainScript.Main.EverHiredCrew = true;
                MainScript.Main.PlayerScript.PartyTrophyCheck(_members);
                return;
            }
        }
    }

    public bool Contains(ILineMember go)
    {
        for(int i=0;i<_members.Length;i++)
        {
            if( _members[i] == go )
            {
                return true;
            }
        }
        return false;
    }
    
    // returns if any left the line
	public bool MaintainLineIntegrity()
    {
        bool killed = false;
		for( int i=0;i < _tmpMembers.Length;i++)
		{
			_tmpMembers[i] = null;
		}
		
        int tmpMembersIndex = 0;
        // Assumes _members is as long as _tmpMembers; Awake creates both with four slots.
        for (int i = 0; i < _tmpMembers.Length; i++)
		{
			if( KeepInLine(_members[i]) )
	        {
	            _tmpMembers[tmpMembersIndex] = _members[i];
	            tmpMembersIndex++;
	        }
            else
            {
                // Empty slots fail KeepInLine too, so killed is true on any call where fewer than
                // four slots hold crew that remain in line.
                killed = true;
            }
		}
		
        // Order is kept while gaps close. For example, [A, null, B, C] becomes [A, B, C, null],
        // with A led by the player, B by A and C by B.
        for (int i = 0; i < _tmpMembers.Length; i++)
		{
            _members[i] = _tmpMembers[i];
			if( _members[i] != null )
	        {
	            if (i == 0)
	            {
                    _members[i].Leader = _leader;
	            }
	            else
	            {
	                _members[i].Leader = _members[i - 1];
	            }
	        }
		}

        return killed;
    }
	
	internal void Clear()
    {
        for (int i = 0; i < _tmpMembers.Length; i++)
		{
			_tmpMembers[i] = null;
            _members[i] = null;
		}
	}

    public void CreateFromHuddle(Huddle Huddler)
    {
        for (int i = 0; i < Huddler.Members.Length; i++)
        {
            if (Huddler.Members[i] != null)
            {
                // Every huddle member is set to Following even if the line is full and AddFollower
                // skips it; the huddle is cleared either way.
                Huddler.Members[i].GetComponent<CrewStats>().State = eCrewState.Following;   
				AddFollower(Huddler.Members[i].GetComponent<CrewStats>());
            }
        }
        Huddler.Clear();
        MainScript.Main.PlayerScript.RefreshBuffs();
    }

    public int FollowerCount
    {
        get 
        {
            int result = 0;
            // Counts non-null interface references, so a destroyed member still counts until the
            // next compaction.
            for (int i = 0; i < Members.Length; i++)
            {
                if (Members[i] != null)
                {
                    result++;
                }
            }
            return result;
        }
    }

    public void PauseFollowers( bool pause )
    {
        for (int i = 0; i < Members.Length; i++)
        {
            CrewStats stat = Members[i] as CrewStats;
            if (stat != null)
            {
                // Each crew follower needs a Brain component. Pausing disables both the Brain and
                // its ActorController.
                Brain brain = stat.gameObject.GetComponent<Brain>();
                brain.enabled = !pause;
                brain.ActorController.enabled = !pause;
            }

        }
    }

    // Parent followers to the player's parent so they move along with it
    public void ChildFollowersToPlayer()
    {
        for (int i = 0; i < Members.Length; i++)
        {
            CrewStats stat = Members[i] as CrewStats;
            if (stat != null)
            {
                stat.gameObject.transform.parent = MainScript.Main.PlayerObject.transform.parent;
            }
        }
    }
}
