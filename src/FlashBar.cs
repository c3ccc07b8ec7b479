/*
 * Draws a two-layer fill bar whose middleground never falls below its foreground, and shows, hides
 * or scales its whole object.
 */
using UnityEngine;

public class FlashBar : MonoBehaviour
{
    public dfSprite Foreground;
    public dfSprite Middleground;

    public void SetFill01(float p01, float f01)
    {
        // The middleground is raised to at least the foreground's value, so p01 0.6 with f01 0.4
        // fills both to 0.6.
        if (f01 < p01) f01 = p01;
        if (Foreground.FillAmount != p01) Foreground.FillAmount = p01;
        if (Middleground.FillAmount != f01) Middleground.FillAmount = f01;
    }

    internal void SetActive(bool p)
    {
        gameObject.SetActive(p);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    internal void SetScale01(float p)
    {
        // The 0.0001 floor keeps the scale above zero, so p of 0 still gives 0.0001.
        gameObject.transform.localScale = Vector3.one * Mathf.Max(0.0001f, p);
    }
}
