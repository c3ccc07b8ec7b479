using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's one-shot particle effects from small rings of pre-made copies, one ring per
/// eParticleEffect. A ring reuses its oldest copy when all are busy.
/// </summary>
public class ParticleEffectManager : MonoBehaviour
{
	[System.Serializable]
	public class EffectPrefab
	{
		public eParticleEffect Effect;
		public ParticleSystem Prefab;
		public int Copies = 4;
	}

	public static ParticleEffectManager Instance { get; private set; }

	public EffectPrefab[] Effects;

	private Dictionary<eParticleEffect, ParticleSystem[]> _rings = new Dictionary<eParticleEffect, ParticleSystem[]>();
	private Dictionary<eParticleEffect, int> _next = new Dictionary<eParticleEffect, int>();
	// Material each copy started with, so zone swaps always match against the original.
	private Dictionary<Renderer, Material> _originalMaterials = new Dictionary<Renderer, Material>();

	public void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Makes the copies for every listed effect; MainScript calls it one frame after start-up.
	/// </summary>
	public void Init()
	{
		if (Effects == null)
		{
			return;
		}
		for (int i = 0; i < Effects.Length; ++i)
		{
			Ring(Effects[i].Effect);
		}
	}

	private ParticleSystem[] Ring(eParticleEffect effect)
	{
		ParticleSystem[] ring;
		if (_rings.TryGetValue(effect, out ring))
		{
			return ring;
		}

		EffectPrefab source = null;
		if (Effects != null)
		{
			for (int i = 0; i < Effects.Length; ++i)
			{
				if (Effects[i].Effect == effect && Effects[i].Prefab != null)
				{
					source = Effects[i];
					break;
				}
			}
		}

		if (source == null)
		{
			// An effect with no prefab still gets a (blank) system, so callers always have one to
			// move and parent.
			Debug.LogWarning("No particle prefab for " + effect);
			GameObject blank = new GameObject(effect.ToString());
			blank.transform.parent = transform;
			ring = new ParticleSystem[] { blank.AddComponent<ParticleSystem>() };
		}
		else
		{
			ring = new ParticleSystem[Mathf.Max(1, source.Copies)];
			for (int i = 0; i < ring.Length; ++i)
			{
				GameObject go = Instantiate(source.Prefab.gameObject) as GameObject;
				go.name = string.Format("{0}_{1}", effect, i);
				go.transform.parent = transform;
				ring[i] = go.GetComponent<ParticleSystem>();
				ring[i].Stop();
				Renderer r = go.GetComponent<Renderer>();
				if (r != null)
				{
					_originalMaterials[r] = r.sharedMaterial;
				}
			}
		}

		_rings.Add(effect, ring);
		_next.Add(effect, 0);
		return ring;
	}

	private ParticleSystem Next(eParticleEffect effect, Vector3 position)
	{
		ParticleSystem[] ring = Ring(effect);
		int index = _next[effect];
		_next[effect] = (index + 1) % ring.Length;

		ParticleSystem ps = ring[index];
		// A copy a caller parented to itself last time comes back to the manager.
		ps.transform.parent = transform;
		ps.transform.position = position;
		ps.transform.localScale = Vector3.one;
		ps.Clear();
		return ps;
	}

	/// <summary>
	/// Plays effect at position. With faceCamera the effect is turned toward the main camera,
	/// otherwise it keeps the world's axes.
	/// </summary>
	public ParticleSystem Play(eParticleEffect effect, Vector3 position, bool faceCamera = false)
	{
		ParticleSystem ps = Next(effect, position);
		Camera cam = Camera.main;
		if (faceCamera && cam != null)
		{
			ps.transform.rotation = Quaternion.LookRotation(cam.transform.position - position);
		}
		else
		{
			ps.transform.rotation = Quaternion.identity;
		}
		ps.Play();
		return ps;
	}

	/// <summary>
	/// Plays effect at position pointing along direction.
	/// </summary>
	public ParticleSystem Play(eParticleEffect effect, Vector3 position, Vector3 direction)
	{
		ParticleSystem ps = Next(effect, position);
		ps.transform.rotation = Quaternion.LookRotation(direction);
		ps.Play();
		return ps;
	}

	/// <summary>
	/// Dust slam sized to the hit radius.
	/// </summary>
	public void PlaySlam(Vector3 position, float radius)
	{
		ParticleSystem ps = Play(eParticleEffect.DustSlam, position, false);
		ps.transform.localScale = Vector3.one * radius;
	}

	/// <summary>
	/// Gives every copy the zone's replacement for its original material, or the original back
	/// when the zone has none.
	/// </summary>
	public void UpdateMaterialForZone(eZone zone)
	{
		MaterialSwap[] swaps = MainScript.Main.MapGenerator.GetTextureSwapsForZone(zone);
		foreach (var pair in _originalMaterials)
		{
			Renderer r = pair.Key;
			if (r == null || pair.Value == null)
			{
				continue;
			}
			Material use = pair.Value;
			if (swaps != null)
			{
				for (int s = 0; s < swaps.Length; ++s)
				{
					if (swaps[s].OriginalMaterial != null && pair.Value.name.StartsWith(swaps[s].OriginalMaterial.name))
					{
						use = swaps[s].ReplaceMaterial;
						break;
					}
				}
			}
			r.sharedMaterial = use;
		}
	}
}
