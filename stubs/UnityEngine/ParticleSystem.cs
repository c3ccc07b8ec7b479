// Stand-in for Unity's UnityEngine.ParticleSystem: keeps whether it plays and its settings; no particle is made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool _playing;

		public bool enableEmission = true;
		public Color startColor = Color.white;

		public bool isPlaying { get { return _playing; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system._playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system._playing = false;
		}

		/// <summary>Removes the live particles; there are none to remove.</summary>
		public void Clear(bool withChildren = true)
		{
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}
}
