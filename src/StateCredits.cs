/*
 * Runs a scrolling credits sequence as a state, either at the end of the game or from the settings
 * menu. The constructor creates one prefab per credit entry and stacks them downward under a
 * locator. Update moves that locator upward and fades each entry by its position. It steps from
 * Default (scroll and listen for input) to WaitForExit (hold on the final credit, then fade it) to
 * Exiting (fade the title, the music and, at game end, the screen), then resets the game or pops
 * back. OnEnter saves HUD, fade-quad and pause-screen settings, and OnExit restores them.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateCredits : IState
{
	public const string Id = "credits";
	public enum eCreditContext
	{
		EndOfGame,
		SettingsMenu
	}

	public string IdForCompare {get{return Id;}}

	private ScreenCredits _screen;
	private List<CreditScript> _creditObjects = new List<CreditScript>();
	/// <summary>
	/// MoveTowards aims this far ahead of the locator every frame, so the locator moves at the full
	/// Speed rate whenever a frame's step is smaller than this. At Speed 2 and 60 fps that is about
	/// 0.033 units per frame.
	/// </summary>
	private float _scrollLength;
	private Tween _tween;
	private CreditScript _lastCredit;
	private float _exitTime;
	private float _textAlpha;
	private Color _outColor = new Color(1f,1f,1f,0f);
	private Tween _waitForExitTween;
	public float WaitForExitPause = 1.5f;

	private enum eState
	{
		Default,
		WaitForExit,
		Exiting
	}

	private eState _state;
	private float _currentTime;
	private float _previousTime;

	private eCreditContext _context;

	private Vector3 _originalLocatorPos;

	/// <summary>
	/// Counts Update calls since OnEnter. The end-of-game exit input is ignored until this passes
	/// 3.
	/// </summary>
	private int _framesPassed = 0;

	private float _prevHudOpactity;
	private bool _wasFadeQuadActive;
	private bool _wasPauseActive;
	/// <summary>
	/// Seconds left to hold on the final credit once it reaches the hang point. OnEnter reloads it
	/// from the screen.
	/// </summary>
	private float _waitOnFinalCredit;

	public StateCredits(ScreenCredits screen, eCreditContext context = eCreditContext.EndOfGame)
	{
		_context = context;

		_screen = screen;
		_originalLocatorPos = _screen.CreditLocator.transform.position;

		//Swap the third and fourth credit entries.
		Credit temp = _screen.Credits[2];
		_screen.Credits[2] = _screen.Credits[3];
		_screen.Credits[3] = temp;

		Vector3 position = new Vector3(0,0,0);
		float scrollLength = 0.5f;
		CreditScript lastScript = null;
		for(int i=0;i<_screen.Credits.Length;i++)
		{
			// Null or omitted entries get no object, so _creditObjects can be shorter than the
			// entry array and its indices can differ from it.
			if(_screen.Credits[i].IsNull || _screen.Credits[i].Omit) continue;

			GameObject prefabToUse = _screen.PrefabCredit;

			if( _screen.Credits[i].CustomPrefab ) prefabToUse = _screen.Credits[i].CustomPrefab;

			GameObject instance = (GameObject)GameObject.Instantiate(prefabToUse,
			                                                         _screen.CreditLocator.gameObject.transform.position,
			                                                         Quaternion.identity);
			CreditScript script = instance.GetComponent<CreditScript>();
			lastScript = script;

			// Each instance starts at the locator and is shifted by the running offset, then the
			// offset drops by its height. With heights 2 and 3, the first sits at the locator, the
			// second 2 below it and the third 5 below it.
			instance.transform.position += position;
			position.y -= script.Height;

			if(script.Type != eCreditType.SonyLocalisation) script.Title.Text = Localisation.Get(_screen.Credits[i].Title);

			if(script.Type == eCreditType.Default || script.Type == eCreditType.Copyright)
			{
				if(_screen.Credits[i].LocaliseName) script.Name[0].Text =  Localisation.Get(_screen.Credits[i].Name);
				else script.Name[0].Text = _screen.Credits[i].Name;
			}

			// Sets each entry's starting alpha from the fade points, so entries are not shown at
			// full opacity before the first Update.
			script.UpdateAlpha(_screen.FadeInGameObject.transform.position,
			                       _screen.FadeOutGameObject.transform.position,
			                       _screen.FadeDistance);

			_creditObjects.Add(script);

			// The final array entry is parented to the screen rather than the locator, so
			// scrolling does not move it. Default positions it by hand below its predecessor
			// instead.
			if(i != (_screen.Credits.Length - 1)) instance.transform.parent = _screen.CreditLocator.gameObject.transform;
			else instance.transform.parent = _screen.gameObject.transform;
		}

		_lastCredit = lastScript;
		_scrollLength = scrollLength;
	}

	/// <summary>
	/// Works from unscaled real time, so the sequence does not depend on Time.timeScale.
	/// </summary>
	public void Update()
	{
		_currentTime = Time.realtimeSinceStartup;
		float deltaTime = _currentTime - _previousTime;
		_previousTime = _currentTime;

		// A gap over a second is replaced with one 60th of a second, so nothing jumps. This covers
		// the first call, when _previousTime is still 0: a first call at 42 seconds uses 0.0167
		// instead of 42.
		if(deltaTime > 1f) deltaTime = (1f/60f);

		switch(_state)
		{
		case eState.Exiting:
			// Lerping with deltaTime*5 moves each value about 8 percent of the remaining gap per
			// 60 fps frame. That gives an ease-out rather than a fixed-length fade, so only
			// _exitTime decides when the exit ends.
			_exitTime-=deltaTime;

			if(_context == eCreditContext.EndOfGame)
			{
				//Fade out the final screen fade.
				MainScript.Main.Menus.FadeQuad.Opacity = Mathf.Lerp(MainScript.Main.Menus.FadeQuad.Opacity, 1f, deltaTime*5f);
			}

			//Fade out text after scrolling.
			_screen.Title.Opacity = Mathf.Lerp(_screen.Title.Opacity, 0f, deltaTime*5f);
			for(int i = 0; i < _creditObjects.Count; i++)
			{
				// Every credit takes the title's fading opacity, so all the text fades together.
				_creditObjects[i].SetAlphaDown(_screen.Title.Opacity);
			}

			//Fade out the music
			if(_context == eCreditContext.SettingsMenu && MainScript.Main.IsPaused)
			{
				_screen.Music.volume = Mathf.Lerp(_screen.Music.volume, 0f, deltaTime*5f);
			}
			else if(_context == eCreditContext.EndOfGame)
			{
				_screen.Music.volume = Mathf.Lerp(_screen.Music.volume, 0f, deltaTime*5f);
			}

			if(_exitTime <=0f)
			{
				//Once the music is exited, transition back to the front end.
				if(_context == eCreditContext.EndOfGame)
				{
					MainScript.Main.Reset(); //Master reset to take us back to the front end.
				}
				else if(_context == eCreditContext.SettingsMenu)
				{
					MainScript.Main.States.Pop();
				}
				// Returning here skips the frame counter increment once the exit has been
				// triggered.
				return;
			}
			break;

		case eState.WaitForExit:
			// The tween runs from 1 to 0 over WaitForExitPause seconds and drives the title and
			// the last credit's alpha while scrolling continues.
			_waitForExitTween.Update(deltaTime);
			float alpha = _waitForExitTween.Value;

			//Fade out the title a lil bit slower;
			_screen.Title.Opacity = alpha;

			//Scroll the credits up screen at this rate.
			_screen.CreditLocator.transform.position = Vector3.MoveTowards(_screen.CreditLocator.transform.position,
			                                                               _screen.CreditLocator.transform.position + new Vector3(0f, _scrollLength, 0f),
			                                                               deltaTime*_screen.Speed);
			for(int i = 0; i < _creditObjects.Count; i++)
			{
				CreditScript credit = _creditObjects[i];

				credit.UpdateAlpha(_screen.FadeInGameObject.transform.position,
				                       _screen.FadeOutGameObject.transform.position,
				                       _screen.FadeDistance);

				//Lerp one more time if this is the last credit object.
				if(i == _creditObjects.Count-1)
				{
					// Calling SetAlpha after UpdateAlpha lets the tween value override the
					// positional fade, for the final credit only.
					_creditObjects[i].SetAlpha(alpha);
				}
			}

			//When the tween is finished, destroy all the credits. Begin exit state.
			if(_waitForExitTween.IsFinished())
			{
				// The objects are destroyed here, so on this path OnExit finds an empty list.
				for(int j=0;j<_creditObjects.Count;j++){GameObject.Destroy(_creditObjects[j].gameObject);}
				_creditObjects.Clear();
				StartExit();
			}

			break;

		case eState.Default:

			_textAlpha = Mathf.Lerp(_textAlpha, 1f, deltaTime*6f);
			_screen.Title.Opacity = _textAlpha;

			// Controller input is polled only in this phase, so buttons have no effect during
			// WaitForExit or Exiting.
			MainScript.Main.Controller.Update(deltaTime);

			if(_context == eCreditContext.SettingsMenu && MainScript.Main.IsPaused)
			{
				_screen.Music.volume = Mathf.Lerp(_screen.Music.volume, SoundEffectManager.Instance.MasterMusicVolume, deltaTime*0.5f);
			}

			//Player exit
			if(_context == eCreditContext.SettingsMenu)
			{
				if(MainScript.Main.Controller.MenuBack)
				{
					SoundEffectManager.Instance.OnMenuBack();
					StartExit();
					return;
				}
			}
			else if(_context == eCreditContext.EndOfGame)
			{
				// This exit goes straight to Exiting instead of through StartExit, so it never
				// starts the front-end music track. Resetting the fade quad to 0 lets Exiting lerp
				// it up to 1.
				if (MainScript.Main.Controller.MenuBack || MainScript.Main.Controller.AcceptHeld)
				{
					//Small 3 frame buffer.
					if (_framesPassed > 3 )
					{
						//Make sure the fade quad is activated. Turn off the PSX logo.
						MainScript.Main.Menus.FadeQuad.gameObject.SetActive(true);
						MainScript.Main.Menus.PSXText.gameObject.SetActive(false);

						MainScript.Main.Menus.FadeQuad.enabled = true;
						MainScript.Main.Menus.PSXText.enabled = false;

						//Fade out quad, fade out PSX text.
						MainScript.Main.Menus.FadeQuad.Opacity = 0f;
						MainScript.Main.Menus.PSXText.Opacity = 0f;

						_exitTime = _screen.ExitTime;
						_state = eState.Exiting;
						return;
					}
				}
			}

			//Scroll the credits up screen at this rate.
			_screen.CreditLocator.transform.position = Vector3.MoveTowards(_screen.CreditLocator.transform.position,
			                                                               _screen.CreditLocator.transform.position + new Vector3(0f, _scrollLength, 0f),
			                                                               deltaTime*_screen.Speed);
			for(int i = 0; i < _creditObjects.Count; i++)
			{
				CreditScript credit = _creditObjects[i];

				credit.UpdateAlpha(_screen.FadeInGameObject.transform.position,
				                       _screen.FadeOutGameObject.transform.position,
				                       _screen.FadeDistance);

				//The last credit is positioned below the one before it so it can hang at the CenterHang point.
				if(i == _creditObjects.Count-1)
				{
					GameObject temp = _creditObjects[i].gameObject;
					// The last object reads the one before it, so this phase needs at least two
					// credit objects.
					GameObject prev = _creditObjects[i-1].gameObject;

					// Each frame the final credit is placed one height below its predecessor. Once
					// it rises past CenterHang it is clamped there and stays put while the rest
					// keep scrolling.
					temp.transform.position = prev.transform.position - new Vector3(0, _creditObjects[i-1].Height, 0);

					//Hold on the last credit for a breather.
					if(temp.transform.position.y > _screen.CenterHang.transform.position.y)
					{
						Vector3 pos = temp.transform.position;
						pos.y = _screen.CenterHang.transform.position.y;
						temp.transform.position = pos;

						_waitOnFinalCredit -= Time.deltaTime;

						if(_waitOnFinalCredit <= 0f)
						{
							// The state switches as soon as the hold expires, so this tween is
							// created only once.
							_waitForExitTween = new Tween(1f, 0f, WaitForExitPause);
							_state = eState.WaitForExit;
						}
					}
				}
			}
			break;
		} //End state switch

		_framesPassed ++;
	}

	/// <summary>
	/// Starts the Exiting phase with the screen's exit duration. From the settings menu when not
	/// paused, it also fades the front-end track back in, because OnEnter replaced it with the
	/// credits track.
	/// </summary>
	private void StartExit()
	{
        _exitTime = _screen.ExitTime;
        _state = eState.Exiting;
        if (_context == eCreditContext.SettingsMenu && !MainScript.Main.IsPaused)
        {
            SoundEffectManager.Instance.MusicController.FadeIn(eMusicTrack.FrontEnd, 1f, 1f);
        }
	}

	public void OnEnter(object data = null)
	{
		_waitOnFinalCredit = _screen.WaitOnFinalCredit;
		_framesPassed = 0;

		//Control the match or any settings credits first.
		if(_context == eCreditContext.SettingsMenu)
		{
            // When paused, the screen's own music source starts silent and Default raises it
            // toward the master volume. Otherwise the shared music controller fades in the credits
            // track.
            if (MainScript.Main.IsPaused)
            {
                _screen.Music.volume = 0f;
                _screen.Music.enabled = true;
            }
            else
            {
                SoundEffectManager.Instance.MusicController.FadeIn(eMusicTrack.Credits, 0.8f, 0.8f);
            }

            _wasFadeQuadActive = MainScript.Main.Menus.FadeQuad.gameObject.activeSelf;
            MainScript.Main.Menus.FadeQuad.gameObject.SetActive(false);

            _screen.gameObject.SetActive(true);
		}

	
		_screen.Control.ZOrder = 103;
		// HUD opacity, the fade quad and the pause screen each have their prior state saved before
		// being hidden, and OnExit puts them back.
		_prevHudOpactity = MainScript.Main.Menus.HUD.Opacity;
		MainScript.Main.Menus.HUD.Opacity = 0f;

		//Set block title
		_screen.Title.Text = Localisation.Get("TITLE_CREDITS");
		_textAlpha = 0f;
		_screen.Title.Opacity = _textAlpha;

        _wasPauseActive = MainScript.Main.Menus.ScreenPause.gameObject.activeSelf;
        MainScript.Main.Menus.ScreenPause.gameObject.SetActive(false);
	}

	public void OnExit()
	{
		_screen.Music.volume = 0f;
		_screen.Music.enabled = false;

		if(_context == eCreditContext.SettingsMenu) _screen.gameObject.SetActive(false);

        // Destroys any credits still alive when the state leaves before WaitForExit has cleared
        // them.
        for (int i = 0; i < _creditObjects.Count; i++) { GameObject.Destroy(_creditObjects[i].gameObject); }
		_creditObjects.Clear();

		_screen.CreditLocator.transform.position = _originalLocatorPos;

        MainScript.Main.Menus.HUD.Opacity = _prevHudOpactity;
        MainScript.Main.Menus.FadeQuad.gameObject.SetActive(_wasFadeQuadActive);

        MainScript.Main.Menus.ScreenPause.gameObject.SetActive(_wasPauseActive);
	}

	private bool _hasBeenOnTop = false;
	public void OnTop()
	{
		// At game end, the first time this state is on top it shows the credits control and pushes
		// the cutscene state above itself. _hasBeenOnTop keeps this from repeating.
		if(_context == eCreditContext.EndOfGame && !_hasBeenOnTop)
		{
			_screen.Control.gameObject.SetActive(true);
			MainScript.Main.States.Push(MainScript.Main.Cutscene);
			_hasBeenOnTop = true;
		}
	}

	public string DebugInfo
	{
		get { return "state_credits"; }
	}
}
