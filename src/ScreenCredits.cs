using UnityEngine;

/// <summary>
/// The credits screen. StateCredits makes one PrefabCredit per entry under CreditLocator and
/// scrolls it up at Speed; entries fade between FadeInGameObject and FadeOutGameObject, and the
/// last one hangs at CenterHang for WaitOnFinalCredit seconds.
/// </summary>
public class ScreenCredits : MonoBehaviour
{
	public dfControl Control;
	public dfLabel Title;
	public GameObject CreditLocator;
	public GameObject CenterHang;
	public GameObject FadeInGameObject;
	public GameObject FadeOutGameObject;
	public GameObject PrefabCredit;
	public AudioSource Music;
	public Credit[] Credits;
	public float Speed = 1.0f;
	public float FadeDistance = 0.5f;
	public float ExitTime = 2.0f;
	public float WaitOnFinalCredit = 3.0f;
}
