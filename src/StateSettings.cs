/*
 * Runs the settings menu as one IState on the shared StateStack. Each Update reads the Controller
 * and moves a clamped highlight over the screen's SettingList. It writes music, SFX and vibration
 * changes straight into UserSettings, calling Apply after each change, and pushes sub-states for
 * controls, credits and graphics. Back switches to an Exiting phase that waits for the navbar
 * press animation before popping. While the game is paused, the screen's own Music source fades
 * toward the master music volume in Running and toward zero in Exiting. OnEnter loads the widgets
 * from UserSettings, OnExit saves them, and OnTop re-shows the screen and navbar.
 */
using UnityEngine;
public class StateSettings : IState
{
    public const string		Id				= "menu_settings";
	/// <summary>
	/// Multiplier on deltaTime for the paused-music fade. At 1.0 and a 0.0167 s frame, Lerp closes
	/// about 1.7% of the gap to the target volume each frame.
	/// </summary>
	private const float		MusicFadeSpeed	= 1.0f;

	/// <summary>
	/// Running handles all input. Exiting ignores input and only waits for the Back button press
	/// animation before popping.
	/// </summary>
	public	enum eState
	{
		Running,
		Exiting,
	}

    private ScreenSettings	_screen;
    private Controller		_controller		= null;
	private MainScript		_main			= null;
	private UINavbar		_navbar			= null;
	private StateStack		_stack			= null;
    /// <summary>
    /// Index into _screen.SettingList of the highlighted row. The Up/Down clamps keep it between 0
    /// and Length-1. It is not reset in OnEnter or OnTop, so returning from a sub-state keeps the
    /// same row.
    /// </summary>
    private int             _menuIndex		= 0;
	private UserSettings	_userSettings	= null;
	private eState			_state			= eState.Running;

    public StateSettings(MainScript main, Controller controller, ScreenSettings screen)
    {
		_main				= main;
		_userSettings		= main.UserSettings;
		_stack				= _main.States;
        _controller			= controller;
        _screen				= screen;
		_navbar				= MainScript.Main.Menus.Navbar;

		// Initialize HUD state with important static data
		for (int lIndex = 0 ; lIndex < _screen.SettingList.Length ; lIndex++)
		{
			if (_screen.SettingList[lIndex].ToggleTrue != null)
			{
				// Set the toggle ON/OFF text
				_screen.SettingList[lIndex].ToggleTrue.Text = Localisation.Get("ON");
			}
			if (_screen.SettingList[lIndex].ToggleFalse != null)
			{
				// Set the toggle ON/OFF text
				_screen.SettingList[lIndex].ToggleFalse.Text = Localisation.Get("OFF");
			}

			// Each row starts with its focus-on marker shown and its focus-off marker hidden. Rows
			// without toggle widgets hold null references and are skipped by these checks.
			if (_screen.SettingList[lIndex].ToggleFocusOn != null)
			{
				_screen.SettingList[lIndex].ToggleFocusOn.gameObject.SetActive(true);
			}
			if (_screen.SettingList[lIndex].ToggleFocusOff != null)
			{
				_screen.SettingList[lIndex].ToggleFocusOff.gameObject.SetActive(false);
			}

			// Every row, toggle or not, gets its title localised from its NameKey once, at
			// construction.
			_screen.SettingList[lIndex].Title.Text	= Localisation.Get(_screen.SettingList[lIndex].NameKey);
		}
    }
    #region IState implementation

	/// <summary>
	/// Timestamps come from Time.realtimeSinceStartup, which Time.timeScale does not scale.
	/// _previousTime starts at 0, so the first Update sees a delta equal to the whole time since
	/// startup.
	/// </summary>
	private float	_currentTime		= 0;
	private float	_previousTime		= 0;

    void IState.Update()
    {
		// Cache
		_currentTime						= Time.realtimeSinceStartup;
		
		// Calculate change in time between consecutive calls to this method
		float			deltaTime			= _currentTime - _previousTime ;
		
		// Lock max deltaTime to avoid pulling back the unstopwatch too much
		if ( deltaTime > 1.0f )
		{
			// A gap over one second, such as the first call or a frame after a long stall, is
			// replaced by one nominal frame. A 3.2 s gap becomes 0.0166666675 s, so the music fade
			// and the focus animation do not jump.
			deltaTime						= 0.0166666675f;
		}

        _previousTime                       = _currentTime;

        // The row is captured before Up/Down are read. Left, right and accept in this frame
        // therefore act on the row highlighted at the start of the frame.
        UISetting		selectedSetting		= _screen.SettingList[_menuIndex] ;

        // Input must be refreshed before any of the MenuBack, MenuAccept or Menu direction flags
        // below are read.
        _controller.Update(deltaTime);

		switch (_state)
		{
		  // *** RUNNING ***
		  case eState.Running:

				if (MainScript.Main.IsPaused)
				{
					// Fades the menu music in, but only while paused. Example: volume 0, master
					// 0.8 and delta 0.0167 give 0.0133 after one frame; each later frame closes
					// the same fraction of the remaining gap.
					_screen.Music.volume = Mathf.Lerp(_screen.Music.volume, SoundEffectManager.Instance.MasterMusicVolume, deltaTime*MusicFadeSpeed);
				}

				if (_controller.MenuBack)
				{
					// Navigate Back Sound
					SoundEffectManager.Instance.OnMenuBack();

					// Button 0 is the BACK tip set up in SetupNavbar. The press animation started
					// here is what the Exiting case waits on.
					_navbar.PressButton(0);
					_navbar.TurnOff();

					// Transit to Exiting state
					_state = eState.Exiting;
					break;		// Process next frame, no further input processed for this frame
				}
				else if (_controller.MenuAccept)
				{

                    Debug.Log(selectedSetting.SettingType);
					switch (selectedSetting.SettingType)
					{
						case UISetting.eSettingType.Vibration:
							// Accept flips vibration, whereas left and right below only force it
							// on or off.
							selectedSetting.ToggleValue			= !selectedSetting.ToggleValue;
							selectedSetting.ApplyToggle();

							_userSettings.VibrateEnable		= selectedSetting.ToggleValue;
							// Each change is written to UserSettings and applied at once. Saving
							// waits until OnExit.
							_userSettings.Apply();

							// Navigate Accept sound
							SoundEffectManager.Instance.OnMenuAccept();
							break;
						case UISetting.eSettingType.Controls:
							// Hide this screen, then show the Control Remap.
							_screen					.gameObject.SetActive(false);
							// controllerFirst is true only when the scheme's Accept button went
							// down in this same frame. The controls screen then opens on its
							// gamepad panel; otherwise it opens on the keyboard panel.
							_stack					.Push(new StateSettingsControls(_stack, _main.Menus.ScreenControls, _controller, Input.GetButtonDown(MainScript.Main.Controller.Scheme.Accept)));

							// Navigate Accept sound
							SoundEffectManager.Instance.OnMenuAccept();
							break;
						case UISetting.eSettingType.Credits:
							// The menu music is silenced before credits. If the game is paused,
							// the Running fade then brings it back up gradually once this state
							// runs again.
							_screen.Music.volume	= 0;

							_screen					.gameObject.SetActive(false);
							// The navbar is turned off only for credits. OnTop calls SetupNavbar,
							// which turns it back on.
							_navbar.TurnOff();
							_stack					.Push(new StateCredits(_main.Menus.ScreenCredits, StateCredits.eCreditContext.SettingsMenu));

							// Navigate Accept sound
							SoundEffectManager.Instance.OnMenuAccept();
							break;
						case UISetting.eSettingType.Graphics:
							_screen					.gameObject.SetActive(false);
							_stack					.Push(new StateSettingsGraphics(_stack, _controller, _main.Menus.ScreenSettingsGraphics));

							// Navigate Accept sound
							SoundEffectManager.Instance.OnMenuAccept();
							break;
					}
				}
				else if (_controller.TrianglePressed)
				{
					// Triangle restores defaults: UserSettings.Reset, then ReadUserSettings pushes
					// the reset values back into the sliders and toggle so the screen matches.
					_navbar.PressButton(1);
					_userSettings.Reset();
					ReadUserSettings();
						
					// Navigate Accept sound
					SoundEffectManager.Instance.OnMenuAccept();
				}

				// Get left or right input
				if (_controller.MenuLeft)
				{
					if (selectedSetting.SettingType == UISetting.eSettingType.SFX)
					{
						// Record pre-change value
						float			_prevSFX			= selectedSetting.Slider.Value;

						// Change the slider value
						selectedSetting.Slider.Value		-= selectedSetting.Slider.StepSize;

						// Push the value to the user settings and save it
						_userSettings.SFXVolume				= selectedSetting.Slider.Value;
						_userSettings.Apply();

						// Navigate horizontal
						if (_prevSFX != selectedSetting.Slider.Value)
						{
							SoundEffectManager.Instance.OnMenuNavigate();
						}
					}
					else if (selectedSetting.SettingType == UISetting.eSettingType.Music)
					{
						// Record pre-change value
						float			_prevMusic			= selectedSetting.Slider.Value;

						// Change the slider value
						selectedSetting.Slider.Value		-= selectedSetting.Slider.StepSize;
						// Push the value to the user settings and save it
						_userSettings.MusicVolume			= selectedSetting.Slider.Value;
						_userSettings.Apply();

						if (MainScript.Main.IsPaused)
						{
							// Store master value
							_screen.Music.volume			= SoundEffectManager.Instance.MasterMusicVolume;
						}

						// Navigate horizontal
						if (_prevMusic != selectedSetting.Slider.Value)
						{
							SoundEffectManager.Instance.OnMenuNavigate();
						}
					}
					else if (selectedSetting.SettingType == UISetting.eSettingType.Vibration)
					{
						// Left can only switch vibration on. When it is already on, nothing
						// changes and no sound plays.
						if (!selectedSetting.ToggleValue)
						{
							bool		previousToggleValue		= selectedSetting.ToggleValue;
							selectedSetting.ToggleValue			= true;
							selectedSetting.ApplyToggle();

							_userSettings.VibrateEnable			= true;
							_userSettings.Apply();

							// Navigate horizontal
							if (previousToggleValue != selectedSetting.ToggleValue)
							{
								SoundEffectManager.Instance.OnMenuNavigate();
							}
						}
					}
				}
				else if (_controller.MenuRight)
				{
					if (selectedSetting.SettingType == UISetting.eSettingType.SFX)
					{
						float			_prevSFX			= selectedSetting.Slider.Value;

						selectedSetting.Slider.Value		+= selectedSetting.Slider.StepSize;
						_userSettings.SFXVolume				= selectedSetting.Slider.Value;
						_userSettings.Apply();

						// Navigate horizontal
						if (_prevSFX != selectedSetting.Slider.Value)
						{
							SoundEffectManager.Instance.OnMenuNavigate();
						}
					}
					else if (selectedSetting.SettingType == UISetting.eSettingType.Music)
					{
						float			_prevMusic			= selectedSetting.Slider.Value;

						selectedSetting.Slider.Value		+= selectedSetting.Slider.StepSize;
						_userSettings.MusicVolume			= selectedSetting.Slider.Value;
						_userSettings.Apply();
						// Navigate horizontal
						if (_prevMusic != selectedSetting.Slider.Value)
						{
							SoundEffectManager.Instance.OnMenuNavigate();
						}
						if (MainScript.Main.IsPaused)
						{
							Debug.Log("MASTER:" + SoundEffectManager.Instance.MasterMusicVolume);

							_screen.Music.volume			= SoundEffectManager.Instance.MasterMusicVolume;
						}
					}
					else if (selectedSetting.SettingType == UISetting.eSettingType.Vibration)
					{
						// Right mirrors left: it can only switch vibration off.
						if (selectedSetting.ToggleValue)
						{
							bool		previousToggleValue		= selectedSetting.ToggleValue;
							selectedSetting.ToggleValue			= false;
							selectedSetting.ApplyToggle();

							_userSettings.VibrateEnable			= false;
							_userSettings.Apply();

							// Navigate horizontal
							if (previousToggleValue != selectedSetting.ToggleValue)
							{
								SoundEffectManager.Instance.OnMenuNavigate();
							}
						}
					}
				}

				// Get up or down input
				if (_controller.MenuUp)
				{
					int		previousMenuIndex		= _menuIndex;
					// Clamped at the top: from row 0 the index stays 0 and no sound plays.
					_menuIndex						= Mathf.Max(_menuIndex - 1, 0);
						
					// Navigate vertical
					if (previousMenuIndex != _menuIndex)
					{
						SoundEffectManager.Instance.OnMenuNavigate();
					}
				}
				else if (_controller.MenuDown)
				{
					int		previousMenuIndex		= _menuIndex;
                    // Clamped at the bottom: with 6 rows, Min(5 + 1, 5) keeps the index at 5.
                    _menuIndex				= Mathf.Min(_menuIndex + 1, _screen.SettingList.Length - 1);
						
					// Navigate vertical
					if (previousMenuIndex != _menuIndex)
					{
						SoundEffectManager.Instance.OnMenuNavigate();
					}
				}

                // Work out selected focus object						
                _screen.SetFocus(_menuIndex, deltaTime);
				break;	// Running
	
		  // *** EXITING ***
		  case eState.Exiting:
				if (MainScript.Main.IsPaused)
				{
					// While exiting, paused music fades toward silence with t equal to deltaTime.
					// This is the same fraction per frame as the fade-in at MusicFadeSpeed 1.0.
					_screen.Music.volume = Mathf.Lerp(_screen.Music.volume, 0.0f, deltaTime);
				}

				// Check for NavBar animations to freeze until the animation is completed.
				if (_navbar.IsButtonPressFinished)
				{
					// Pop
					_stack.Pop();
				}
				break;	// Fading
		}
    }

    void IState.OnEnter(object data = null)
    {
		// When paused, the screen's music is enabled at volume 0 so the Running case fades it in
		// from silence.
		if (MainScript.Main.IsPaused)
		{
			_screen.Music.enabled	= true;
			_screen.Music.volume	= 0.0f;
		}

		// Activate
        _screen.gameObject.SetActive(true);
		SetupNavbar();

        // Reset focus
        _screen.SetFocus(_menuIndex, 0);

        // Read user settings
        ReadUserSettings();

        // Z Order
        _screen.Control.ZOrder = 101;
        // The navbar gets a ZOrder one above the screen's. The controls sub-screen uses values
        // higher than both.
        _navbar.Panel.ZOrder = 102;
    }

    void IState.OnExit()
    {
        // Deactivate root gameobject (using MonoBehaviour), for this state when popped off the stack.
        _screen.gameObject.SetActive(false);

        // Save settings
        MainScript.Main.UserSettings.Save();

		// When paused, the music source is disabled and silenced, so the next OnEnter starts it
		// from zero again.
		if (MainScript.Main.IsPaused)
		{
			_screen.Music.enabled	= false;
			_screen.Music.volume	= 0.0f;
		}
    }

    /// <summary>
    /// Does not reread settings or reset focus, so slider values and the highlighted row stay as
    /// they were. Only visibility and the navbar are restored.
    /// </summary>
    void IState.OnTop()
    {
        // This may be a more memory efficient way of reactivating screen, rather than the OnEnter
        _screen.gameObject.SetActive(true);

        // Reactivate the bottom navbar
        SetupNavbar();
    }

    string IState.DebugInfo
    {
        get { return Id; }
    }

    /// <summary>
    /// Returns the same Id as DebugInfo, for callers that compare states by identifier.
    /// </summary>
    public string IdForCompare
    {
        get { return Id; }
    }

    #endregion

    //http://docs.unity3d.com/Documentation/ScriptReference/PlayerPrefs.html

    private void ReadUserSettings()
    {
        // Copies stored values into the widgets of Music, SFX and Vibration rows. Controls,
        // Credits, Graphics and any other row types are left untouched.
        for (int iSetting = 0; iSetting < _screen.SettingList.Length; iSetting++)
        {
            UISetting curSetting = _screen.SettingList[iSetting];            
            switch (curSetting.SettingType)
            {
                case UISetting.eSettingType.Music:
                    {
                        curSetting.Slider.Value = _userSettings.MusicVolume;
                            
                    }
                    break;

                case UISetting.eSettingType.SFX:
                    {
                        curSetting.Slider.Value = _userSettings.SFXVolume;
                    }
                    break;                

                case UISetting.eSettingType.Vibration:
                    {
                        curSetting.ToggleValue					= _userSettings.VibrateEnable;
                        curSetting.ApplyToggle();
                    }
                    break;
            }
        }

    }

	/// <summary>
	/// Clears the shared navbar and fills tip slot 0 (Back) and slot 1 (Reset). These slot numbers
	/// must match the PressButton(0) and PressButton(1) calls in Update.
	/// </summary>
	private void SetupNavbar()
	{
		_navbar.Reset();

		_navbar.SetLegend( "LEGEND_SETTINGS" );
		_navbar.SetTip( 0, eControlIcon.Decline, "BACK", true );
		_navbar.SetTip( 1, eControlIcon.Triangle, "RESET", true );
		_navbar.TurnOn();
	}
}
