/*
 * Keeps the nav nodes through which a cap links. PathToIsland is true when any of those nodes has
 * a neighbour count that differs from its recorded internal links.
 */
using UnityEngine;
using System;

[Serializable]
public class LinkNavNode
{
    public NavNode Node;
    public int InternalLinks;
}

public class CapMetadata : MonoBehaviour
{
    public LinkNavNode[] LinkerNavNodes;
    public bool IsEmbarkPoint;

    public int CapPoolIndex { get; set; }

    public bool PathToIsland()
    {
        for (int i = 0; i < LinkerNavNodes.Length; ++i)
        {
            if (LinkerNavNodes[i].InternalLinks != LinkerNavNodes[i].Node.Metadata.NeighbourCount)
            {
                return true;
            }
        }

        return false;
    }
}
