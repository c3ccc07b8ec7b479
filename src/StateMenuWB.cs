/*
 * Runs the workbench menu. On entry it builds four prefab option buttons (upgrade player, upgrade
 * ship, treasure vault, leave island); Update moves focus and acts on Accept, and OnExit destroys
 * the buttons. Accepting an upgrade or vault option pushes a StatePressButton, which animates the
 * navbar SELECT button and then swaps itself for the target menu. Leaving the island pops the
 * menus and pushes StateSail. Back starts an exit that runs over several frames: DoExit starts the
 * press effect and the back-panel fade, and Update swaps this state for StateFadeIn once both are
 * done.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMenuWB : StateMenuParent, IState
{
	public const string Id = "slash";
	/// <summary>
	/// These indices into the labels and _menuOptions must follow the label order, because
	/// _menuIndex is compared against them.
	/// </summary>
	public const int UpgradePlayerButton = 0;
	public const int UpgradeShipButton = 1;
	public const int TreasureVault = 2;
	public const int LeaveIsland = 3;
    private MainScript _main;
	private ScreenWorkbench _screen;
	private UIHUD _hud;
	private WorkbenchScript _workbench;
	private Controller _controller;
	private ButtonPressEffect _buttonPress;
    private int _menuIndex;
    
    /// <summary>
    /// Starts as localisation keys; OnEnter overwrites each entry with its localised text, using
    /// LEAVE_ZONE for the last entry when the zone is complete.
    /// </summary>
    private string[] MenuOptionLabels = 
        {
            "UPGRADE_PLAYER",
            "UPGRADE_SHIP",
            "TREASURE_VAULT",
            "MENU_OPTION_GO"
        };

    /// <summary>
    /// OnEnter fills this in label order, so its indices match the constants above; navigation
    /// clamps to its count.
    /// </summary>
    private List<MenuOptionScript> _menuOptions = new List<MenuOptionScript>();
    /// <summary>
    /// Cleared the first time the tutorial workbench message is shown, so this instance shows it at
    /// most once.
    /// </summary>
    private bool _firstTimeUsing = true;

	public StateMenuWB(MainScript main) : base()
	{
		_main = main;
		_screen = _main.Menus.ScreenWorkbench;
		_hud = _main.Menus.HUD;
		_workbench = _main.Island.Workbench;
		_controller = _main.Controller;
	}

	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}

	public void Update()
	{
        _main.PlayState.UpdateAmbient();
		_controller.SetVibrateToZero();
		_controller.Update();
		UpdateBackPanel();
        _screen.Navbar.ManualUpdate(Time.deltaTime);
        // During exit only the press effect and the transition advance, and the early return stops
        // input from being read. Once both are done, this state is replaced by StateFadeIn.
        if (IsExiting)
		{
			_buttonPress.Update(Time.deltaTime);
			if (IsExitTransitionDone && _buttonPress.IsFinished)
			{
				_main.States.Pop();
				_main.States.Push(new StateFadeIn());
			}
			return;
		}

        // Pulses the leave label while it can be used. t = |sin(time × speed)| lies in 0..1, so
        // with TextScaleIncrease 0.2 the scale swings between 1 and 1.2. When the label is
        // unfocused, its colour lerps toward LeaveIslandColor by t, or stays at that colour when
        // FlashColor is off.
        if (CanLeaveIsland)
        {
            float t = Mathf.Abs(Mathf.Sin(Time.time * _screen.TextScaleSpeed));
            _menuOptions[LeaveIsland].Label.gameObject.transform.localScale = Vector3.one + Vector3.one * t * _screen.TextScaleIncrease;
            if (_menuIndex != LeaveIsland)
            {
                if (!_screen.FlashColor)
                {
                    t = 1;
                }
                _menuOptions[LeaveIsland].Label.Color = Color.Lerp(MainScript.Main.ButtonLabelDefault, _screen.LeaveIslandColor, t);
            }
        }

        if (_screen.WorkbenchElementsParent.Opacity < 1.0f)
        {
            _screen.WorkbenchElementsParent.Opacity = 1.0f;
        }

		// Back is checked before Accept and returns at once, so no other input is handled in the
		// frame the exit starts.
		if (_controller.MenuBack)
		{
			SoundEffectManager.Instance.OnMenuBack();
		    DoExit();
		    return;
		}

		if (_controller.MenuAccept)
		{
			// If leaving isn't allowed, Accept only plays the refusal sound. Otherwise the crew is
			// readied and ZoneComplete is cleared. In the tutorial, the trophy is awarded and
			// TakenTutorial is saved once, before the menus pop and StateSail is pushed.
			if (_menuIndex == LeaveIsland)
			{
				if (CanLeaveIsland)
				{
                    SoundEffectManager.Instance.OnMenuAccept();
                    SoundEffectManager.Instance.OnWorkbenchLeaveIsland();
                    MainScript.Main.PlayerScript.GetCrewReadyToMoveIsland();
					_workbench.ZoneComplete = false;
                    if (MainScript.Main.JourneyData.IsTutorial)
                    {
                        Debug.Log("Tutorial complete!");
                        MainScript.TrophyManager.AwardTrophy(eTrophy.CompleteTutorial);
                        if (!MainScript.Main.UserSettings.TakenTutorial)
                        {
                            MainScript.Main.UserSettings.TakenTutorial = true;
                            MainScript.Main.UserSettings.Save();
                        }
                    }
                    _main.PopMenus();
					_main.States.Push(new StateSail());
				}
				else
				{
                    SoundEffectManager.Instance.OnMenuNo();
                }
			}
			else if (_menuIndex == UpgradePlayerButton)
			{
                SoundEffectManager.Instance.OnMenuAccept();
                // Button 1 is the SELECT tip from SetupNavbar. The upgrades menu receives this
                // state and the shared screen.
                _main.States.Push(new StatePressButton(_screen.Navbar.Buttons[1], new StateMenuUpgrades(eUpgradeType.Player, _main, _screen, this)));
			}
			else if (_menuIndex == UpgradeShipButton)
			{
                SoundEffectManager.Instance.OnMenuAccept();
                _main.States.Push(new StatePressButton(_screen.Navbar.Buttons[1], new StateMenuUpgrades(eUpgradeType.Ship, _main, _screen, this)));
			}
			else if (_menuIndex == TreasureVault)
			{
                SoundEffectManager.Instance.OnMenuAccept();
                _main.States.Push(new StatePressButton(_screen.Navbar.Buttons[1], new StateMenuVault(_main, false, _screen.GetComponent<dfControl>(), false)));
			}
		}

        // MenuUp is checked first, so it wins when both are set. The index clamps without
        // wrapping: Up at 0 stays 0. Only a real change plays the sound and re-applies the state
        // of the old and new options, which keeps the leave option disabled while CanLeaveIsland
        // is false.
        int prev = _menuIndex;
		if (_controller.MenuUp)
		{
			_menuIndex = Mathf.Max(0, _menuIndex - 1);
        }
		else if (_controller.MenuDown)
		{
			_menuIndex = Mathf.Min(_menuOptions.Count - 1, _menuIndex + 1);
		}

        if (prev != _menuIndex)
        {
            SoundEffectManager.Instance.OnMenuNavigate();
            _menuOptions[prev].SetState(IsButtonEnabled(prev), false);
            _menuOptions[_menuIndex].SetState(IsButtonEnabled(_menuIndex), true);
        }
    }

    /// <summary>
    /// Only the leave option can be disabled.
    /// </summary>
    private bool IsButtonEnabled(int index)
    {
        if (index == LeaveIsland)
        {
            return CanLeaveIsland;
        }
        return true;
    }

    internal void SetFocus(int i)
    {
        _menuIndex = i;
    }

    public void OnEnter(object data = null)
	{
        MainScript.Main.InWorkbenchMenu = true;
        CutSceneOps.SoftPause.DoPause(true);
        BackPanelFadeIn(_screen.BackingPanel);
        _screen.gameObject.SetActive(true);
        _screen.enabled = true;
        MainScript.Main.PlayerScript.CoinFullMessageTime = 0;
        MainScript.Main.PlayerScript.StandStill();
        List<dfControl> temp = new List<dfControl>();
        // Buttons stack downward by MenuSpacing: with a spacing of 40, the four sit at y 0, -40,
        // -80 and -120. All start enabled; the leave option's real state is applied after layout.
        for (int i = 0; i < MenuOptionLabels.Length; i++)
        {
            if (i == LeaveIsland && _workbench.ZoneComplete)
            {
                MenuOptionLabels[i] = Localisation.Get("LEAVE_ZONE");
            }
            else
            {
                MenuOptionLabels[i] = Localisation.Get(MenuOptionLabels[i]);    // this needs to be here because of localisation changes
            }
            dfControl btn = _screen.MenuOptions.AddPrefab(_main.Menus.HUD.PrefabMenuButton);
            temp.Add(btn);
            btn.Pivot = dfPivotPoint.MiddleCenter;
            btn.Anchor = dfAnchorStyle.CenterHorizontal;
            MenuOptionScript opt = btn.gameObject.GetComponent<MenuOptionScript>();
            opt.Text = MenuOptionLabels[i];
            _menuOptions.Add(opt);
            opt.Control.Position = new Vector3(0, i * -_screen.MenuSpacing, 0);
            _menuOptions[i].SetState(true, i == _menuIndex);
        }

        Debug.Log("Can leave island? " + CanLeaveIsland);

        // After the layout reset, each button shifts left by half its width to centre on its
        // anchor.
        _screen.MenuOptions.ResetLayout();
        for (int i = 0; i < temp.Count; i++)
        {
            temp[i].Position = new Vector3(-temp[i].Width / 2, temp[i].Position.y, 0);
        }
        // Re-applies the leave option's state, because the loop enabled every option.
        _menuOptions[LeaveIsland].SetState(CanLeaveIsland, LeaveIsland == _menuIndex);

        SetupNavbar();
        _screen.Navbar.TurnOn();
        SoundEffectManager.Instance.OnWorkbenchOpen();

        // Shown only on first use in the tutorial, with exactly one tablet and the workbench not
        // yet visited. It is pushed as a cutscene above this state, and both flags are set so it
        // doesn't repeat.
        if (_firstTimeUsing && MainScript.Main.JourneyData.IsTutorial && MainScript.Main.PlayerScript.TabletAmount == 1 && !MainScript.Main.Island.TutorialVisitedWorkbench)
        {
            _firstTimeUsing = false;
            MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] 
                {
                    new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.WorkbenchUseMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept)
                }, false);
            MainScript.Main.States.Push(MainScript.Main.Cutscene);
            MainScript.Main.Island.TutorialVisitedWorkbench = true;
        }

        _menuOptions[LeaveIsland].Label.gameObject.transform.localScale = Vector3.one; // the label is scaled up while flashing, so make sure it's put back to normal
    }

    /// <summary>
    /// True with at least one tablet or a completed zone, except on the Atlantis boss step, where
    /// it is always false.
    /// </summary>
    private bool CanLeaveIsland
    {
        get
        {
            return (MainScript.Main.PlayerScript.TabletAmount > 0 || _workbench.ZoneComplete) && !(MainScript.Main.JourneyData.IsBoss && MainScript.Main.JourneyData.Zone == eZone.Atlantis);
        }
    }


	public void OnExit()
	{
        MainScript.Main.InWorkbenchMenu = false;
        CutSceneOps.SoftPause.DoPause(false);
        _screen.Navbar.gameObject.SetActive(false);
        _screen.gameObject.SetActive(false);
		_screen.enabled = false;
		_hud.enabled = true;
		// Manually clear out the separate menu
		for (int i = _screen.MenuOptions.gameObject.transform.childCount - 1; i >= 0; i--)
		{
			// Counting down from the last child keeps every index in range while children are
			// removed.
			Transform child = _screen.MenuOptions.gameObject.transform.GetChild(i);
			GameObject.Destroy(child.gameObject);
		}
        if (!(_screen.Navbar.HasFinishedEntrance))
        {
            _screen.Navbar.OnExit();
        }
        SoundEffectManager.Instance.OnWorkbenchClose();
    }

    public string DebugInfo
    {
        get { return "workbench_main_menu"; }
    }

    /// <summary>
    /// Runs when a state pushed above this one pops; the shared navbar is switched back to this
    /// menu's legend and tips.
    /// </summary>
    public void OnTop()
    {
        SetupNavbar();
    }

    private void SetupNavbar()
    {
        _screen.Navbar.gameObject.SetActive(true);
        _screen.Navbar.Reset();
        _screen.Navbar.SetLegend("LEGEND_WORKBENCH");
        // Tip slots 0 (BACK) and 1 (SELECT) are the buttons that DoExit and the accept branches
        // animate by index.
        _screen.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
        _screen.Navbar.SetTip(1, eControlIcon.Accept, "SELECT", true);
        _screen.Navbar.TurnOn();
    }

	internal void DoExit()
	{
		// Returns if an exit is already under way, so a repeated Back press doesn't restart the
		// press effect.
		if (_exiting)
		{
			return;
		}
        _buttonPress = new ButtonPressEffect(_screen.Navbar.Buttons[0], 1.1f, 0.2f);
        _screen.Navbar.TurnOff();
        BackPanelFadeOut();
	}
}
