using System.Reflection;
using UnityEngine;

/// <summary>
/// The sound's part of the scene: each sound effect and source the scene wires gets a silent clip
/// named after where it is wired (the recordings are not here).
/// </summary>
public static partial class GameScene
{
	/// <summary>A silent clip of one second.</summary>
	static AudioClip SilentClip(string name)
	{
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	/// <summary>
	/// The sound effect manager's clips: every effect of its sets (menu, environment, boss, critters,
	/// crew, hero) and of its own, a looping clip on each music track's sources, and its own
	/// sources, the loops it turns on itself (LoopingSound plays them), each on a child of its name.
	/// </summary>
	static void AddSoundClips(SoundEffectManager sounds)
	{
		foreach (FieldInfo f in typeof(SoundEffectManager).GetFields())
		{
			if (f.FieldType == typeof(MusicTrack))
			{
				foreach (AudioSource source in ((MusicTrack)f.GetValue(sounds)).SourceList)
				{
					source.clip = SilentClip(f.Name);
					source.loop = true;
				}
			}
			else if (f.FieldType == typeof(AudioSource))
			{
				AudioSource source = Child(sounds.gameObject, f.Name).AddComponent<AudioSource>();
				source.clip = SilentClip(f.Name);
				source.loop = true;
				source.playOnAwake = false;
				f.SetValue(sounds, source);
			}
			else if (f.FieldType == typeof(AdjustableSoundEffect))
			{
				f.SetValue(sounds, Effect((AdjustableSoundEffect)f.GetValue(sounds), f.Name));
			}
			else if (f.FieldType.IsClass && f.FieldType.IsDefined(typeof(System.SerializableAttribute), false) && f.FieldType.Assembly == typeof(SoundEffectManager).Assembly)
			{
				object set = f.GetValue(sounds) ?? System.Activator.CreateInstance(f.FieldType);
				foreach (FieldInfo e in f.FieldType.GetFields())
				{
					if (e.FieldType == typeof(AdjustableSoundEffect))
					{
						e.SetValue(set, Effect((AdjustableSoundEffect)e.GetValue(set), f.Name + "." + e.Name));
					}
					else if (e.FieldType == typeof(AdjustableSoundEffect[]))
					{
						// A set of takes that the code goes through in turn: one take.
						e.SetValue(set, new[] { Effect(null, f.Name + "." + e.Name + "0") });
					}
				}
				f.SetValue(sounds, set);
			}
		}
	}

	/// <summary>The effect with a clip of the given name, unless it has one already.</summary>
	static AdjustableSoundEffect Effect(AdjustableSoundEffect effect, string name)
	{
		effect = effect ?? new AdjustableSoundEffect();
		if (effect.Clip == null)
		{
			effect.Clip = SilentClip(name);
		}
		return effect;
	}

	/// <summary>A music source that a screen turns on while it is open (it plays as it is enabled).</summary>
	static AudioSource ScreenMusic(GameObject screen)
	{
		AudioSource music = Child(screen, "Music").AddComponent<AudioSource>();
		music.clip = SilentClip(screen.name + ".Music");
		music.loop = true;
		music.enabled = false;
		return music;
	}

	/// <summary>The loops a critter plays while dizzy and while tunnelling, on each pooled critter.</summary>
	static void AddCritterSounds(CritterPoolScript pool)
	{
		foreach (FieldInfo f in typeof(CritterPoolScript).GetFields())
		{
			GameObject critter = f.FieldType == typeof(GameObject) ? (GameObject)f.GetValue(pool) : null;
			Brain brain = critter != null ? critter.GetComponent<Brain>() : null;
			if (brain == null)
			{
				continue;
			}
			brain.DizzySound = CritterLoop(critter, "DizzySound");
			brain.TunnelSound = CritterLoop(critter, "TunnelSound");
		}
	}

	static AudioSource CritterLoop(GameObject critter, string name)
	{
		AudioSource source = Child(critter, name).AddComponent<AudioSource>();
		source.clip = SilentClip("Critter." + name);
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}
}
