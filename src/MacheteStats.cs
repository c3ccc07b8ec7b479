using System;
using UnityEngine;

/// <summary>
/// The player's machete: its mesh object and how long the player stands idle before putting it
/// away.
/// </summary>
[Serializable]
public class MacheteStats
{
    public float IdleTimeToSheath = 3f;
    public GameObject Machete;
}
