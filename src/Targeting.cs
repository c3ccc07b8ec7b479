using UnityEngine;

/// <summary>
/// The player's auto-targeting; PlayerScript reports IsAutoTargeting from Updating.
/// </summary>
public class Targeting : MonoBehaviour
{
    /// <summary>
    /// True while auto-targeting is picking a target.
    /// </summary>
    public bool Updating { get; set; }
}
