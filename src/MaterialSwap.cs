/*
 * Pairs an original material with the material that replaces it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MaterialSwap
{
    public Material OriginalMaterial;
    public Material ReplaceMaterial;
}
