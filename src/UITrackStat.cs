/*
 * Holds an icon, a value label, a name label and two stored y positions.
 */
using UnityEngine;

public class UITrackStat : MonoBehaviour
{
    public dfSprite Icon;

    public dfLabel Value;

    public dfLabel Name;

    public float ValueY { get; set; }

    public float LabelY { get; set; }
}
