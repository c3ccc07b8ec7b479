// Stand-in for Unity's UnityEngine.AudioSource: nothing is heard; it keeps its settings and follows the playback
// position of its clip on the unscaled clock, so isPlaying ends when a clip that does not loop has run out. As in
// Unity, a source set to play on awake (the default) plays its clip when it becomes enabled and active.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		/// <summary>The sample rate that Play(ulong delay) counts its delay in.</summary>
		private const float DelaySampleRate = 44100f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float spatialBlend;
		public bool playOnAwake = true;

		private bool _playing;
		private bool _paused;
		/// <summary>Unscaled time at which the clip position was _startPosition.</summary>
		private float _startTime;
		private float _startPosition;

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused || !enabled || clip == null)
					return false;
				if (!loop && Unwrapped() >= clip.length)
				{
					_playing = false;
					_startPosition = 0f;
					return false;
				}
				return true;
			}
		}

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get
			{
				if (!_playing || _paused || clip == null)
					return _startPosition;
				float position = Mathf.Max(0f, Unwrapped());
				if (clip.length <= 0f)
					return 0f;
				return loop ? position % clip.length : Mathf.Min(position, clip.length);
			}
			set
			{
				_startPosition = value;
				_startTime = Time.unscaledTime;
			}
		}

		internal override void OnEnabledInScene()
		{
			if (playOnAwake)
				Play();
		}

		public void Play()
		{
			Start(0f);
		}

		/// <summary>Plays after a delay counted in samples at 44.1 kHz.</summary>
		public void Play(ulong delay)
		{
			Start(delay / DelaySampleRate);
		}

		public void PlayDelayed(float delay)
		{
			Start(delay);
		}

		public void Pause()
		{
			if (!_playing || _paused)
				return;
			_startPosition = time;
			_paused = true;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_startPosition = 0f;
		}

		private void Start(float delay)
		{
			if (clip == null)
				return;
			if (_playing && !_paused)
				_startPosition = 0f;
			_playing = true;
			_paused = false;
			_startTime = Time.unscaledTime + delay;
		}

		/// <summary>Seconds into the clip, not wrapped for looping; negative while a delay runs.</summary>
		private float Unwrapped()
		{
			return _startPosition + (Time.unscaledTime - _startTime) * pitch;
		}
	}
}
