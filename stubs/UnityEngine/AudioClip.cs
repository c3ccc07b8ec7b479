// Stand-in for Unity's UnityEngine.AudioClip: a named sound of a given length; holds no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float _length;

		/// <summary>Length in seconds.</summary>
		public float length { get { return _length; } }

		/// <summary>Makes a silent clip of lengthSamples samples at frequency samples a second.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			var clip = new AudioClip();
			clip.name = name;
			clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}
}
