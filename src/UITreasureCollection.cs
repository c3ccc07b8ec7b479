/*
 * UI panel for one treasure collection. Foregrounds is indexed by slot within the set, while
 * TreasurePixelSize is indexed by treasure id, holding 18 width-by-height pixel sizes, one per
 * tracker treasure.
 */
using UnityEngine;

public class UITreasureCollection : MonoBehaviour
{
    public dfControl Control;
    public Color BackgroundColor;
    public dfSprite[] Backgrounds;
    public dfSprite[] Foregrounds;
    public dfLabel Label;

    public readonly Vector2[] TreasurePixelSize = {
        new Vector2(127, 162), new Vector2(104, 155), new Vector2(112, 169), new Vector2(113, 103), new Vector2(104, 105),
        new Vector2(113, 169), new Vector2(106, 168), new Vector2(125, 132), new Vector2(114, 170), new Vector2(127, 150),
        new Vector2(110, 146), new Vector2(153, 158), new Vector2(120, 120), new Vector2(104, 129), new Vector2(103, 123),
        new Vector2(123, 150), new Vector2(218, 165), new Vector2(177, 114)
    };
}
