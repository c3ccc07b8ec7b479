using UnityEngine;

/// <summary>
/// A cannonball dropped in the boss fight, with the shadow that grows under it as it falls.
/// </summary>
public class Canonball : MonoBehaviour
{
	public Projector Projector;
}
