/*
 * Plays the start-up splash sequence. The constructor sets the first visible state of the Welvitix
 * and Unity objects, the Fade sprite and the Wheel, then builds a CutScene from an ordered list of
 * ops. ManualUpdate advances it until it reports finished, which the owner reads through
 * IsFinished.
 */
using UnityEngine;

public class StateSplash
{
    private UISplashScreens m_screen;
    private CutSceneOps.CutScene m_cutscene;

    public StateSplash(UISplashScreens screen)
    {
        m_screen = screen;

        m_screen.Welvitix.gameObject.SetActive(true);
        m_screen.Unity.gameObject.SetActive(false);
        m_screen.Fade.gameObject.SetActive(true);
        m_screen.Fade.color = Color.white;
        m_screen.Wheel.gameObject.SetActive(true);
        m_screen.Wheel.color = new Color(1, 1, 1, 0);

        // Ops in order: wait, fade Fade from 1 to 0, wait, fade it from 0 to 1, and deactivate the
        // Welvitix and Unity objects. Then fade Fade from 1 to 0 and the Wheel from 0 to 1, both
        // with FadeIn03.
        m_cutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
        {
            new CutSceneOps.Wait(m_screen.Wait00),
            new CutSceneOps.FadeSpriteRenderer(
                m_screen.Fade, 1, 0, m_screen.FadeIn01, Tween.EaseInSine, true),
            new CutSceneOps.Wait(m_screen.Wait01),
            new CutSceneOps.FadeSpriteRenderer(
                m_screen.Fade, 0, 1, m_screen.FadeOut01, Tween.EaseOutSine, true),
            new CutSceneOps.ActivateObject(m_screen.Welvitix.gameObject, false),
            new CutSceneOps.ActivateObject(m_screen.Unity.gameObject, false),                        
            new CutSceneOps.FadeSpriteRenderer(
                m_screen.Fade, 1, 0, m_screen.FadeIn03, Tween.Linear, false),
            
			new CutSceneOps.FadeSpriteRenderer(
                m_screen.Wheel, 0, 1, m_screen.FadeIn03, Tween.Linear, true),
        }, false);
    }

    public void ManualUpdate()
    {
        // Once finished, the cutscene is no longer updated, so callers may keep calling
        // ManualUpdate every frame.
        if (m_cutscene.IsFinished)
        {
            return;
        }

        m_cutscene.Update();        
    }

    internal bool IsFinished()
    {
        return m_cutscene.IsFinished;
    }
}
