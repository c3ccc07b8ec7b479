/*
 * Runs the graphics options menu as a state with two modes. In Graphics mode, Update moves a
 * clamped highlight over SettingList and toggles fullscreen and vsync directly. Accept on
 * resolution, anti-aliasing or shadow quality opens a chooser popup. In Chooser mode a second
 * highlight moves over the popup entries built by RebuildPanel. Accepting applies the choice
 * through ResolutionResolver or QualitySettings, updates the row text and closes the popup.
 * OnEnter snapshots the current settings so Triangle can restore them, and OnExit has
 * ResolutionResolver write the graphics settings.
 */
using System;
using UnityEngine;
public class StateSettingsGraphics : IState {    
	public const string		Id				= "menu_settings_graphics";

	private ScreenSettingsGraphics _screen;
	private Controller			   _controller = null;
	private MainScript			   _main = null;
	private UINavbar			   _navbar = null;
	private StateStack			   _stack = null;
	private int					   _menuIndex = 0;
	/// <summary>
	/// Highlighted entry in the open popup. It is set just before or just after RebuildPanel and
	/// doubles as the chosen value: entry i means resolution i, AA value i or quality level i.
	/// </summary>
	private int					   _chooserIndex = 0;
	/// <summary>
	/// Snapshot of the graphics settings taken in OnEnter. Triangle hands it to
	/// ResolutionResolver.ApplySettings to undo changes made since entering.
	/// </summary>
	private BootGraphicsSettings   _enterSettings;
	private UserSettings		   _userSettings = null;
	/// <summary>
	/// Popup entries currently built. It is null when no popup is open, which lets DestroyChildren
	/// skip its work.
	/// </summary>
	private UISettingText[]		   _items;
	private int					   _itemHeightPixels;

	private float					_currentTime = 0;
	private float					_previousTime = 0;

	/// <summary>
	/// Both lists have five entries, and the index is the value applied: AAStrings[i] matches
	/// AAValue i and ShadowQualityStrings[i] matches quality level i. This is why
	/// RefreshSettingsView clamps the quality level to 0..4.
	/// </summary>
	public string[]				   AAStrings;
	public string[]				   ShadowQualityStrings;

	enum eState {
		Graphics,
		Chooser
	}
	private eState				_state = eState.Graphics;

	public StateSettingsGraphics(StateStack stack, Controller controller, ScreenSettingsGraphics screen) {
		AAStrings = new string[] { Localisation.Get("OFF_LOWER") , Localisation.Get("QUALITY_LOW"), Localisation.Get("QUALITY_MEDIUM"), Localisation.Get("QUALITY_HIGH"), Localisation.Get("QUALITY_VERY_HIGH") };
		ShadowQualityStrings = new string[] { Localisation.Get("OFF_LOWER"), Localisation.Get("QUALITY_LOW"), Localisation.Get("QUALITY_MEDIUM"), Localisation.Get("QUALITY_HIGH"), Localisation.Get("QUALITY_VERY_HIGH") };

		_main = MainScript.Main;
		_userSettings = _main.UserSettings;
		_stack = stack;
		_controller = controller;
		_screen = screen;
		_navbar = MainScript.Main.Menus.Navbar;

		// Initialize HUD state with important static data
		for (int lIndex = 0 ; lIndex < _screen.SettingList.Length ; lIndex++) {
			if (_screen.SettingList[lIndex].ToggleTrue != null) {
				// Set the toggle ON/OFF text
				_screen.SettingList[lIndex].ToggleTrue.Text = Localisation.Get("ON");
			}
			if (_screen.SettingList[lIndex].ToggleFalse != null) {
				// Set the toggle ON/OFF text
				_screen.SettingList[lIndex].ToggleFalse.Text = Localisation.Get("OFF");
			}
			
			if (_screen.SettingList[lIndex].ToggleFocusOn != null) {
				_screen.SettingList[lIndex].ToggleFocusOn.gameObject.SetActive(true);
			}
			if (_screen.SettingList[lIndex].ToggleFocusOff != null) {
				_screen.SettingList[lIndex].ToggleFocusOff.gameObject.SetActive(false);
				// Rows with a focus-off marker also call ApplyToggle once here, so their toggle
				// visuals match ToggleValue from the start.
				_screen.SettingList[lIndex].ApplyToggle();
			}

			_screen.SettingList[lIndex].Title.Text	= Localisation.Get(_screen.SettingList[lIndex].NameKey);
		}
	}
	
	#region IState implementation

	void IState.Update() {
		_currentTime						= Time.realtimeSinceStartup;
		
		// Calculate change in time between consecutive calls to this method
		float			deltaTime			= _currentTime - _previousTime ;
		
		// Lock max deltaTime to avoid pulling back the unstopwatch too much
		if ( deltaTime > 1.0f ) {
			// Same clamp as the settings menu. Any gap over one second, including the first call
			// when _previousTime is 0, is treated as one 0.0166666675 s frame.
			deltaTime						= 0.0166666675f;
		}
		
        _previousTime                       = _currentTime;

		_controller.Update(deltaTime);

		// Only one mode's handler runs per call. A popup opened or closed now is handled by the
		// other mode from the next Update.
		switch (_state) {
			case eState.Graphics:
				UpdateGraphicsSettings(deltaTime);
				break;
			case eState.Chooser:
				UpdateChooseSettings(deltaTime);
				break;
		}
	}

	void IState.OnEnter(object data = null) {
		// Each entry starts in list mode. _menuIndex is not reset, so the highlight stays where it
		// was left.
		_state = eState.Graphics;
       
        // Activate
        _screen.gameObject.SetActive(true);

        // Reset focus
        _screen.SetFocus(_menuIndex, 0);

        // Read user settings
        ReadUserSettings();


        // Z Order
        _screen.Control.ZOrder = 101;
        _navbar.Panel.ZOrder = 102;

		// Taken after the screen is shown and before the view is refreshed. The snapshot holds
		// whatever ResolutionResolver reports as current when the screen opens.
		_enterSettings = BootGraphicsSettings.Current();

		RefreshSettingsView();
	}
	
	void IState.OnExit() {
		_screen.gameObject.SetActive(false);

		// Leaving writes the graphics settings through ResolutionResolver. Back only pops, so
		// changes made here are kept unless Triangle restored the snapshot first.
		ResolutionResolver.SetupOutline();
		ResolutionResolver.WriteGraphicsSettings();
	}
	
	/// <summary>
	/// Only re-shows the screen; the navbar is not rebuilt here.
	/// </summary>
	void IState.OnTop() {
        // This may be a more memory efficient way of reactivating screen, rather than the OnEnter
        _screen.gameObject.SetActive(true);
	}
	
	string IState.DebugInfo {
		get { return StateSettingsGraphics.Id; }
	}

	public string IdForCompare
	{
		get { return StateSettingsGraphics.Id; }
	}
	
	private void SetResolution(bool fullscreen, int targetWidth, int targetHeight) {
		ResolutionResolver.IsFullScreen = fullscreen;

        // Valid resolutions for monitor
        // http://docs.unity3d.com/Documentation/ScriptReference/Screen-resolutions.html
		bool lResolutionValid = false;
		ESResolution[] res = ResolutionResolver.FindResolutions();
		ESResolution highest = new ESResolution(-1,-1);

		foreach (ESResolution r in res) {
			if (r > highest) {
				highest = r;
			}

			if ((r.Height == targetHeight) && (r.Width == targetWidth)) {
				lResolutionValid = true;
			}

		}

		if ((lResolutionValid) || (highest.Width == -1)) {
			ResolutionResolver.CurrentResolution = new ESResolution(targetWidth,targetHeight);
			Screen.SetResolution(targetWidth, targetHeight, fullscreen);
		}
		else {
			ResolutionResolver.CurrentResolution = new ESResolution( highest.Width,highest.Height);
			Screen.SetResolution(highest.Width,highest.Height, fullscreen);
		}
	}

	// Destroys the dropdown entries
	private void DestroyChildren() {
		// Does nothing when no popup entries exist. Otherwise it destroys every child of each
		// scroller whose parent object is active, walking indices from last to first, and then
		// clears _items.
		if (_items != null) {
			if (_screen.OptionScrollerParent.active) {
				GameObject scroller = _screen.OptionsScroller.gameObject;

				for (int iIndex = (scroller.transform.childCount - 1); iIndex >= 0; iIndex--) {
					Transform lChild = scroller.gameObject.transform.GetChild(iIndex);
					UnityEngine.Object.Destroy(lChild.gameObject);
				}
			}
			
			if (_screen.ResolutionScrollerParent.active) {
				GameObject scroller = _screen.ResolutionScroller.gameObject;
				//STEP 1: Destroy all children
				for (int iIndex = (scroller.transform.childCount - 1); iIndex >= 0; iIndex--) {
					Transform lChild = scroller.gameObject.transform.GetChild(iIndex);
					UnityEngine.Object.Destroy(lChild.gameObject);
				}
			}
			
			_items = null;
		}
	}

	public void RebuildPanel(string[] datasource) {
		//Step 1: DESTROY ALL USAGES
		DestroyChildren();

		// Entries are laid out downward from OffsetY, each SpacingY + PadY below the one before.
		// With OffsetY 0, SpacingY 10 and PadY 2, the first entry sits at y -12 and the second at
		// -24. Every entry uses the same OffsetX.
		_items = new UISettingText[datasource.Length];
		
		int xOffset = _screen.OffsetX;
		int yOffset = _screen.OffsetY;
		int finalItemHeight = -1;
		
		for (int iIndex = 0; iIndex < datasource.Length; iIndex++) {
			
			// Add a "choice" instance...            
            dfControl dfCtrl = _screen.OptionsScroller.AddPrefab(_screen.PrefabTextEntry);
			UISettingText curUISettingText = dfCtrl.gameObject.GetComponent<UISettingText>();
			
			// Work out x, y offset
			finalItemHeight = (int)curUISettingText.TextControl.Height;
			xOffset = _screen.OffsetX;
			yOffset -= _screen.SpacingY + _screen.PadY;
			
			// Set x, y value of pop up item
			curUISettingText.TextControl.Position = new Vector3(xOffset, yOffset, 0);
			
			// Add data to the item (for access later)
			_items[iIndex] = curUISettingText;
			_items[iIndex].Text.Text = datasource[iIndex];
		}
		
		_itemHeightPixels = finalItemHeight;
		
		// Focus uses the current _chooserIndex. Callers that set the index afterwards must
		// refocus, as the AA and shadow cases do.
		SetFocusChoicePopUp(_chooserIndex);		
		_screen.OptionsScroller.Reset();
		_screen.OptionsScroller.ResetLayout();
	}
	
	private void RebuildPanel(ESResolution[] datasource) {
		//Step 1: DESTROY ALL USAGES
		DestroyChildren();
		
		// Same layout as the string version, but in the resolution scroller. Each entry keeps its
		// ESResolution so accepting can apply it, and shows it as width x height.
		_items = new UISettingText[datasource.Length];

		int xOffset = _screen.OffsetX;
		int yOffset = _screen.OffsetY;
		int finalItemHeight = -1;

		for (int iIndex = 0; iIndex < datasource.Length; iIndex++) {
			
			// Add a "choice" instance...            
            dfControl dfCtrl = _screen.ResolutionScroller.AddPrefab(_screen.PrefabTextEntry);
			UISettingText curUISettingText = dfCtrl.gameObject.GetComponent<UISettingText>();
			
			// Work out x, y offset
			finalItemHeight = (int)curUISettingText.TextControl.Height;
			xOffset = _screen.OffsetX;
			yOffset -= _screen.SpacingY + _screen.PadY;
			
			// Set x, y value of pop up item
			curUISettingText.TextControl.Position = new Vector3(xOffset, yOffset, 0);
			
			// Add data to the item (for access later)
			_items[iIndex] = curUISettingText;
			_items[iIndex].Resolution = datasource[iIndex];
			_items[iIndex].Text.Text = datasource[iIndex].Width + " x " +datasource[iIndex].Height;
		}

		_itemHeightPixels = finalItemHeight;
		
		SetFocusChoicePopUp(_chooserIndex);		
		_screen.ResolutionScroller.Reset();
		_screen.ResolutionScroller.ResetLayout();
	}

	private void UpdateChooseSettings(float dt) {
		// Back closes the popup on release, discarding the highlighted choice and returning to
		// list mode without applying anything.
		if (_controller.MenuBackReleased) {
			SoundEffectManager.Instance.OnMenuBack();
			DestroyChildren();
			
			_screen.OptionScrollerParent.SetActive(false);
			_screen.ResolutionScrollerParent.SetActive(false);
			_state = eState.Graphics;
			return;
		}		
		
		// Get up or down input
		if (_controller.MenuUp) {
			int previousIndex		= _chooserIndex;
			_chooserIndex				= Mathf.Max(_chooserIndex - 1 , 0);
			
			// Navigate vertical
			if (previousIndex != _chooserIndex) {
				SoundEffectManager.Instance.OnMenuNavigate();
			}
			SetFocusChoicePopUp(_chooserIndex);
		}
		else if (_controller.MenuDown) {
			int previousIndex		= _chooserIndex;
			// Clamped to the built entries: with 5 entries, index 4 stays 4 on Down.
			_chooserIndex				= Mathf.Min(_chooserIndex + 1 , _items.Length-1);
			
			// Navigate vertical
			if (previousIndex != _chooserIndex) {
				SoundEffectManager.Instance.OnMenuNavigate();
			}
			SetFocusChoicePopUp(_chooserIndex);
		}

		// _menuIndex does not change while the popup is open. It still names the row that opened
		// it and decides what the accept applies.
		if (_controller.MenuAccept) {
			// Navigate Accept sound

			if (_screen.SettingList[_menuIndex].SettingType == UISetting.eSettingType.Resolution) {
				// A resolution equal to the current one is not reapplied. Otherwise the new size
				// is applied with the current fullscreen flag, and every Resolution row's text is
				// updated.
				if (_items[_chooserIndex].Resolution != ResolutionResolver.CurrentResolution) {
					ResolutionResolver.CurrentResolution = _items[_chooserIndex].Resolution;
					Screen.SetResolution(ResolutionResolver.CurrentResolution.Width, ResolutionResolver.CurrentResolution.Height, ResolutionResolver.IsFullScreen);
					
					for (int iIndex = 0; iIndex < _screen.SettingList.Length; iIndex++) {
						if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.Resolution) {
							_screen.SettingList[iIndex].DropDownValue.Text = ResolutionResolver.CurrentResolution.Width + " x " + ResolutionResolver.CurrentResolution.Height;
						}
					}
				}
				
				ResolutionResolver.SetupOutline();
                SoundEffectManager.Instance.OnMenuAccept();
			}
			else if (_screen.SettingList[_menuIndex].SettingType == UISetting.eSettingType.AA) {
				// The chooser index is stored directly as AAValue, matching the order of
				// AAStrings.
				ResolutionResolver.AAValue = _chooserIndex;
				ResolutionResolver.ApplyAA();
				_screen.SettingList[_menuIndex].DropDownValue.Text = AAStrings[_chooserIndex];
                SoundEffectManager.Instance.OnMenuAccept();
			}
			else if (_screen.SettingList[_menuIndex].SettingType == UISetting.eSettingType.ShadowQuality) {
				// vSyncCount and antiAliasing are saved before SetQualityLevel and put back after
				// it, because switching a Unity quality level replaces them with the level's own
				// values. This keeps the user's vsync and AA choices while only the level changes.
				int quality = QualitySettings.vSyncCount;
				int aa = QualitySettings.antiAliasing;
				QualitySettings.SetQualityLevel(_chooserIndex, true);
				ResolutionResolver.RefreshResolution();
				QualitySettings.vSyncCount = quality;
				QualitySettings.antiAliasing = aa;
				_screen.SettingList[_menuIndex].DropDownValue.Text = ShadowQualityStrings[_chooserIndex];
                SoundEffectManager.Instance.OnMenuAccept();
			}

            SoundEffectManager.Instance.OnMenuAccept();
			// Whatever the setting type, the popup is torn down and both scroller parents hidden,
			// returning to list mode.
			DestroyChildren();
			
			// Hide choice drop down
			_screen.OptionScrollerParent.SetActive(false);
			_screen.ResolutionScrollerParent.SetActive(false);
			_state = eState.Graphics;
		}
	}


	public void UpdateGraphicsSettings(float dt) {
		// Read before Up/Down, so accept acts on the row highlighted at the start of the frame.
		UISetting selectedSetting = _screen.SettingList[_menuIndex] ;				
		
		// Handle commands here
		if (_controller.MenuBack) {
			// Navigate Back Sound
			SoundEffectManager.Instance.OnMenuBack();

			// Back pops straight away instead of waiting for the navbar press animation. The
			// return skips the rest of this frame's input.
			_navbar.PressButton(0);
			
			// Pop
			_stack.Pop();
			return;
		}
		else if (_controller.MenuAccept) {
			switch (selectedSetting.SettingType) {
				case UISetting.eSettingType.FullScreen:
					{
						// The old value is kept so IsFullScreen is set and RefreshResolution
						// called only when the toggle really changed.
						bool lToggleValue = selectedSetting.ToggleValue;
						
						selectedSetting.ToggleValue = !selectedSetting.ToggleValue;
						selectedSetting.ApplyToggle();
						
						if (lToggleValue != selectedSetting.ToggleValue) {
							if (selectedSetting.ToggleValue) {
								ResolutionResolver.IsFullScreen = true;
								ResolutionResolver.RefreshResolution();
							}
							else {
								ResolutionResolver.IsFullScreen = false;
								ResolutionResolver.RefreshResolution();
							} 
						}
						
						// Navigate Accept sound                                                        
						SoundEffectManager.Instance.OnMenuAccept();
					}
				break;
					
				case UISetting.eSettingType.VSync:
					selectedSetting.ToggleValue = !selectedSetting.ToggleValue;
					selectedSetting.ApplyToggle();
					
					if (selectedSetting.ToggleValue) {
						// vSyncCount 1 waits for one vertical blank per frame; 0 turns the wait
						// off.
						QualitySettings.vSyncCount = 1;
					}
					else {
						QualitySettings.vSyncCount = 0;
					}
					
					// Navigate Accept sound
                    SoundEffectManager.Instance.OnMenuAccept();
				break;
					
				case UISetting.eSettingType.Resolution:
					// The resolution parent is shown before RebuildPanel adds entries. The
					// highlight starts on the entry matching CurrentResolution, or 0 if none
					// matches; with duplicate matches the last one wins.
					_screen.ResolutionScrollerParent.SetActive(true);
					
					ESResolution[] allResolutions = ResolutionResolver.FindResolutions();
					_chooserIndex = 0;
					int index = 0;
					foreach(ESResolution r in allResolutions) {
						if (r.Width == ResolutionResolver.CurrentResolution.Width && r.Height == ResolutionResolver.CurrentResolution.Height) {
							_chooserIndex = index;
						}
						index++;
					}
					RebuildPanel(allResolutions);
					
					// Navigate Accept sound
                    SoundEffectManager.Instance.OnMenuAccept();

					_state = eState.Chooser;
				break;

				case UISetting.eSettingType.AA:
					_screen.OptionScrollerParent.SetActive(true);

					RebuildPanel(AAStrings);
			
					// RebuildPanel focused whatever index was left from before. Focus is therefore
					// reset here to the stored AAValue.
					_chooserIndex = ResolutionResolver.AAValue;
					
					for (int iIndex = 0; iIndex < _items.Length; iIndex++) {
						_items[iIndex].SetFocus(iIndex == ResolutionResolver.AAValue);
					}
					
					// Navigate Accept sound
                    SoundEffectManager.Instance.OnMenuAccept();

					_state = eState.Chooser;
				break;

				case UISetting.eSettingType.ShadowQuality:
					_screen.OptionScrollerParent.SetActive(true);
					
					RebuildPanel(ShadowQualityStrings);
					
					for (int iIndex = 0; iIndex < _items.Length; iIndex++) {
						_items[iIndex].SetFocus(false);
					}
					
					// For example, a quality level of 6 with five entries becomes 4.
					int qualityLevel = Mathf.Clamp(QualitySettings.GetQualityLevel(), 0, _items.Length - 1);
					// The current quality level is clamped to the listed entries, as in
					// RefreshSettingsView, before it is used as an index.
					_items[qualityLevel].SetFocus(true);

					
					_chooserIndex = qualityLevel;
					
					// Navigate Accept sound
                    SoundEffectManager.Instance.OnMenuAccept();
					_state = eState.Chooser;
				break;
			}
		}
		else if (_controller.TrianglePressed) {
			_navbar.PressButton(1);
			// Triangle restores the snapshot from OnEnter and redraws every row from the restored
			// values.
			ResolutionResolver.ApplySettings(_enterSettings);
            RefreshSettingsView();

			// Navigate Accept sound
            SoundEffectManager.Instance.OnMenuAccept();
		}
		
		// Get up or down input
		if (_controller.MenuUp) {
			int previousMenuIndex		= _menuIndex;
			_menuIndex					= Mathf.Max(_menuIndex - 1 , 0);
									
			// Navigate vertical
			if (previousMenuIndex != _menuIndex) {
                SoundEffectManager.Instance.OnMenuNavigate();
			}
		}
		else if (_controller.MenuDown) {
			int previousMenuIndex		= _menuIndex;
			_menuIndex					= Mathf.Min(_menuIndex + 1 , _screen.SettingList.Length-1);
									
			// Navigate vertical
			if (previousMenuIndex != _menuIndex) {
				SoundEffectManager.Instance.OnMenuNavigate();
			}
		}
		
		// Work out selected focus object						
		_screen.SetFocus(_menuIndex, dt);
	}


	private void RefreshSettingsView() {
		// Initialize all configurable elements
		for (int iIndex = 0 ; iIndex < _screen.SettingList.Length ; iIndex++) {
			// Setup Fullscreen 
			if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.FullScreen) {
				_screen.SettingList[iIndex].ToggleValue = ResolutionResolver.IsFullScreen;
				_screen.SettingList[iIndex].ApplyToggle();
			}
			else if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.Resolution) {
				_screen.SettingList[iIndex].DropDownValue.Text = ResolutionResolver.CurrentResolution.Width + " x " + ResolutionResolver.CurrentResolution.Height;
			}
			else if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.VSync) {
				// Any vSyncCount above 0 counts as on, so 2 shows as on. Accepting the toggle
				// later writes 0 or 1.
				_screen.SettingList[iIndex].ToggleValue = (QualitySettings.vSyncCount > 0);
				_screen.SettingList[iIndex].ApplyToggle();
			}
			else if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.AA) {
				int aaValue = ResolutionResolver.AAValue;
				
				_screen.SettingList[iIndex].DropDownValue.Text = AAStrings[aaValue];
			}
			else if (_screen.SettingList[iIndex].SettingType == UISetting.eSettingType.ShadowQuality) {
				// Clamped to the five ShadowQualityStrings entries: level 6 displays index 4, and
				// a negative level displays index 0.
				int sqValue = QualitySettings.GetQualityLevel();
				if (sqValue < 0) {
					sqValue = 0;
				}
				if (sqValue > 4) {
					sqValue = 4;
				}

				_screen.SettingList[iIndex].DropDownValue.Text = ShadowQualityStrings[sqValue];
			}
		}
	}
	
	private void ReadUserSettings() {
	}
	
	// Will set focus for choice pop up
	private void SetFocusChoicePopUp(int index) {
		// Only the entry at index gets focus; an index outside the list leaves every entry
		// unfocused.
		for (int i = 0; i < _items.Length; i++) {
			_items[i].SetFocus(i == index);
		}
	}
	#endregion
}
