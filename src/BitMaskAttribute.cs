using UnityEngine;

/// <summary>
/// Marks a flags enum field to be edited as a bit mask in the inspector.
/// </summary>
public class BitMaskAttribute : PropertyAttribute
{
}
