/*
 * Runs a warp selection screen: up and down move a clamped highlight, back pops the state, and
 * accept pops it and then warps to the chosen zone. OnEnter silences music, hides the HUD and
 * saves the navbar state. OnExit reverses each of these steps. The first Update after entry
 * returns at once, so the controller is first polled on the second frame.
 */
using UnityEngine;
using System.Text;

public class StateWarp : IState
{
    public const string Id = "warp";

    Controller      _controller;
    ScreenWarp      _screen;
    StateStack      _stack;

    NavbarState     _navbarState;

    bool _skippedFirstFrame;

    public StateWarp(StateStack stack, ScreenWarp screen, Controller controller)
    {
        _screen     = screen;
        _stack      = stack;
        _controller = controller;
    }

    void IState.Update()
    {
        if (!_skippedFirstFrame)
        {
            _skippedFirstFrame = true;
            return;
        }

        _controller.Update();

        if(_controller.MenuBack)
        {
            SoundEffectManager.Instance.OnMenuBack();
            MainScript.Main.States.Pop();
            return;
        }

        if(_controller.MenuAccept)
        {
            MainScript.Main.UserSettings.DebugFinishTutorial(true);
            MainScript.Main.States.Pop();
            // Row 0 maps to the eZone whose value is 1, row 1 to value 2, and so on. Warp is
            // called after Pop, with 1 as its second argument.
            MainScript.Main.Warp((eZone)(_screen.Index + 1), 1);
            return;
        }

        if(_controller.MenuDown)
        {
            int prevIndex = _screen.Index;
            // The index is clamped to the last option, and the navigate sound plays only if it
            // moved.
            _screen.Index  = Mathf.Min(_screen.WarpOptions.Length - 1, _screen.Index + 1);

            if (prevIndex != _screen.Index)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }
        else if (_controller.MenuUp)
        {
            int prevIndex = _screen.Index;
            _screen.Index = Mathf.Max(0, _screen.Index - 1);

            if (prevIndex != _screen.Index)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }

        UpdateMenu(0.0f);
    }
    void IState.OnEnter(object data)
    {
        SoundEffectManager.Instance.MusicController.Deactivate();

        _screen.gameObject.SetActive(true);

        _skippedFirstFrame = false;

        MainScript.Main.Menus.HUD.Opacity = 0.0f;

        // Kept so OnExit can put the navbar back the way it was.
        _navbarState = MainScript.Main.Menus.Navbar.SaveState();

        UpdateMenu(30.0f);

        // Debug
        _screen.DebugOut = TrophyDataAsString();
        
    }
    void IState.OnExit()
    {
        SoundEffectManager.Instance.MusicController.Activate();

        _screen.gameObject.SetActive(false);
        MainScript.Main.Menus.HUD.Opacity = 1.0f;
        SoundEffectManager.Instance.OnPauseOff();
        MainScript.Main.Menus.Navbar.RestoreState(_navbarState);
    }
    void IState.OnTop()
    {
        
    }
    string IState.DebugInfo { get { return "state_warp"; } }

    public string IdForCompare { get { return Id; } }

    /// <summary>
    /// Sets the highlighted row to the focus colour and every other row to the default inverse
    /// colour.
    /// </summary>
    private void UpdateMenu(float dt)
    {
        for(int i = 0; i < _screen.WarpOptions.Length; ++i)
        {
            if (i == _screen.Index)
            {
                _screen.WarpOptions[i].Color = MainScript.Main.ButtonLabelFocus;
            }
            else
            {
                _screen.WarpOptions[i].Color = MainScript.Main.ButtonLabelDefaultInv;
            }
        }
    }

    private string TrophyDataAsString()
    {
        StringBuilder data = new StringBuilder();

        // Writes one line per count for indices 0 to 19, each with its eTrophyCount name and the
        // value from TrophyManager.GetCount.
        for (int i = 0; i < 20; ++i)
        {
            data.AppendLine(string.Format("{0}: {1}", ((eTrophyCount)i).ToString(), MainScript.TrophyManager.GetCount(i)));
        }

        return data.ToString();
    }
}
