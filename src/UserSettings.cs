using System.Text;

/// <summary>
/// The player's settings and lasting progress (audio, vibration, tutorial taken, zones unlocked,
/// treasure found, lifetime stats), kept in the encrypted preferences file through
/// PlayerPrefsMock.
/// </summary>
[System.Serializable]
public class UserSettings
{
	private const string KeyMusicVolume = "MusicVolume";
	private const string KeySFXVolume = "SFXVolume";
	private const string KeyVibrateEnable = "VibrateEnable";
	private const string KeyTakenTutorial = "TakenTutorial";
	private const string KeyZoneUnlocked = "ZoneUnlocked";
	private const string KeyTreasureFound = "TreasureFound";
	private const string KeyPrevSessionTablets = "PrevSessionTablets";
	private const string KeySeenTransferTip = "SeenTransferTip";
	private const string KeyStats = "Stats";

	public const float DefaultMusicVolume = 0.5f;
	public const float DefaultSFXVolume = 0.5f;

	public float MusicVolume = DefaultMusicVolume;
	public float SFXVolume = DefaultSFXVolume;
	public bool VibrateEnable = true;

	public bool TakenTutorial;
	/// <summary>
	/// Highest zone the start menu may warp to; 1 until the first boss is beaten.
	/// </summary>
	public int ZoneUnlocked = 1;
	// Not serialized: it comes only from the preferences file, and null means none saved yet.
	[System.NonSerialized]
	public bool[] TreasureFound;
	/// <summary>
	/// Tablets delivered in the last session, paid out as a bonus on the next island.
	/// </summary>
	public int PrevSessionTablets;
	public bool SeenTransferTip;
	/// <summary>
	/// Lifetime stats in StatTracking's save format.
	/// </summary>
	public string StatsAsString = string.Empty;

	/// <summary>
	/// Reads the preferences file, hands the saved treasure and stats to their trackers, and
	/// applies the audio and vibration settings.
	/// </summary>
	public void Load()
	{
		PlayerPrefsMock.Load();

		if (PlayerPrefsMock.HasKey(KeyMusicVolume)) MusicVolume = PlayerPrefsMock.GetFloat(KeyMusicVolume);
		if (PlayerPrefsMock.HasKey(KeySFXVolume)) SFXVolume = PlayerPrefsMock.GetFloat(KeySFXVolume);
		if (PlayerPrefsMock.HasKey(KeyVibrateEnable)) VibrateEnable = PlayerPrefsMock.GetInt(KeyVibrateEnable) != 0;
		if (PlayerPrefsMock.HasKey(KeyTakenTutorial)) TakenTutorial = PlayerPrefsMock.GetInt(KeyTakenTutorial) != 0;
		if (PlayerPrefsMock.HasKey(KeyZoneUnlocked)) ZoneUnlocked = PlayerPrefsMock.GetInt(KeyZoneUnlocked);
		if (PlayerPrefsMock.HasKey(KeyPrevSessionTablets)) PrevSessionTablets = PlayerPrefsMock.GetInt(KeyPrevSessionTablets);
		if (PlayerPrefsMock.HasKey(KeySeenTransferTip)) SeenTransferTip = PlayerPrefsMock.GetInt(KeySeenTransferTip) != 0;
		if (PlayerPrefsMock.HasKey(KeyStats)) StatsAsString = PlayerPrefsMock.GetString(KeyStats);
		if (PlayerPrefsMock.HasKey(KeyTreasureFound)) TreasureFound = FromFlags(PlayerPrefsMock.GetString(KeyTreasureFound));

		if (TreasureFound != null)
		{
			MainScript.Main.TreasureTracker.ApplyFoundTreasureData(TreasureFound);
		}
		if (!string.IsNullOrEmpty(StatsAsString))
		{
			MainScript.Main.StatTracking.ApplyGlobalStatsData(StatsAsString);
		}

		Apply();
	}

	public void Save()
	{
		PlayerPrefsMock.SetFloat(KeyMusicVolume, MusicVolume);
		PlayerPrefsMock.SetFloat(KeySFXVolume, SFXVolume);
		PlayerPrefsMock.SetInt(KeyVibrateEnable, VibrateEnable ? 1 : 0);
		PlayerPrefsMock.SetInt(KeyTakenTutorial, TakenTutorial ? 1 : 0);
		PlayerPrefsMock.SetInt(KeyZoneUnlocked, ZoneUnlocked);
		PlayerPrefsMock.SetInt(KeyPrevSessionTablets, PrevSessionTablets);
		PlayerPrefsMock.SetInt(KeySeenTransferTip, SeenTransferTip ? 1 : 0);
		PlayerPrefsMock.SetString(KeyStats, StatsAsString);
		if (TreasureFound != null)
		{
			PlayerPrefsMock.SetString(KeyTreasureFound, ToFlags(TreasureFound));
		}
		PlayerPrefsMock.Save();
	}

	/// <summary>
	/// Puts the volumes and vibration into effect; does not save.
	/// </summary>
	public void Apply()
	{
		SoundEffectManager.Instance.ApplyMusicVolume(MusicVolume);
		SoundEffectManager.Instance.ApplySoundEffectVolume(SFXVolume);
		MainScript.Main.Controller.VibrationEnabled = VibrateEnable;
	}

	/// <summary>
	/// Back to the default audio and vibration settings, applied at once. Progress is kept.
	/// </summary>
	public void Reset()
	{
		MusicVolume = DefaultMusicVolume;
		SFXVolume = DefaultSFXVolume;
		VibrateEnable = true;
		Apply();
	}

	/// <summary>
	/// Debug warp: marks the tutorial as taken (or not) and saves.
	/// </summary>
	public void DebugFinishTutorial(bool taken)
	{
		TakenTutorial = taken;
		Save();
	}

	private static string ToFlags(bool[] flags)
	{
		StringBuilder sb = new StringBuilder(flags.Length);
		for (int i = 0; i < flags.Length; ++i)
		{
			sb.Append(flags[i] ? '1' : '0');
		}
		return sb.ToString();
	}

	private static bool[] FromFlags(string text)
	{
		bool[] flags = new bool[text.Length];
		for (int i = 0; i < text.Length; ++i)
		{
			flags[i] = text[i] == '1';
		}
		return flags;
	}
}
