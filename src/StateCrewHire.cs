/*
 * Shows a dialog for one crew member and hires them on accept. OnEnter soft-pauses, fills the card
 * and navbar, and starts a fade-in tween. Each Update applies that tween's value to the panel,
 * card and details, and its inverse to the HUD. Back or a successful hire calls DoExit, which
 * starts a fade-out, and Update pops the state once the fade ends. R1 pushes the manage-crew state
 * on top, and OnTop rebuilds the screen on return. OnExit lifts the pause and may start a tutorial
 * cutscene that leads to the map.
 */
using UnityEngine;

public class StateCrewHire : IState
{
	public const string Id = "hire_crew";
	private MainScript _main;
	private ScreenCrewHire _screen;
	private Controller _controller;
	private CrewStats _crewStats;
	private Brain _crewBrain;
	/// <summary>
	/// Placeholder until OnEnter replaces it with the fade-in.
	/// </summary>
	private Tween _exitTween = new Tween(0f,0f,0f);
	private float _fadeTime = 1f;
	private bool _exiting;
	private PlayerScript _player;
	private bool _fireTutorialDialog;

	public StateCrewHire(MainScript main,CrewStats crewStats,PlayerScript player)
	{
		_main = main;                                        
		_screen = _main.Menus.ScreenCrewHire;
		_controller = _main.Controller;
		_crewStats = crewStats;
		_crewBrain = crewStats.GetComponent<Brain>();
		_player = player;
		// Both fades take as long as the navbar's move.
		_fadeTime = _screen.Navbar.MoveTime;

		_screen.Title.Text = Localisation.Get("TITLE_HIRE_CREW");
	}

	public string IdForCompare {get{return Id;}}

	public void Update()
	{
		_controller.SetVibrateToZero();

		_main.CameraController.UpdateCameraControls(false,false,false);
		_screen.Navbar.ManualUpdate(Time.deltaTime);
		_exitTween.Update(Time.deltaTime);
		_screen.BackingPanel.Opacity = _exitTween.Value;
		_screen.Control.Opacity = _exitTween.Value;
		_screen.SetCrewDetailsOpacity(_exitTween.Value);
		_screen.Card.SetOpacity(_exitTween.Value);

		// The HUD fades opposite to the dialog: at a tween value of 0.25 the HUD is at 0.75.
		MainScript.Main.Menus.HUD.Opacity = 1f - _exitTween.Value;
	
		// While exiting, input is ignored and the state pops only after the fade-out finishes.
		if(_exiting)
		{
			if(_exitTween.IsFinished()) _main.States.Pop();
			return;
		}


		if(_controller.MenuBack)
		{
            Debug.Log("EXIT PRESSED IN SCREEN CREW HIRE");
            SoundEffectManager.Instance.OnMenuBack();
            DoExit(0);
		}
		else if(_controller.MenuAccept)
		{
			// With no room in the player's line, the hire is refused with the no sound and nothing
			// else changes.
			if(_player.Line.IsSpaceForOneMore)
			{
                SoundEffectManager.Instance.OnMenuAccept();

                //Set the crew to hired etc.
                Brain brain = _crewBrain;
                brain.Tracker.Hired = true;

                // Stats, the trophy counter and the tutorial flag count a crew member only on
                // their first hire. OnExit acts on the flag.
                if (brain.FirstTimeHired)
                {
                    MainScript.Main.StatTracking.TrackCrewRescued();
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.HireAmount, 1);

                    brain.FirstTimeHired = false;

                    if (MainScript.Main.JourneyData.IsTutorial)
                    {
                        _fireTutorialDialog = true;
                    }
                }

                //Set home position to near the ship.
                if (MainScript.Main != null)
                {
                    MainScript main = MainScript.Main;
                    Debug.Log("Setting home position to near boat");
                    brain.HomeNavNode = main.Island.NavNodeNearShip;
                }

                _player.Line.AddFollower(_crewStats);
                _exitTween = new Tween(1f, 0f, Mathf.Max(_fadeTime), Tween.EaseInCirc);
                _crewStats.State = eCrewState.Following;
                brain.MoveToState("air_punch");
                brain.Tracker.Status = eActorStatus.Jump;

                SoundEffectManager.Instance.OnCrewHire(_crewStats.Gender);

                // Index 1 is the hire tip set in SetupNavbar, so that button shows as pressed.
                DoExit(1);
			}
			else
			{
				SoundEffectManager.Instance.OnMenuNo();
			}
		}
        else if (_controller.R1Pressed)
        {
            // The screen stays hidden under the manage-crew state. OnTop reshows it and rebuilds
            // the navbar when this state is on top again.
            _screen.gameObject.SetActive(false);
            SoundEffectManager.Instance.OnMenuAccept();
            MainScript.Main.States.Push(new StateManageCrew(MainScript.Main, MainScript.Main.PlayerScript, eManageEnterMode.FromHire));  
        }
	}

	private void DoExit(int buttonIndex)
	{
		// Repeat calls are ignored once exiting, so the fade never restarts. A button index of -1
		// skips the navbar press.
		if(_exiting) return;

        if (buttonIndex != -1) _screen.Navbar.PressButton(buttonIndex);
        _main.Menus.HUD.ControlParent.enabled = true;
        _main.Menus.HUD.Opacity = 0f;
		_exitTween = new Tween(1f,0f,_fadeTime,Tween.EaseInCirc);
		_screen.Navbar.TurnOff();
		_exiting = true;
		_main.Menus.HUD.ControlParent.enabled = true;
	}

	public void OnEnter(object data = null)
	{
		MainScript.Main.PlayerScript.Line.ManualUpdate();

		CutSceneOps.SoftPause.DoPause(true);
		_screen.gameObject.SetActive(true);
		// The fade-in runs from 0 to 1. The opacities are zeroed here so nothing flashes before
		// the first Update.
		_exitTween = new Tween(0f,1f,_fadeTime,Tween.EaseOutCirc);
		_exiting = false;
		_screen.BackingPanel.Opacity = 0f;
		_screen.Control.Opacity = 0f;
		_screen.SetCrewDetailsOpacity(0f);
		_screen.Card.SetOpacity(0f);

		_screen.Card.SetCrew(_crewStats,false);

		_screen.FillTraits(_crewStats.Traits);

        SetupNavbar();
        _screen.Navbar.TurnOn();

        if (_player.PartyMode == ePartyMode.Huddle) _player.HuddleDisband();
	}


    private void SetupNavbar()
    {
        _screen.Navbar.Reset();
        _screen.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
        // The hire tip is enabled only while the line has room. OnTop re-checks this after crew
        // management.
        _screen.Navbar.SetTip(1, eControlIcon.Accept, "HIRE_PROMPT", _player.Line.IsSpaceForOneMore);
        _screen.Navbar.SetTip(2, eControlIcon.R1, "MANAGE_PROMPT", true);

        _screen.Navbar.SetLegend("LEGEND_STRANDED_HIRE");
    }

	public void OnExit()
	{
		CutSceneOps.SoftPause.DoPause(false);

		//Turn off press prompt if the crew was hired.
		if(_crewStats == null || _crewStats.GetComponent<AITracker>().Hired)
		{
			_main.Menus.TurnOffPressPrompt();
		}

		_screen.BackingPanel.Opacity = 0f;
		_main.Menus.HUD.Opacity = 1f;
		_screen.gameObject.SetActive(false);

        //Update navbar after a hire.
        MainScript.Main.TriggerSet.RefreshNavbar();

		// The flag is cleared before firing, so the tutorial dialog runs once per flagged hire.
		if(_fireTutorialDialog)
		{
			_fireTutorialDialog = false;
			FireTutorialDialog();
		}
	}

	private void FireTutorialDialog()
	{
		// The cutscene pauses, takes the camera, shows two tutorial messages, then releases both.
		// After that the cutscene state moves on to the map in tutorial mode.
		MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene
        (new ICutSceneOp[]
         {
             new CutSceneOps.SoftPause(true),
             new CutSceneOps.OverrideCamera(true),
             new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.OnHireMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept),
			 new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.GetOnHireMessageTouchCrossPlatform(), CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Map),
             new CutSceneOps.SoftPause(false),
             new CutSceneOps.OverrideCamera(false)
         }, false);
		MainScript.Main.Cutscene.NextState = new StateMap(_main,_main.PlayerScript,eMapState.Tutorial);
		MainScript.Main.States.Push(MainScript.Main.Cutscene);
	}

    public string DebugInfo
    {
        get { return "StateCrewHire"; }
    }

    public void OnTop()
    {
        _screen.gameObject.SetActive(true);
        SetupNavbar();
    }
}
