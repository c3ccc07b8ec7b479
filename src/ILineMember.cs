using UnityEngine;

/// <summary>
/// A place in the player's line: the player at the head and the following crew behind it.
/// </summary>
public interface ILineMember
{
    /// <summary>
    /// The member this one follows; the player has none.
    /// </summary>
    ILineMember Leader { get; set; }

    /// <summary>
    /// False drops the member from the line on the next integrity pass.
    /// </summary>
    bool RemainInLine { get; }

    GameObject GameObject { get; }

    /// <summary>
    /// The crew stats behind the member, or null for the player.
    /// </summary>
    CrewStats GetCrewStats { get; }
}
