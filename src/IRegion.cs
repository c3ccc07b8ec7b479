using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A connected set of hexes on an ILandmass.
/// </summary>
public interface IRegion
{
	Color Color { get; }
	bool Contains(Vector2 axialPos);
	void Add(Vector2 hex);
	bool CanPlace();
	Vector2 Place();
	List<Vector2> Perimeter { get; }
	List<Vector2> Hexes { get; }
	Vector2 RandomHex();
}
