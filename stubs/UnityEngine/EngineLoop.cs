// Stand-in for the Unity player's loop: keeps the live objects and runs one frame per Step() in Unity's order
// (Start, FixedUpdate, Update, Invoke, coroutines, the animators' update, LateUpdate, OnGUI once, end-of-frame
// coroutines, destroys). Awake and OnEnable/OnDisable run at once, as in Unity, when a component or object becomes
// active or enabled (a Behaviour that is not a MonoBehaviour, such as AudioSource, is told through OnEnabledInScene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class InvokeEntry
		{
			public readonly string MethodName;
			public float At;
			public readonly float RepeatRate;

			public InvokeEntry(string methodName, float at, float repeatRate)
			{
				MethodName = methodName;
				At = at;
				RepeatRate = repeatRate;
			}
		}

		sealed class Messages
		{
			public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy, OnGUI;
		}

		struct PendingDestroy
		{
			public Object Target;
			public float At;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> s_Animators = new List<Animator>();
		static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Named = new Dictionary<(Type, string), MethodInfo>();
		static int s_LevelToLoad = -1;

		/// <summary>Set by Application.Quit; the host stops stepping when it is true.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>When true (the default), null serialized references of the game's own components are
		/// filled just before their first Awake, as a scene would have left them (see ReferenceFiller).</summary>
		public static bool FillMissingReferences = true;

		/// <summary>Called by Application.LoadLevel at the end of the frame, after the scene's objects (all but
		/// those kept with DontDestroyOnLoad) are destroyed; the host builds the level here.</summary>
		public static Action<int> SceneLoader;

		/// <summary>Clears the scene (no messages are sent), the clocks, the input and the quit flag.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Animators.Clear();
			s_DestroyQueue.Clear();
			s_LevelToLoad = -1;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
		}

		/// <summary>A GameObject that stands for a prefab asset: it is not in the scene (no messages, not found by
		/// Find/FindObjectOfType) and Instantiate copies it into the scene. Parent children to it before adding
		/// their components.</summary>
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name, true);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			s_InStep = true;
			try
			{
				RunFrame();
			}
			finally
			{
				s_InStep = false;
			}
		}

		/// <summary>True while Step runs the game's code (a component added then is added by the game at run time).</summary>
		internal static bool InStep { get { return s_InStep; } }

		static bool s_InStep;

		static void RunFrame()
		{
			Compact();
			Input.BeginFrame();
			Time.Advance();
			RunStarts();

			float dt = Time.deltaTime;
			// Each pass of this loop is one fixed step that only calls FixedUpdate. No physics
			// simulation step follows it, whereas Unity's loop runs the physics update after each
			// fixed step's FixedUpdate calls.
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, GetMessages(mb.GetType()).FixedUpdate);
				}
			}
			Time.deltaTime = dt;

			RunStarts();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, GetMessages(mb.GetType()).Update);
			}
			RunInvokes();
			ResumeCoroutines(Coroutine.WaitKind.NextFrame);
			foreach (Animator a in s_Animators.ToArray())
			{
				if (a.isActiveAndEnabled) a.UpdateAnimation();
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, GetMessages(mb.GetType()).LateUpdate);
			}
			// The player's GUI pass (the editor's OnDrawGizmos is not called).
			GUI.BeginPass();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, GetMessages(mb.GetType()).OnGUI);
			}
			RunDestroys();
			if (s_LevelToLoad >= 0) LoadLevel();
		}

		// ---- Registry ----

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Animators.RemoveAll(a => a.m_Destroyed);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && !go.transform.root.m_GameObject.m_IsAsset) yield return go;
			}
		}

		internal static IEnumerable<Object> FindLive(Type type, bool firstOnly)
		{
			bool wantsObject = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (wantsObject)
				{
					yield return go;
					if (firstOnly) yield break;
				}
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
						if (firstOnly) yield break;
					}
				}
			}
		}

		// ---- Activation ----

		internal static void RegisterBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

		internal static void RegisterAnimator(Animator a) { s_Animators.Add(a); }

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_Behaviours.Add(mb);
			Animator animator = c as Animator;
			if ((object)animator != null) s_Animators.Add(animator);
			if (c.m_GameObject.activeInHierarchy) Activate(c);
		}

		/// <summary>Sends Awake (the first time) and OnEnable to a component of an object now active in the hierarchy.</summary>
		static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null && c is Behaviour && ((Behaviour)c).m_Enabled) ((Behaviour)c).OnEnabledInScene();
			if ((object)mb == null || mb.m_Destroyed) return;
			Messages m = GetMessages(mb.GetType());
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				if (FillMissingReferences) ReferenceFiller.Fill(mb);
				Call(mb, m.Awake);
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, m.OnEnable);
		}

		/// <summary>Runs a change of activeSelf or parent on the subtree of root and sends the messages that
		/// follow from the objects that became active or inactive in the hierarchy.</summary>
		internal static void ChangeHierarchy(Transform root, Action change)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(root, subtree);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++) before[i] = subtree[i].activeInHierarchy;
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject go = subtree[i];
				if (go.m_Destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now == before[i]) continue;
				if (now)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						if (!go.activeInHierarchy) break;
						Activate(c);
					}
				}
				else
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb == null || mb.m_Destroyed) continue;
						mb.StopAllCoroutines();
						if (mb.m_Awoken && mb.m_Enabled) Call(mb, GetMessages(mb.GetType()).OnDisable);
					}
				}
			}
		}

		static void CollectSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children) CollectSubtree(c, list);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null && b.m_Enabled && (object)b.m_GameObject != null && b.m_GameObject.activeInHierarchy) b.OnEnabledInScene();
			if ((object)mb == null || mb.m_Destroyed || (object)mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
			if (!mb.m_Awoken)
			{
				Activate(mb);
				return;
			}
			Messages m = GetMessages(mb.GetType());
			Call(mb, mb.m_Enabled ? m.OnEnable : m.OnDisable);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				IEnumerator routine = Call(mb, GetMessages(mb.GetType()).Start) as IEnumerator;
				if (routine != null && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
			}
		}

		// ---- Invoke ----

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Invokes.Count == 0) continue;
				foreach (InvokeEntry e in mb.m_Invokes.ToArray())
				{
					if (mb.m_Destroyed || e.At > Time.time || !mb.m_Invokes.Contains(e)) continue;
					if (e.RepeatRate > 0f) e.At += e.RepeatRate;
					else mb.m_Invokes.Remove(e);
					InvokeByName(mb, e.MethodName, null, false);
				}
			}
		}

		// ---- Coroutines ----

		static void ResumeCoroutines(Coroutine.WaitKind phase)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Coroutines.Count == 0 || mb.m_Destroyed) continue;
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
				{
					if (co.m_Done || mb.m_Destroyed) continue;
					bool resume;
					switch (co.m_Wait)
					{
						case Coroutine.WaitKind.NextFrame:
							resume = phase == Coroutine.WaitKind.NextFrame && co.m_LastStepFrame < Time.frameCount;
							break;
						case Coroutine.WaitKind.Seconds:
							resume = phase == Coroutine.WaitKind.NextFrame && co.m_LastStepFrame < Time.frameCount && Time.time >= co.m_ResumeAt;
							break;
						case Coroutine.WaitKind.Coroutine:
							resume = phase == Coroutine.WaitKind.NextFrame && (co.m_WaitFor == null || co.m_WaitFor.m_Done);
							break;
						default:
							resume = co.m_Wait == phase;
							break;
					}
					if (resume) StepCoroutine(co);
				}
			}
		}

		/// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
		internal static void StepCoroutine(Coroutine co)
		{
			co.m_LastStepFrame = Time.frameCount;
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0)
				{
					co.Stop();
					// A coroutine waiting on this one goes on in the same frame.
					Coroutine waiter = co.m_Waiter;
					if (waiter != null && !waiter.m_Done && waiter.m_Wait == Coroutine.WaitKind.Coroutine && waiter.m_WaitFor == co) StepCoroutine(waiter);
					return;
				}
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					co.Stop();
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current == null)
				{
					co.m_Wait = Coroutine.WaitKind.NextFrame;
				}
				else if (current is WaitForSeconds)
				{
					co.m_Wait = Coroutine.WaitKind.Seconds;
					co.m_ResumeAt = Time.time + ((WaitForSeconds)current).m_Seconds;
				}
				else if (current is Coroutine)
				{
					co.m_Wait = Coroutine.WaitKind.Coroutine;
					co.m_WaitFor = (Coroutine)current;
					co.m_WaitFor.m_Waiter = co;
				}
				else if (current is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)current);
					continue;
				}
				else
				{
					co.m_Wait = Coroutine.WaitKind.NextFrame;
				}
				return;
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f) obj.m_DestroyPending = true;
			s_DestroyQueue.Add(new PendingDestroy { Target = obj, At = t <= 0f ? float.NegativeInfinity : Time.time + t });
		}

		static void RunDestroys()
		{
			if (s_DestroyQueue.Count == 0) return;
			PendingDestroy[] due = s_DestroyQueue.FindAll(d => d.At <= Time.time).ToArray();
			s_DestroyQueue.RemoveAll(d => d.At <= Time.time);
			foreach (PendingDestroy d in due) DestroyNow(d.Target);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				bool wasActive = go.activeInHierarchy;
				if (wasActive) SendDisable(go.m_Transform);
				Transform parent = go.m_Transform.m_Parent;
				DestroyTree(go);
				if ((object)parent != null) parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					Messages m = GetMessages(mb.GetType());
					if (mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Call(mb, m.OnDisable);
					if (mb.m_Awoken) Call(mb, m.OnDestroy);
					mb.m_Coroutines.Clear();
					mb.m_Invokes.Clear();
				}
				if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				return;
			}
			obj.m_Destroyed = true;
		}

		static void SendDisable(Transform t)
		{
			GameObject go = t.m_GameObject;
			if (!go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled) Call(mb, GetMessages(mb.GetType()).OnDisable);
			}
			foreach (Transform child in t.m_Children.ToArray()) SendDisable(child);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed)
				{
					if (mb.m_Awoken) Call(mb, GetMessages(mb.GetType()).OnDestroy);
					mb.m_Coroutines.Clear();
					mb.m_Invokes.Clear();
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		// ---- Levels ----

		internal static void RequestLevel(int index) { s_LevelToLoad = index; }

		static void LoadLevel()
		{
			int index = s_LevelToLoad;
			s_LevelToLoad = -1;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.m_IsAsset || (object)go.m_Transform.m_Parent != null || go.m_DontDestroyOnLoad) continue;
				DestroyNow(go);
			}
			Time.timeSinceLevelLoad = 0f;
			if (SceneLoader == null) return;
			s_InStep = false;
			try
			{
				SceneLoader(index);
			}
			finally
			{
				s_InStep = true;
			}
		}

		// ---- Messages by reflection ----

		static Messages GetMessages(Type type)
		{
			Messages m;
			if (s_Messages.TryGetValue(type, out m)) return m;
			m = new Messages
			{
				Awake = FindMessage(type, "Awake"),
				Start = FindMessage(type, "Start"),
				Update = FindMessage(type, "Update"),
				FixedUpdate = FindMessage(type, "FixedUpdate"),
				LateUpdate = FindMessage(type, "LateUpdate"),
				OnEnable = FindMessage(type, "OnEnable"),
				OnDisable = FindMessage(type, "OnDisable"),
				OnDestroy = FindMessage(type, "OnDestroy"),
				OnGUI = FindMessage(type, "OnGUI")
			};
			s_Messages[type] = m;
			return m;
		}

		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo FindMessage(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, DeclaredInstance, null, Type.EmptyTypes, null);
				if (mi != null && !mi.ContainsGenericParameters) return mi;
			}
			return null;
		}

		/// <summary>A method found by name with no parameter or with one (as SendMessage and Invoke look it up).</summary>
		static MethodInfo FindNamed(Type type, string name)
		{
			MethodInfo found;
			if (s_Named.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(DeclaredInstance))
				{
					if (mi.Name != name || mi.ContainsGenericParameters) continue;
					int n = mi.GetParameters().Length;
					if (n > 1) continue;
					if (found == null || n == 0) found = mi;
				}
			}
			s_Named[(type, name)] = found;
			return found;
		}

		static object Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null) return null;
			return Call(mb, method, null);
		}

		static object Call(MonoBehaviour mb, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
			}
			return null;
		}

		/// <summary>Calls a method of mb by name (Invoke, StartCoroutine(string), SendMessage).</summary>
		internal static object InvokeByName(MonoBehaviour mb, string methodName, object value, bool quiet)
		{
			MethodInfo mi = FindNamed(mb.GetType(), methodName);
			if (mi == null)
			{
				if (!quiet) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
				return null;
			}
			return Call(mb, mi, mi.GetParameters().Length == 0 ? null : new object[] { value });
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			bool received = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				MethodInfo mi = FindNamed(mb.GetType(), methodName);
				if (mi == null) continue;
				received = true;
				Call(mb, mi, mi.GetParameters().Length == 0 ? null : new object[] { value });
			}
			return received;
		}
	}
}
