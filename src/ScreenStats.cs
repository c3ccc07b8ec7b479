/*
 * Fills the stats panel's header and rows for four cases: totals, zone change, death and win.
 * Awake stores each row's original value and label Y positions. Each fill then adds
 * MainScript.Main's Hack offsets to those stored Y values, not to the current position, so calling
 * the fill methods repeatedly never makes the offset pile up. Row i draws its icon from
 * IconSprites[i], its label from LabelKeys[i] and its value from stat (eTrackedStat)i, so
 * UITrackStats must have no more than the eight entries in these tables.
 */
using UnityEngine;

public class ScreenStats : MonoBehaviour
{
	public dfControl Control;
	public dfControl ControlToFade;

	// Stat stuff
	public UITrackStat[] UITrackStats;

	public static readonly string[] LabelKeys = new string[]
	{
		"STAT_LABEL_ROOMS",
		"STAT_LABEL_XP",
		"STAT_LABEL_COINS",
		"STAT_LABEL_DEATHS",
		"STAT_LABEL_RESCUES",
		"STAT_LABEL_KILLS",
		"STAT_LABEL_ITEMS",
		"STAT_LABEL_TIME"
	};

	public static readonly string[] IconSprites = new string[]
	{
		"stats_icon_room",
		"stats_icon_xp",
		"stats_icon_coins",
		"stats_icon_deaths",
		"stats_icon_rescue",
		"stats_icon_kills",
		"stats_icon_treasure",
		"stats_icon_time"
	};

	public dfSprite Header;
	public dfLabel HeaderText;
	public dfPanel Backing;
	public string[] HeaderSprites = new string[]
		{
			"stats_header_fail",
			"stats_header_win",
			"stats_header_zone",
			"stats_header_win"
		};

	/// <summary>
	/// Must run before any fill method, because they rebuild positions from ValueY and LabelY.
	/// </summary>
	public void Awake()
	{
		for (int i = 0; i < UITrackStats.Length; i++)
		{
			UITrackStats[i].ValueY = UITrackStats[i].Value.Position.y;
			UITrackStats[i].LabelY = UITrackStats[i].Name.Position.y;
		}
	}

	/// <summary>
	/// Uses index 3 of HeaderSprites, which names the same sprite as the win header. Unlike the
	/// other fills, values here come from GetLiveStats rather than the session stats.
	/// </summary>
	public void SetTotals()
	{
		Header.SpriteName = HeaderSprites[3];
		HeaderText.Text = Localisation.Get("STATS_HEADER_TOTAL");

		TrackedStats stats = MainScript.Main.StatTracking.GetLiveStats();

		for (int i = 0; i < UITrackStats.Length; i++)
		{
			UITrackStats[i].Icon.SpriteName = IconSprites[i];
			UITrackStats[i].Name.Text = Localisation.Get(LabelKeys[i]);
			UITrackStats[i].Value.Text = stats.StatAsString((eTrackedStat)i);

			Vector3 pos = UITrackStats[i].Value.Position;
			pos.y = UITrackStats[i].ValueY + MainScript.Main.HackStatValue();
			UITrackStats[i].Value.Position = pos;

			pos = UITrackStats[i].Name.Position;
			pos.y = UITrackStats[i].LabelY + MainScript.Main.HackStatLabel();
			UITrackStats[i].Name.Position = pos;
		}
	}

	internal void SetTrackedStats()
	{
		Header.SpriteName = HeaderSprites[2];
		HeaderText.Text = Localisation.Get("STATS_ZONE_CHANGE");
		SetStatsForTrack();
	}

	/// <summary>
	/// Shared by the zone-change, death and win screens. It differs from SetTotals only in reading
	/// SessionStatAsString.
	/// </summary>
	private void SetStatsForTrack()
	{
		for (int i = 0; i < UITrackStats.Length; i++)
		{
			UITrackStats[i].Icon.SpriteName = IconSprites[i];
			UITrackStats[i].Name.Text = Localisation.Get(LabelKeys[i]);
			UITrackStats[i].Value.Text = MainScript.Main.StatTracking.SessionStatAsString((eTrackedStat)i);

			Vector3 pos = UITrackStats[i].Value.Position;
			pos.y = UITrackStats[i].ValueY + MainScript.Main.HackStatValue();
			UITrackStats[i].Value.Position = pos;

			pos = UITrackStats[i].Name.Position;
			pos.y = UITrackStats[i].LabelY + MainScript.Main.HackStatLabel();
			UITrackStats[i].Name.Position = pos;
		}
	}

	public void SetDeath()
	{
		Header.SpriteName = HeaderSprites[0];
		HeaderText.Text = Localisation.Get("STATS_HEADER_DEATH");
		SetStatsForTrack();
	}

	public void SetWin()
	{
		Header.SpriteName = HeaderSprites[1];
		HeaderText.Text = Localisation.Get("STATS_HEADER_WIN");
		SetStatsForTrack();
	}

}
