/*
 * Shows one sprite per hardness level, with only the chosen sprite active, and fades that sprite
 * through Opacity.
 */
using UnityEngine;

public class UIHardnessRating : MonoBehaviour
{
    public SpriteRenderer[] Sprites;
    private int _hardness;
    private float _opacity = 1f;

    public void SetHardness(int v)
    {
        _hardness = v;

        for (int i = 0; i < Sprites.Length; i++)
        {
            // Activates only the sprite whose index equals v.
            Sprites[i].gameObject.SetActive(i == v);
        }
    }

    public float Opacity
    {
        get
        {
            return Sprites[_hardness].color.a;
        }
        set
        {
            // Keeps the sprite white and sets only its alpha.
            Sprites[_hardness].color = new Color(1f, 1f, 1f, value);
        }
    }
}
