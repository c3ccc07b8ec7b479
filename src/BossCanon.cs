using UnityEngine;

/// <summary>
/// The boss's cannon. It fires bombs when the pirate's firing animation reaches the shot
/// (OnAnimCallback) and fires mines when the mine cycle says so; StopFire ends the firing effect.
/// </summary>
public class BossCanon : MonoBehaviour
{
	public ParticleSystem FireParticle;

	public void OnAnimCallback()
	{
		FireParticle.Play();
		SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnCannonFire);
	}

	public void FireMine()
	{
		FireParticle.Play();
		SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnCannonFireMine);
	}

	public void StopFire()
	{
		FireParticle.Stop();
	}
}
