using UnityEngine;

/// <summary>
/// The opening logos. StateSplash waits Wait00, fades the white Fade sprite out over FadeIn01 to
/// show the logo, holds for Wait01, fades back to white over FadeOut01, hides the logos, then fades
/// to clear over FadeIn03 while the loading Wheel fades in.
/// </summary>
public class UISplashScreens : MonoBehaviour
{
	public GameObject Welvitix;
	public GameObject Unity;
	public SpriteRenderer Fade;
	public SpriteRenderer Wheel;
	public float Wait00 = 0.5f;
	public float FadeIn01 = 1.0f;
	public float Wait01 = 2.0f;
	public float FadeOut01 = 1.0f;
	public float FadeIn03 = 1.0f;
}
