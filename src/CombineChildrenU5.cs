/*
 * At start, merges the meshes of child objects into one new child per material and destroys each
 * source renderer it takes in. A first pass over every MeshRenderer makes one empty list per
 * distinct material name. A second pass over every MeshFilter fills those lists with
 * CombineInstance entries. A final pass creates one combined object per name. Materials are keyed
 * by name, so two different materials that share a name are merged under whichever was found
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a copy of tools usually accssed from Component->Mesh->Combined Children
/// </summary>
[AddComponentMenu("Mesh/Combine Children U5")]
public class CombineChildrenU5 : MonoBehaviour
{
    void Start()
    {
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        var hash = new Dictionary<string, List<CombineInstance>>();
        var materialForName = new Dictionary<string, Material>();
        var filters = GetComponentsInChildren<MeshRenderer>();

        //	First create a list for all instances of particular material
        foreach (var filter in filters)
        {
            foreach (var materialReference in filter.sharedMaterials)
            {
                if (materialReference != null && !hash.ContainsKey(materialReference.name))
                {
                    hash.Add(materialReference.name, new List<CombineInstance>());
                    materialForName.Add(materialReference.name, materialReference);
                }
            }
        }

        //	Begin gathering our meshes
        var gatherFilters = GetComponentsInChildren<MeshFilter>();
        foreach (var filter in gatherFilters)
        {
            if (filter.sharedMesh == null) continue;

            Renderer curRenderer = filter.GetComponent<Renderer>();

            if (curRenderer.sharedMaterial == null) continue;
            // Renderers with more than one material are skipped and keep their renderer, so they
            // stay visible as separate objects.
            if (curRenderer.sharedMaterials.Length > 1) continue;

            CombineInstance ci = new CombineInstance();
            ci.mesh = filter.sharedMesh;
            // Moves mesh vertices from the child's space into this object's local space. The
            // combined child has an identity local transform, so the result draws in place.
            // Example: parent at world x=2 and child at x=5, with no rotation or scale, gives an
            // offset of x=3.
            ci.transform = myTransform * filter.transform.localToWorldMatrix;
            hash[curRenderer.sharedMaterial.name].Add(ci);

            Destroy(curRenderer);
        }

        //	Now generate combine each material list
        foreach (var materialName in materialForName.Values)
        {
            var go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = Vector3.zero;
            var filter = go.AddComponent<MeshFilter>();
            filter.mesh.CombineMeshes(hash[materialName.name].ToArray(), true, true);
            MeshRenderer newRenderer = go.AddComponent<MeshRenderer>();
            newRenderer.material = materialName;
        }
    }
}
