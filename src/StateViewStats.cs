/*
 * Shows the stats screen with a one-button navbar and pops itself from the main state stack after
 * a back press. The pop waits for the navbar's button-press animation to finish. The controller is
 * polled every frame in both states.
 */
using UnityEngine;

public class StateViewStats : IState
{
    public const string Id = "view_stats";

    public enum eState
    {
        Running,
        Exiting
    }

    private ScreenStats     _screen;
    private Controller      _controller;
    private MainScript      _main;
    private UINavbar        _navbar;
    private StateStack      _stack;
    private ScreenPause     _pauseScreen;


    private eState _state;

    public StateViewStats(MainScript main, Controller controller, ScreenStats screen, ScreenPause pauseScreen)
    {
        _screen     = screen;
        _controller = controller;
        _main       = main;
        _navbar     = _main.Menus.Navbar;
        _stack      = main.States;
        _pauseScreen = pauseScreen;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        _controller.Update();

        switch (_state)
        {
            case eState.Running:
                // A back press animates navbar button 0, hides the navbar and switches to Exiting.
                // After that, further presses are ignored.
                if (_controller.MenuBack)
                {
                    SoundEffectManager.Instance.OnMenuBack();
                    _navbar.PressButton(0);
                    _navbar.TurnOff();
                    _state = eState.Exiting;
                }
                break;
            case eState.Exiting:
                // The pop is held back until the navbar reports the press animation done, so the
                // animation is not cut off.
                if (_navbar.IsButtonPressFinished)
                {
                    _stack.Pop();
                }
                break;
        }
    }

    void SetupNavbar()
    {
        _navbar.Reset();
        _navbar.SetLegend("LEGEND_VIEW_STATS");
        _navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
        _navbar.TurnOn();
    }

    public void OnEnter(object data = null)
    {
        _screen.gameObject.SetActive(true);
        SetupNavbar();

        // Set render order
        _screen.Control.ZOrder = 102;
        _navbar.Panel.ZOrder = 103;

        // Totals are refreshed on every entry, so the screen shows the current values each time it
        // opens.
        _screen.SetTotals();
    }

    public void OnExit()
    {
        _screen.gameObject.SetActive(false);
    }

    public void OnTop()
    {
        
    }

    public string DebugInfo { get { return Id; } }
}
