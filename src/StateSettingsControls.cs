/*
 * Shows the controls screen as a state on the StateStack. It has two panels, keyboard and gamepad,
 * and only one is active at a time. OnEnter picks the starting panel from the controllerFirst
 * flag, and Triangle swaps panels and relabels navbar tip 1. Back starts the navbar press
 * animation, and Update pops the state once that animation has finished.
 */
using UnityEngine;

public class StateSettingsControls : IState
{
    #region Id

    public const string Id = "controls";

    #endregion Id

    private ScreenControls _screen;

    private Controller _controller;

    private StateStack _stack;

    /// <summary>
    /// Set by Back. From then on Update ignores input and only polls the navbar until it can pop.
    /// </summary>
    private bool _exiting = false;

    private eControlScreen _state;

	private bool		_controllerFirst;

    public StateSettingsControls(StateStack stack, ScreenControls screen, Controller controller, bool controllerFirst)
    {
        _stack = stack;

        _controller = controller;

        _screen = screen;

        _screen.ControlsXboxOne.gameObject.SetActive(false);
        _screen.ControlsKeyboard.gameObject.SetActive(true);

        _screen.GamepadRecommended.Text = Localisation.Get("GAMEPAD_RECOMMENDED");

		_controllerFirst	= controllerFirst;
    }

    #region IState implementation

    void IState.Update()
    {
        // Called without a time step, unlike the settings states, which pass their own clamped
        // delta.
        _controller.Update();

        if (_exiting)
        {                       
            if (MainScript.Main.Menus.Navbar.IsButtonPressFinished)
            {                
                _stack.Pop();
            }

            // Returning here means no input is handled while waiting for the animation.
            return;
        }

        if (_controller.TrianglePressed)
        {
            SoundEffectManager.Instance.OnMenuAccept();

            if (_state == eControlScreen.Keyboard)
            {
                _screen.ControlsKeyboard.gameObject.SetActive(false);
                _screen.ControlsXboxOne.gameObject.SetActive(true);

                _state = eControlScreen.Gamepad;

                RefreshNavBar();
            }
            else if (_state == eControlScreen.Gamepad)
            {
                _screen.ControlsKeyboard.gameObject.SetActive(true);
                _screen.ControlsXboxOne.gameObject.SetActive(false);

                _state = eControlScreen.Keyboard;

                RefreshNavBar();
            }

            // Because of this early return, a Back pressed in the same frame as Triangle is not
            // handled.
            return;
        }

        if (_controller.MenuBack)
        {
            SoundEffectManager.Instance.OnMenuBack();

            MainScript.Main.Menus.Navbar.PressButton(0);

            _exiting = true;
        }
    }

    void IState.OnEnter(object data = null)
    {
		// Make Visible
        _screen.gameObject.SetActive(true);

        _exiting = false;

        MainScript.Main.Menus.Navbar.TurnOn();

        // Keyboard is the default. The gamepad panel is shown first only when the creating state
        // asked for it.
        _state = eControlScreen.Keyboard;

		if (_controllerFirst)
		{
			_screen.ControlsKeyboard		.gameObject.SetActive(false);
			_screen.ControlsXboxOne			.gameObject.SetActive(true);

			_state							= eControlScreen.Gamepad;
		}

		RefreshNavBar();
    }

    void IState.OnExit()
    {
        // Deactivate root gameobject (using MonoBehaviour), for this state when popped off the stack.
        _screen.gameObject.SetActive(false);
    }

    void IState.OnTop()
    {

    }

    string IState.DebugInfo
    {
        // Returns its own literal rather than Id, so debug output and IdForCompare show different
        // names.
        get { return "settings_controls"; }
    }
    
    #endregion

    public string IdForCompare
    {
        get { return Id; }
    }

    public void RefreshNavBar()
    {
        MainScript.Main.Menus.Navbar.Reset();

        MainScript.Main.Menus.Navbar.SetLegend("LEGEND_CONTROLS");

        MainScript.Main.Menus.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);

        // Tip 1 always names the panel not currently shown, since Triangle switches to it.
        if (_state == eControlScreen.Keyboard)
        {
            MainScript.Main.Menus.Navbar.SetTip(1, eControlIcon.Triangle, "CONTROL_SHOW_GAMEPAD", true);
        }
        else
        {
            MainScript.Main.Menus.Navbar.SetTip(1, eControlIcon.Triangle, "CONTROL_SHOW_KEYBOARD", true);   
        }

        // ZOrder 102 and 103 are one above the values the settings screen uses, keeping this
        // screen and its navbar over it.
        _screen.Control.ZOrder = 102;
        MainScript.Main.Menus.Navbar.Panel.ZOrder = 103;
    }
}
