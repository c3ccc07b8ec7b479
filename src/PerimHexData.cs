/*
 * Records one perimeter point of the hex layout: its axial and world positions and the hexes that
 * share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerimHexData 
{
    private Vector2 _axial;   
    private Vector3 _worldPos;
    private List<HexMetadata> _parents = new List<HexMetadata>();
    /// <summary>
    /// This list runs parallel to _parents, with one segment index per parent at the same position.
    /// </summary>
    private List<int> _connectivityInfo = new List<int>();

    public PerimHexData(Vector2 axialPosition, Vector3 worldPosition)
    {
        _axial = axialPosition;        
        _worldPos = worldPosition;
    }

    public Vector2 Axial
    {
        get { return _axial; }
    }

    public GameObject DebugGameObject { get; set; }

    public List<int> Connections
    {
        get { return _connectivityInfo; }
    }

    public Vector3 Position
    {
        get { return _worldPos; }
        set { _worldPos = value;  }
    }

    /// <summary>
    /// Appends to both lists together, so Parents[i] always pairs with Connections[i].
    /// </summary>
    public void AddParent(HexMetadata hexData, int segmentIndex)        
    {        
        _parents.Add(hexData);
        _connectivityInfo.Add(segmentIndex);
    }

    public int ParentCount
    {
        get { return _parents.Count;  }
    }

    public List<HexMetadata> Parents
    {
        get { return _parents; }
    }
}
