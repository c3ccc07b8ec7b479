/*
 * Runs the pause menu. Option 0 resumes, 1 opens settings, 2 opens stats and 3 asks before
 * quitting. Update times itself with realtimeSinceStartup, which Time.timeScale doesn't affect,
 * and branches on _state. In Normal it reads input; in ConfirmRestart it runs a yes/no cutscene
 * that calls back OnYes or OnNo; in Resetting it fades a quad in, then saves or clears continue
 * data and resets the game. OnEnter stores the HUD opacity and navbar state and lowers other
 * menus' draw order; OnExit restores them.
 */
using UnityEngine;

public class StatePause : IYesNoListener, IState
{
    public const string Id = "pause";
    private enum eState { Normal, Resetting, ConfirmRestart };
    private ScreenPause _screenPause;
    /// <summary>
    /// The first Normal frame after OnEnter returns before reading input, so input is first acted
    /// on one frame after the menu opens.
    /// </summary>
    private bool _skippedFirstFrame = false;
    private int _menuIndex = 0;
    private Controller _controller;
    private Tween _outTween;
    private float _currentTime;
    private float _previousTime;
    private eState _state;
    private CutSceneOps.CutScene ConfirmCutscene;
    private NavbarState _navbarState;
    private float _hudOpacityOnEnter;

    public StatePause(ScreenPause screenPause)
    {
        _controller = MainScript.Main.Controller;
        _screenPause = screenPause;
        _screenPause.PauseTitle.Text = Localisation.Get("TITLE_PAUSE");
        _screenPause.PauseOptions[0].Text = Localisation.Get("PAUSE_MENU_0");
        _screenPause.PauseOptions[1].Text = Localisation.Get("PAUSE_MENU_1");
        _screenPause.PauseOptions[2].Text = Localisation.Get("PAUSE_MENU_2");
        _screenPause.PauseOptions[3].Text = Localisation.Get("CONTINUE_SAVE_AND_QUIT");
        HighlightFocusedMenuOption();
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    private void HighlightFocusedMenuOption()
    {
        for (int i = 0; i < _screenPause.PauseOptions.Length; i++)
        {
            if (i == _menuIndex)
            {
                _screenPause.PauseOptions[i].Color = MainScript.Main.ButtonLabelFocus;
            }
            else
            {
                _screenPause.PauseOptions[i].Color = MainScript.Main.ButtonLabelDefaultInv;
            }
        }
    }

    public void Update()
    {
        // Real time elapsed since the last Update. OnEnter sets both times equal, so the first
        // frame sees about zero.
        _currentTime = Time.realtimeSinceStartup;
        float deltaTime = _currentTime - _previousTime;
        _previousTime = _currentTime;

        // Without Abs, t swings between -ScaleAmount and +ScaleAmount: with 0.05, the title scale
        // moves between 0.95 and 1.05.
        float t = _screenPause.ScaleAmount * Mathf.Sin(Time.realtimeSinceStartup * _screenPause.ScaleSpeed);
        _screenPause.PauseTitle.transform.localScale = new Vector3(1, 1, 1) + new Vector3(1, 1, 1) * (t);
        _controller.SetVibrateToZero();
        _controller.Update(deltaTime);

        if (_state == eState.Normal)
            UpdateNormal();
        else if (_state == eState.ConfirmRestart)
        {
            ConfirmCutscene.Update();
        }
        else if (_state == eState.Resetting)
        {
            _outTween.Update(deltaTime);
            MainScript.Main.Menus.FadeQuad.Opacity = _outTween.Value;
            if (_outTween.IsFinished())
            {
                // A normal quit stores a new ContinueData. When ShouldDisplayRawQuit holds,
                // continue data is cleared instead; Reset only runs once the fade ends.
                if (!ShouldDisplayRawQuit())
                {
                    MainScript.Main.ContinueData = new ContinueData();
                    MainScript.Main.ContinueData.SaveData();
                }
                else
                {
                    MainScript.Main.ClearContinueData();
                }
                MainScript.Main.Reset();
                return;
            }
        }
    }

    private void UpdateNormal()
    {
        // Set again every frame, keeping the main menus one step behind the pause screen.
        MainScript.Main.Menus.Control.ZOrder = MainScript.Main.Menus.ScreenPause.Control.ZOrder - 1;
        if (!_skippedFirstFrame)
        {
            _skippedFirstFrame = true;
            return;
        }
        // These exits are checked before the option switch, so Accept on option 0 resumes here and
        // never reaches it.
        if (Input.GetKeyDown(KeyCode.P) || _controller.OptionsPressed || ((_menuIndex == 0 && _controller.MenuAccept) || _controller.MenuBack))     // this allows us to debug pause it works on the debug keys and the controller
        {
            SoundEffectManager.Instance.OnMenuBack();
            MainScript.Main.States.Pop();
            return;
        }
        if (_controller.MenuAccept)
        {
            // Settings and stats hide the pause labels while they are open; OnTop shows the labels
            // again when that state pops.
            if (_menuIndex == 1)
            {
                SoundEffectManager.Instance.OnMenuAccept();
                HidePauseScreen(true);
                MainScript.Main.States.Push(new StateSettings(MainScript.Main, _controller, MainScript.Main.Menus.ScreenSettings));
            }
            else if (_menuIndex == 2)
            {
                SoundEffectManager.Instance.OnMenuAccept();
                HidePauseScreen(true);
                MainScript.Main.States.Push(new StateViewStats(MainScript.Main, _controller, MainScript.Main.Menus.ScreenStats, _screenPause));
            }
            else if (_menuIndex == 3)
            {
                // The yes/no box reports through this object's OnYes or OnNo; until then, Update
                // only runs the cutscene.
                SoundEffectManager.Instance.OnMenuAccept();
                ConfirmCutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
                    new CutSceneOps.MessageYesNoBox("CONTINUE_PROMPT_WARNING", "RETURN_TO_MAIN_MENU_ACCEPT", "RETURN_TO_MAIN_MENU_DECLINE", this, true, _screenPause.Control)}, false);
                _state = eState.ConfirmRestart;
            }
        }
        // Down is checked before Up. With four options the index clamps to 0..3 without wrapping,
        // and the sound plays only when the index moves.
        if (_controller.MenuDown)
        {
            int prev = _menuIndex;
            _menuIndex = Mathf.Min(_screenPause.PauseOptions.Length - 1, _menuIndex + 1);
            if (prev != _menuIndex)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }
        else if (_controller.MenuUp)
        {
            int prev = _menuIndex;
            _menuIndex = Mathf.Max(0, _menuIndex - 1);
            if (prev != _menuIndex)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }
        HighlightFocusedMenuOption();
    }

    /// <summary>
    /// True in the tutorial or when the player is dead without hope. It decides option 3's label
    /// and whether quitting keeps continue data.
    /// </summary>
    public bool ShouldDisplayRawQuit()
    {
        return MainScript.Main.JourneyData.IsTutorial || MainScript.Main.PlayerScript.IsDeadWithoutHope();
    }

    public void OnEnter(object data = null)
    {
        SoundEffectManager.Instance.MusicController.Deactivate();
        SoundEffectManager.Instance.DeactivateLoopingSounds();
        _screenPause.gameObject.SetActive(true);
        _skippedFirstFrame = false;
        _currentTime = Time.realtimeSinceStartup;
        _previousTime = _currentTime;
        _screenPause.Control.ZOrder = 100;
        // The HUD's opacity is stored before it is hidden, and OnExit restores it along with the
        // navbar state saved below.
        _hudOpacityOnEnter = MainScript.Main.Menus.HUD.Opacity;
        MainScript.Main.Menus.HUD.Opacity = 0;
        // The render queues drop to 3000/3001 while paused; OnExit sets them to 4000/4001.
        MainScript.Main.Menus.HUD.Compass.SetRenderQueue(3000);
        MainScript.Main.Menus.HUD.CompassBoatIcon.SetRenderQueue(3001);
        SoundEffectManager.Instance.OnPauseOn();
        MainScript.Main.Menus.ScreenTreasureFound.TreasureMesh.gameObject.SetActive(false);
        // The pause screen is at ZOrder 100, so the navbar and the main menus go to 99, behind it.
        MainScript.Main.Menus.Navbar.Panel.ZOrder = MainScript.Main.Menus.ScreenPause.Control.ZOrder - 1;
        MainScript.Main.Menus.Control.ZOrder = MainScript.Main.Menus.ScreenPause.Control.ZOrder - 1;
        if (ShouldDisplayRawQuit())
        {
            _screenPause.PauseOptions[3].Text = Localisation.Get("PAUSE_MENU_3");
        }
        else
        {
            _screenPause.PauseOptions[3].Text = Localisation.Get("CONTINUE_SAVE_AND_QUIT");
        }
        _navbarState = MainScript.Main.Menus.Navbar.SaveState();
    }

    public void OnExit()
    {
        MainScript.Main.Menus.HUD.Compass.SetRenderQueue(4000);
        MainScript.Main.Menus.HUD.CompassBoatIcon.SetRenderQueue(4001);
        SoundEffectManager.Instance.MusicController.Activate();
        SoundEffectManager.Instance.ActivateLoopingSounds();
        _screenPause.gameObject.SetActive(false);
        MainScript.Main.Menus.HUD.Opacity = _hudOpacityOnEnter;
        MainScript.Main.Resume();
        SoundEffectManager.Instance.OnPauseOff();
        MainScript.Main.Menus.ScreenTreasureFound.TreasureMesh.gameObject.SetActive(true);
        MainScript.Main.Menus.Navbar.RestoreState(_navbarState);
    }

    public void OnTop()
    {
        HidePauseScreen(false);
    }

    public void HidePauseScreen(bool v)
    {
        for (int i = 0; i < _screenPause.PauseOptions.Length; i++)
        {
            _screenPause.PauseOptions[i].gameObject.SetActive(!v);
        }
        _screenPause.PauseTitle.gameObject.SetActive(!v);
    }

    public string DebugInfo
    {
        get { return "start"; }
    }

    /// <summary>
    /// Hides the main menus and the HUD and shows the fade quad at opacity 0 with ZOrder 103, with
    /// the menus at 104. Update's Resetting branch then drives the quad's opacity from the tween.
    /// </summary>
    public void OnYes()
    {
        ConfirmCutscene = null;
        _state = eState.Resetting;
        _outTween = new Tween(0, 1, 1);
        MainScript.Main.Menus.Control.gameObject.SetActive(false);
        MainScript.Main.Menus.HUD.Opacity = 0;
        MainScript.Main.Menus.FadeQuad.enabled = true;
        MainScript.Main.Menus.TitleText.Opacity = 0;
        MainScript.Main.Menus.FadeQuad.gameObject.SetActive(true);
        MainScript.Main.Menus.FadeQuad.Opacity = 0;
        MainScript.Main.Menus.FadeQuad.ZOrder = 103;
        MainScript.Main.Menus.Control.ZOrder = 104;
    }

    public void OnNo()
    {
        ConfirmCutscene = null;
        _state = eState.Normal;
    }
}
