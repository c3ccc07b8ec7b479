using UnityEngine;

/// <summary>
/// Marks where the tutorial guide makes the key appear.
/// </summary>
public class KeySpawnTag : MonoBehaviour
{
}
