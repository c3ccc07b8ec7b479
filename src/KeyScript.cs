using UnityEngine;

/// <summary>
/// The door key lying in a room; the player picks it up by walking into it.
/// </summary>
public class KeyScript : MonoBehaviour
{
	public bool HasBeenOnScreen { get; set; }

	public void Start()
	{
		MainScript.Main.Island.MapCache.AddKey(this);
	}

	public void Update()
	{
		if (!HasBeenOnScreen)
		{
			HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap(transform.position);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject != MainScript.Main.PlayerObject)
		{
			return;
		}

		// The HUD key icon lights up when the flying key reaches it (ScreenResourceScript).
		MainScript.Main.PlayerScript.HasKey = true;
		MainScript.Main.Menus.HUD.PlayKeyScreenEffect();
		ParticleEffectManager.Instance.Play(eParticleEffect.CollectItem, transform.position, false);
		SoundEffectManager.Instance.OnFindItem();
		Destroy(gameObject);
	}
}
