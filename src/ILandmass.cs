using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hex map a region grows on, addressed by axial coordinates.
/// </summary>
public interface ILandmass
{
	List<Vector2> GetFreeNeighbours(Vector2 axialPos);
	List<Vector2> GetNonSeaNeighbours(Vector2 axialPos);
	GameObject PositionToGameObj(Vector2 axial);
	bool IsOccupied(Vector2 axial);
	List<Tuple<Vector2, Vector2>> Links { get; set; }
}
