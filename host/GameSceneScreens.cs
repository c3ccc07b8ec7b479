using System;
using UnityEngine;

/// <summary>
/// The menu screens that states open over play (crew management, the run's stats, the warp menu),
/// the menu colours MainScript hands the screens, the crew's places on the ship, and the screens
/// that start hidden until their state opens them.
/// </summary>
public static partial class GameScene
{
	/// <summary>
	/// The menu label colours: the focused label, the others (on light and on dark backings) and
	/// the disabled ones; and the buttons' own. Placeholders, only apart from each other.
	/// </summary>
	static void SetMenuColours(MainScript main)
	{
		main.ButtonLabelFocus = Color.yellow;
		main.ButtonLabelDefault = Color.white;
		main.ButtonLabelDefaultInv = Color.black;
		main.ButtonLabelDisabled = Color.gray;
		main.ButtonDefault = Color.white;
		main.ButtonDisabled = Color.gray;
	}

	/// <summary>
	/// The screen is built active, so that its parts wake with the scene, and hidden once the scene
	/// has woken: its state shows it.
	/// </summary>
	static void StartHidden(Component screen)
	{
		s_LeftNull.Add(() => screen.gameObject.SetActive(false));
	}

	/// <summary>A crew card: its glow, locked and empty icons, and the crew member's health and XP.</summary>
	static UICrewCard2 CrewCard(GameObject parent, string name)
	{
		GameObject obj = Child(parent, name);
		UICrewCard2 card = obj.AddComponent<UICrewCard2>();
		card.Control = obj.AddComponent<dfControl>();
		card.Focus = Child(obj, "Focus").AddComponent<SpriteRenderer>();
		card.LockedIcon = Child(obj, "LockedIcon").AddComponent<dfControl>();
		card.EmptyIcon = Child(obj, "EmptyIcon").AddComponent<dfControl>();
		card.CrewDetails = Child(obj, "CrewDetails").AddComponent<dfControl>();
		card.HealthBar = Child(card.CrewDetails.gameObject, "HealthBar").AddComponent<dfSprite>();
		card.XPLabel = Child(card.CrewDetails.gameObject, "XPLabel").AddComponent<dfLabel>();
		return card;
	}

	/// <summary>
	/// Crew management (the crew menu): its navbar, a card for each of StateManageCrew's four
	/// slots, the card that flies out to show one crew member, and a name and description row per
	/// trait slot.
	/// </summary>
	static ScreenManageCrew BuildManageCrewScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "ManageCrew");
		ScreenManageCrew screen = obj.AddComponent<ScreenManageCrew>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.BackingPanel = Child(obj, "BackingPanel").AddComponent<dfPanel>();
		screen.OverlayPanel = Child(obj, "OverlayPanel").AddComponent<dfControl>();
		screen.Navbar = BuildNavbar(obj);
		screen.Cards = new UICrewCard2[4];
		for (int i = 0; i < screen.Cards.Length; i++)
		{
			screen.Cards[i] = CrewCard(obj, "Card" + i);
		}
		screen.CrewCard = CrewCard(obj, "CrewCard");
		screen.CrewDetails = Child(obj, "CrewDetails").AddComponent<dfControl>();
		screen.TitleTraitH2 = Child(obj, "TitleTraitH2").AddComponent<dfLabel>();
		screen.TraitNames = Labels(screen.CrewDetails.gameObject, "TraitName", CrewTraitSettings.MaxTraits);
		screen.TraitDescriptions = Labels(screen.CrewDetails.gameObject, "TraitDescription", CrewTraitSettings.MaxTraits);
		StartHidden(screen);
		return screen;
	}

	/// <summary>The run's stats: a row (icon, name, value) for each of ScreenStats.LabelKeys, under a header.</summary>
	static ScreenStats BuildStatsScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Stats");
		ScreenStats screen = obj.AddComponent<ScreenStats>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.ControlToFade = screen.Control;
		screen.Backing = Child(obj, "Backing").AddComponent<dfPanel>();
		screen.Header = Child(obj, "Header").AddComponent<dfSprite>();
		screen.HeaderText = Child(obj, "HeaderText").AddComponent<dfLabel>();
		screen.UITrackStats = new UITrackStat[ScreenStats.LabelKeys.Length];
		for (int i = 0; i < screen.UITrackStats.Length; i++)
		{
			GameObject row = Child(obj, "Stat" + (eTrackedStat)i);
			UITrackStat stat = row.AddComponent<UITrackStat>();
			stat.Icon = Child(row, "Icon").AddComponent<dfSprite>();
			stat.Name = Child(row, "Name").AddComponent<dfLabel>();
			stat.Value = Child(row, "Value").AddComponent<dfLabel>();
			screen.UITrackStats[i] = stat;
		}
		StartHidden(screen);
		return screen;
	}

	/// <summary>The warp menu: an option for each zone after the tutorial, in eZone's order, named after it.</summary>
	static ScreenWarp BuildWarpScreen(GameObject ui)
	{
		GameObject obj = Child(ui, "Warp");
		ScreenWarp screen = obj.AddComponent<ScreenWarp>();
		screen.Control = obj.AddComponent<dfControl>();
		screen.WarpOptions = Labels(obj, "WarpOption", (int)eZone.Atlantis);
		for (int i = 0; i < screen.WarpOptions.Length; i++)
		{
			screen.WarpOptions[i].Text = ((eZone)(i + 1)).ToString();
		}
		StartHidden(screen);
		return screen;
	}

	/// <summary>
	/// Where the crew stand on the deck when the ship lands (one place for each of the four crew
	/// slots), and where a dismissed crew member is sent to wait, at the deck's other end.
	/// </summary>
	static void AddCrewPlaces(DockScript dock)
	{
		dock.CrewSpawnLocators = new GameObject[4];
		dock.CrewDismissLocators = new GameObject[dock.CrewSpawnLocators.Length];
		for (int i = 0; i < dock.CrewSpawnLocators.Length; i++)
		{
			dock.CrewSpawnLocators[i] = Child(dock.gameObject, "CrewSpawn" + i);
			dock.CrewSpawnLocators[i].transform.localPosition = new Vector3(-3f + 2f * i, 0f, -2f);
			dock.CrewDismissLocators[i] = Child(dock.gameObject, "CrewDismiss" + i);
			dock.CrewDismissLocators[i].transform.localPosition = new Vector3(-3f + 2f * i, 0f, 3f);
		}
	}
}
