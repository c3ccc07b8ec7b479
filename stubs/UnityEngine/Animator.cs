// Stand-in for Unity's UnityEngine.Animator: keeps its parameters and, per layer, the state last played or
// cross-faded and the time spent in it; no animation runs. The only transitions taken on their own are the exits
// and the trigger transitions the scene gives it (ExitsTo, TriggersTo), standing in for the controller asset's; the
// only animation events sent are the ones the scene gives it (Events), standing in for the clips'.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private struct LayerState
		{
			public int hash;
			/// <summary>Time in the state, in lengths of the state (taken as 1 s, scaled by speed).</summary>
			public float normalizedTime;
			public float lastTime;
			public float transitionEnd;
		}

		private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		private readonly HashSet<int> _triggers = new HashSet<int>();
		private readonly Dictionary<int, LayerState> _layers = new Dictionary<int, LayerState>();
		private float _speed = 1f;

		/// <summary>The controller's exit transitions, as the scene gives them: a state listed here hands over to
		/// the state it maps to once one length of it has passed.</summary>
		public Dictionary<int, int> ExitsTo = new Dictionary<int, int>();

		/// <summary>The controller's transitions on triggers, as the scene gives them: a trigger listed here, set and
		/// not reset before the next animation update, is used up there and puts layer 0 in the state it maps to.</summary>
		public Dictionary<int, int> TriggersTo = new Dictionary<int, int>();

		/// <summary>An animation event of a state's clip: the method sent to the components of the Animator's
		/// object (as SendMessage does) when the state's normalized time reaches Time (from 0 up to 1).</summary>
		public struct ClipEvent
		{
			public string Method;
			public float Time;

			public ClipEvent(string method, float time)
			{
				Method = method;
				Time = time;
			}
		}

		/// <summary>The clips' animation events, as the scene gives them: a state listed here sends its events
		/// once each as its time passes them, in the engine's animation update after the frame's Update.</summary>
		public Dictionary<int, ClipEvent[]> Events = new Dictionary<int, ClipEvent[]>();

		/// <summary>The methods of events passed since the last animation update, in order.</summary>
		private readonly List<string> _due = new List<string>();

		/// <summary>A stable hash of the name (32-bit FNV-1a).</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash ^= c;
				hash *= 16777619;
			}
			return (int)hash;
		}

		public float speed
		{
			get { return _speed; }
			set
			{
				foreach (int layer in new List<int>(_layers.Keys))
					Advance(layer);
				_speed = value;
			}
		}

		/// <summary>The number of layers that states have been played on.</summary>
		public int layerCount
		{
			get
			{
				int count = 0;
				foreach (int layer in _layers.Keys)
					count = Mathf.Max(count, layer + 1);
				return count;
			}
		}

		public void SetFloat(int id, float value) { _floats[id] = value; }

		public float GetFloat(int id)
		{
			float value;
			return _floats.TryGetValue(id, out value) ? value : 0f;
		}

		public void SetBool(int id, bool value) { _bools[id] = value; }

		public void SetTrigger(int id) { _triggers.Add(id); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void ResetTrigger(int id) { _triggers.Remove(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

		/// <summary>Enters the state at normalizedTime; without a time, a state already playing goes on and any
		/// other starts from its beginning.</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			layer = Mathf.Max(layer, 0);
			if (float.IsNegativeInfinity(normalizedTime))
			{
				normalizedTime = 0f;
				if (_layers.ContainsKey(layer) && _layers[layer].hash == stateNameHash)
					normalizedTime = Advance(layer).normalizedTime;
			}
			Enter(layer, stateNameHash, normalizedTime, float.NegativeInfinity);
		}

		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			// With states 1 s long, a time in seconds is the normalized time.
			Play(stateNameHash, layer, fixedTime);
		}

		/// <summary>Enters the state at normalizedTimeOffset (else its beginning) and counts as in transition
		/// for normalizedTransitionDuration lengths of a state.</summary>
		public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			float start = float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
			Enter(Mathf.Max(layer, 0), stateNameHash, start, Time.time + normalizedTransitionDuration / Mathf.Max(Mathf.Abs(_speed), 0.0001f));
		}

		public bool IsInTransition(int layerIndex)
		{
			LayerState state;
			return _layers.TryGetValue(layerIndex, out state) && Time.time < state.transitionEnd;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!_layers.ContainsKey(layerIndex))
				return new AnimatorStateInfo(0, 0f);
			LayerState state = Advance(layerIndex);
			return new AnimatorStateInfo(state.hash, state.normalizedTime);
		}

		/// <summary>Puts the layer in the state; a layer of -1 given to Play or CrossFade means layer 0.</summary>
		private void Enter(int layer, int hash, float normalizedTime, float transitionEnd)
		{
			_layers[layer] = new LayerState { hash = hash, normalizedTime = normalizedTime, lastTime = Time.time, transitionEnd = transitionEnd };
		}

		/// <summary>Adds the time passed since the layer was last looked at, scaled by speed, while enabled, and
		/// keeps the events whose times it passed for the next animation update.</summary>
		private LayerState Advance(int layer)
		{
			LayerState state = _layers[layer];
			float from = state.normalizedTime;
			if (enabled)
				state.normalizedTime += (Time.time - state.lastTime) * _speed;
			state.lastTime = Time.time;
			int next;
			if (state.normalizedTime >= 1f && ExitsTo.TryGetValue(state.hash, out next))
			{
				Passed(state.hash, from, 1f);
				from = 0f;
				state.hash = next;
				state.normalizedTime -= 1f;
			}
			Passed(state.hash, from, state.normalizedTime);
			_layers[layer] = state;
			return state;
		}

		/// <summary>Keeps the events of the state timed from `from` up to (not at) `to`.</summary>
		private void Passed(int hash, float from, float to)
		{
			ClipEvent[] events;
			if (to <= from || !Events.TryGetValue(hash, out events))
				return;
			foreach (ClipEvent e in events)
			{
				if (e.Time >= from && e.Time < to)
					_due.Add(e.Method);
			}
		}

		/// <summary>The engine's animation update (after Update and the coroutines, before LateUpdate): brings
		/// every layer up to the frame's time, takes the trigger transitions and sends the events passed.</summary>
		internal void UpdateAnimation()
		{
			foreach (int layer in new List<int>(_layers.Keys))
				Advance(layer);
			foreach (int trigger in new List<int>(_triggers))
			{
				int state;
				if (TriggersTo.TryGetValue(trigger, out state))
				{
					_triggers.Remove(trigger);
					Enter(0, state, 0f, float.NegativeInfinity);
				}
			}
			if (_due.Count == 0)
				return;
			string[] due = _due.ToArray();
			_due.Clear();
			foreach (string method in due)
				gameObject.SendMessage(method, null, SendMessageOptions.RequireReceiver);
		}
	}
}
