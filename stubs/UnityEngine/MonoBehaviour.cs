// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of scripts; coroutines and Invoke run in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_AddedAtRuntime;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<EngineLoop.InvokeEntry> m_Invokes = new List<EngineLoop.InvokeEntry>();

		public static void print(object message) { Debug.Log(message); }

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, null);
			m_Coroutines.Add(co);
			EngineLoop.StepCoroutine(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineLoop.InvokeByName(this, methodName, value, true);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			m_Coroutines.Add(co);
			EngineLoop.StepCoroutine(co);
			return co;
		}

		[Obsolete("StartCoroutine_Auto has been deprecated. Use StartCoroutine instead")]
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
			{
				if (co.m_Root == routine) co.Stop();
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
			{
				if (co.m_MethodName == methodName) co.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time)
		{
			m_Invokes.Add(new EngineLoop.InvokeEntry(methodName, Time.time + Math.Max(0f, time), -1f));
		}

		/// <summary>
		/// Unity throws when repeatRate is not above a small positive bound, but this stub queues
		/// an entry for any rate, including zero or negative.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_Invokes.Add(new EngineLoop.InvokeEntry(methodName, Time.time + Math.Max(0f, time), repeatRate));
		}

		public void CancelInvoke() { m_Invokes.Clear(); }

		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(e => e.MethodName == methodName); }

		public bool IsInvoking() { return m_Invokes.Count > 0; }

		public bool IsInvoking(string methodName) { return m_Invokes.Exists(e => e.MethodName == methodName); }
	}
}
