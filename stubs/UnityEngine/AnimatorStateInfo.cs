// Stand-in for Unity's UnityEngine.AnimatorStateInfo: the state an Animator layer is in, as last played or cross-faded.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly int _hash;
		private readonly float _normalizedTime;

		internal AnimatorStateInfo(int hash, float normalizedTime)
		{
			_hash = hash;
			_normalizedTime = normalizedTime;
		}

		public int nameHash { get { return _hash; } }

		public float normalizedTime { get { return _normalizedTime; } }

		public bool IsName(string name)
		{
			return Animator.StringToHash(name) == _hash;
		}
	}
}
