/*
 * Holds the HUD, navbar, screens and message-box prefabs assigned in the inspector. Update
 * advances the navbar with a delta taken from Time.realtimeSinceStartup, so navbar timing is
 * unaffected by Time.timeScale. The TurnOnPrompt overloads reset the navbar, set its legend and
 * one or two button tips, then turn it on. TurnOnGameMode deactivates a fixed set of full-screen
 * menus.
 */
using UnityEngine;

/// <summary>
/// Handles the menus and HUD
/// </summary>
public class Menus : MonoBehaviour
{
    public dfControl Control;
    public dfPanel FadeQuad;
    public dfLabel PSXText;

    public UIHUD HUD;
    public UINavbar Navbar;

    public Camera UICamera;

    public GameObject PrefabFloater;

    public dfSprite Spinner;
    public dfLabel TitleText;



    public ScreenWorkbench ScreenWorkbench;
    public ScreenCrewHire ScreenCrewHire;
    public ScreenManageCrew ScreenManageCrew;
    public ScreenVault ScreenVault;
    public ScreenMap ScreenMap;
    public ScreenPause ScreenPause;
    public ScreenChooseIsland ScreenChooseIsland;
    public ScreenCredits ScreenCredits;
    public ScreenAnnounceBoss ScreenAnnounceBoss;
    public ScreenUpgrade ScreenUpgrade;
    public ScreenCharSelect ScreenCharacterSelect;
    public ScreenTreasureFound ScreenTreasureFound;
    public ScreenSettings ScreenSettings;
    public ScreenControls ScreenControls;
    public ScreenSettingsGraphics ScreenSettingsGraphicsLinux;
    public ScreenSettingsGraphics ScreenSettingsGraphicsWin;
    /// <summary>
    /// Always returns the Windows graphics screen; the Linux one is held in its own field but is
    /// not returned here.
    /// </summary>
    public ScreenSettingsGraphics ScreenSettingsGraphics { get { return ScreenSettingsGraphicsWin; } }

    public ScreenStats ScreenStats;
    public ScreenWarp ScreenWarp;

    #region stuff
    public ScreenStart StartMenu;
    public UISplashScreens Splash;
    public UIBonusMessage BonusMessage;
    public UIMessageBox PrefabMessageBox;
    public UIMessageBox PrefabMessageBoxLeft;
    public UIMessageBox PrefabTalkBox;
    public UIMessageBox PrefabTalkBoxSmall;
    public UIYesNoBox PrefabMessageBoxYesNo;
    public DurationBonus DurationBonus;
    #endregion

    private float _currentTime;
    /// <summary>
    /// Starts at 0, so the first delta passed to the navbar equals the whole time since startup.
    /// </summary>
    private float _previousTime;
    public GameObject ShipResources;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Timing only advances while Navbar is assigned, so after a gap the next delta covers the
        // whole gap.
        if (Navbar != null)
        {
            _currentTime = Time.realtimeSinceStartup;
            float deltaTime = _currentTime - _previousTime;
            _previousTime = _currentTime;

            Navbar.ManualUpdate(deltaTime);
        }
}

    public void TurnOnPrompt(string legend, string promptText, bool enabled = true)
    {
        Navbar.Reset();
        Navbar.SetLegend(legend);
        // The single prompt uses tip slot 0 for the Accept button.
        Navbar.SetTip(0, eControlIcon.Accept, promptText, enabled);
        Navbar.TurnOn();
    }

    internal void TurnOnPrompt(string legend, string promptText, bool enabledX, string promptTextTri, bool enabledTri)
    {
        Navbar.Reset();
        Navbar.SetLegend(legend);
        // Triangle goes in slot 0 and Accept in slot 1, so Accept sits in a different slot than in
        // the single-prompt overload.
        Navbar.SetTip(0, eControlIcon.Triangle, promptTextTri, enabledTri);
        Navbar.SetTip(1, eControlIcon.Accept, promptText, enabledX);
        Navbar.TurnOn();
    }

    public void TurnOffPressPrompt()
    {
        Navbar.TurnOff();
    }

    /// <summary>
    /// ScreenPause, ScreenCredits, ScreenAnnounceBoss, ScreenSettings, ScreenControls, the graphics
    /// screens, ScreenStats and ScreenWarp are not touched and keep their current active state.
    /// </summary>
    internal void TurnOnGameMode()
    {
        this.ScreenWorkbench.gameObject.SetActive(false);
        this.ScreenCrewHire.gameObject.SetActive(false);
        this.ScreenVault.gameObject.SetActive(false);
        this.ScreenMap.gameObject.SetActive(false);
        this.ScreenCharacterSelect.gameObject.SetActive(false);
        this.ScreenUpgrade.gameObject.SetActive(false);
        this.StartMenu.gameObject.SetActive(false);
        this.ScreenManageCrew.gameObject.SetActive(false);
        this.ScreenChooseIsland.gameObject.SetActive(false);
        this.ScreenTreasureFound.gameObject.SetActive(false);

    }
}
