// Stand-in for the SteamManager helper script that comes with Steamworks.NET: no Steam client is
// started; once its Awake has run, Steam counts as initialised, and each frame its Update runs the
// callbacks that the Steam stand-in has queued.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;
	private bool m_bInitialized;

	/// <summary>True while a SteamManager that has been awoken is alive.</summary>
	public static bool Initialized
	{
		get { return s_instance != null && s_instance.m_bInitialized; }
	}

	private void Awake()
	{
		s_instance = this;
		m_bInitialized = true;
	}

	private void OnDestroy()
	{
		if (s_instance != this)
		{
			return;
		}
		s_instance = null;
		m_bInitialized = false;
		CallbackDispatcher.Shutdown();
	}

	private void Update()
	{
		if (!m_bInitialized)
		{
			return;
		}
		CallbackDispatcher.RunCallbacks();
	}
}
