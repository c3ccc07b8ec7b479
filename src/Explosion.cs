using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A blast: Fire plays the effect at a point and hits everything that can be hit within the
/// radius for Damage. A blast from the player's own bomb counts as PlayerBomb, which the player
/// and crew ignore.
/// </summary>
public class Explosion : MonoBehaviour
{
	public int Damage;

	/// <summary>A quiet blast plays no sound of its own (the boss fight plays one for all its bombs).</summary>
	public bool IsQuiet;

	/// <summary>
	/// Parks the blast out of the way until it is fired again.
	/// </summary>
	public void Reset()
	{
		transform.position = ActorController.ResetPosition;
	}

	/// <summary>
	/// Without an owner the blast itself is the hitter. The default radius of 3 suits the size of
	/// the explosion effect.
	/// </summary>
	public void Fire(Vector3 position, eParticleEffect effect, float radius = 3.0f, GameObject owner = null)
	{
		transform.position = position;
		ParticleEffectManager.Instance.Play(effect, position);
		if (!IsQuiet)
		{
			SoundEffectManager.Instance.OnGenericExplode();
		}

		GameObject hitter = owner != null ? owner : gameObject;
		eHitType hitType = owner != null && owner == MainScript.Main.PlayerObject ? eHitType.PlayerBomb : eHitType.Default;

		List<HitMeta> hit = new List<HitMeta>();
		Collider[] colliders = Physics.OverlapSphere(position, radius);
		for (int i = 0; i < colliders.Length; ++i)
		{
			HitMeta meta = colliders[i].GetComponent<HitMeta>();
			if (meta == null || hit.Contains(meta) || !meta.CanBeHit || !meta.SphereCollision(position, radius))
			{
				continue;
			}
			hit.Add(meta);

			Vector3 dir = meta.transform.position - position;
			dir.y = 0.0f;
			dir.Normalize();
			meta.OnHit(dir, position, Damage, hitter, hitType);
		}
	}
}
