/*
 * Grows a region of hexes across a landmass one hex at a time, and tints each added hex's sprite
 * with the region colour. Add keeps a perimeter of non-sea neighbours that are not yet in the
 * region. CanPlace and Place draw from the unoccupied Land part of that perimeter. GenerateDFS
 * then walks the region as a coroutine and appends parent-to-child pairs to a list the caller
 * supplies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BasicRegion : IRegion
{
    List<Vector2> _containedHexes = new List<Vector2>();
    List<Vector2> _perimeter = new List<Vector2>();

    ILandmass _landmass;
    Color _color;
    public BasicRegion(ILandmass landmass, Color c)
    {
        _landmass = landmass;
        _color = c;
    }
#region IRegion Members

    public Color Color
    {
        get { return _color; }
    }

    public bool Contains(Vector2 axialPos)
    {
        return _containedHexes.Contains(axialPos);
    }

    public void Add(Vector2 hex)
    {
        _containedHexes.Add(hex);

        if(_perimeter.Contains(hex))
        {
            _perimeter.Remove(hex);
        }

        var neighbours = _landmass.GetNonSeaNeighbours(hex);

        // Add never queues a neighbour that is already on the perimeter or already contained, so
        // it adds no duplicates to the perimeter.
        foreach (var n in neighbours)
        {
            if (_perimeter.Contains(n))
            {
                continue;
            }
            else
            {
                if (_containedHexes.Contains(n))
                {
                    continue;
                }

                _perimeter.Add(n);
            }

        }

        var go = _landmass.PositionToGameObj(hex);
        var spriteRenderer = go.GetComponent<SpriteRenderer>();
        if (spriteRenderer)
        {
            spriteRenderer.color = _color;
        }
    }

    public bool CanPlace()
    {
        // A perimeter hex qualifies when it is unoccupied and its HexMetadata terrain is Land. The
        // list is rebuilt on every call, so occupancy changes show up immediately.
        var goodPerim = _perimeter.Where(x => _landmass.IsOccupied(x) == false && _landmass.PositionToGameObj(x).GetComponent<HexMetadata>().Terrain == eTerrain.Land).ToList();
        return goodPerim.Count > 0;
    }

    public Vector2 Place()
    {
        var goodPerim = _perimeter.Where(x => _landmass.IsOccupied(x) == false && _landmass.PositionToGameObj(x).GetComponent<HexMetadata>().Terrain == eTerrain.Land).ToList();
        // Call this only after CanPlace returns true. The integer Random.Range excludes its upper
        // bound, so the index is valid only when goodPerim is non-empty.
        var randHex = goodPerim[Random.Range(0, goodPerim.Count)];
        this.Add(randHex);

        return randHex;
    }

    public List<Vector2> Perimeter
    {
        get { return _perimeter; }
    }

    public List<Vector2> Hexes
    {
        get { return _containedHexes; }
    }

    internal IEnumerator GenerateDFS(Vector2 start, List<Tuple<Vector2, Vector2>> links)
    {
        var frontier = new List<Vector2>();

        var visited = new List<Vector2>();

        frontier.Add(start);

        while (frontier.Count > 0)
        {
            Vector2 current = frontier.First();
            frontier.Remove(current);
            visited.Add(current);

            List<Vector2> fullNeighbours = _landmass.GetNonSeaNeighbours(current);
            // Keeps only contained hexes that are neither queued nor visited. Each hex therefore
            // gets a single parent, and the links form a tree over the hexes reachable from start.
            fullNeighbours.RemoveAll(x => Contains(x) == false || frontier.Contains(x) || visited.Contains(x));

            foreach (var n in fullNeighbours)
            {
                links.Add(new Tuple<Vector2, Vector2>(current, n));
                frontier.Add(n);
            }

			U.Shuffle(frontier);

            // Yields 0.1 seconds per expanded hex, so a region of 20 hexes takes about 2 seconds.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public Vector2 RandomHex()
    {
        return _containedHexes[Random.Range(0, _containedHexes.Count())];
    }
    #endregion
}
