/*
 * Fades one credit entry's title, name labels and optional sprite by their vertical position
 * against a fade-in line below and a fade-out line above; between the lines each part is fully
 * opaque, and past them it fades to zero over distance. SetAlpha and SetAlphaDown set or cap the
 * same parts directly.
 */
using UnityEngine;

public class CreditScript : MonoBehaviour
{
    public eCreditType Type;
    public dfLabel Title;
    public dfLabel[] Name;

    public dfSprite SpriteRenderer;

    public float Height = 0.5f;

    //--------------------------------------------------------------------------
    internal void UpdateAlpha(Vector3 fadeIn, Vector3 fadeOut, float distance)
    {
        // Titles of these two credit types skip the fade and stay fully opaque.
        if (Type != eCreditType.SonyLocalisation && Type != eCreditType.SpecialThanks)
        {
            Title.Opacity = UpdateAlpha(fadeIn, fadeOut, distance, Title.gameObject.transform.position, Title.Opacity);
        }
        else
        {
            Title.Opacity = 1.0f;
        }

        for (int i=0; i < Name.Length;++i)
        {
            Name[i].Opacity = UpdateAlpha(fadeIn, fadeOut, distance, Name[i].gameObject.transform.position, Name[i].Opacity);
        }   

        if ( SpriteRenderer!= null)
        {
            SpriteRenderer.Opacity = UpdateAlpha(fadeIn, fadeOut, distance, SpriteRenderer.transform.position, SpriteRenderer.Opacity);
        }
    }

    //--------------------------------------------------------------------------
    private float UpdateAlpha( Vector3 fadeIn, Vector3 fadeOut, float distance, Vector3 pos, float opacity )
    {
        float   startOpacity = opacity;
        // The result depends only on position, starting from fully opaque.
        opacity = 1.0f;
        if (pos.y < fadeIn.y)
        {
            
            // More than distance below the fade-in line is fully transparent; inside the band the
            // value comes from U.LerpF with bounds fadeIn.y - distance and fadeIn.y. With fadeIn.y
            // 0 and distance 2, Y -3 gives 0 and Y 1 (below fadeOut) gives 1.
            if (pos.y < fadeIn.y - distance)
            {
                opacity = 0.0f;
            }
            else
            {
                opacity = U.LerpF(pos.y, fadeIn.y - distance, fadeIn.y, 0.0f, 1.0f);
            }
        }
        else if (pos.y > fadeOut.y)
        {
            // Mirror above the fade-out line: beyond fadeOut.y + distance it is 0.
            if (pos.y > fadeOut.y + distance)
            {
                opacity = 0.0f;
            }
            else
            {
                opacity = U.LerpF(pos.y, fadeOut.y, fadeOut.y + distance, 1.0f, 0.0f);
            }
        }

        return opacity;
    }

    //--------------------------------------------------------------------------
    internal void SetAlphaDown(float v)
    {
        // Only lowers: a part already fainter than v keeps its opacity, so repeated calls never
        // brighten anything.
        Title.Opacity = Mathf.Min(Title.Opacity, v);
        for (int i = 0; i < Name.Length; ++i)
        {
            Name[i].Opacity = Mathf.Min(Name[i].Opacity, v);
        }

        if (SpriteRenderer != null)
        {
            SpriteRenderer.Opacity = Mathf.Min(SpriteRenderer.Opacity, v);
        }
    }

    //--------------------------------------------------------------------------
    internal void SetAlpha(float v)
    {
        // Unlike UpdateAlpha, this sets the title too, whatever the credit type.
        Title.Opacity = v;
        for (int i = 0; i < Name.Length; ++i)
        {
            Name[i].Opacity = v;
        }

        if (SpriteRenderer != null)
        {
            SpriteRenderer.Opacity = v;
        }
    }
}
