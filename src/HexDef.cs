using UnityEngine;

/// <summary>
/// Describes the hex location and properties so that the script can stitch them together. 
/// </summary>
public class HexDef
{
	public GameObject HexPrefab { get; set; }

    /// <summary>
    /// Degrees rotation around z axis.
    /// </summary>
    public int Rotation { get; set; }

	/// <summary>
	/// Which sides of the hex carry walls.
	/// </summary>
	public Wall Walls { get; set; }

    public int HexPoolIndex { get; set; }
}
