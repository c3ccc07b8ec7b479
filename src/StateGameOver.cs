/*
 * Game-over screen state for both death and victory, driven by the eState phases in Update.
 * OnEnter pauses play, shows the stats screen as death or win, records session stats and starts a
 * half-second fade-in of its content; it must run before Update, which reads the tween it creates.
 * After the fade, a death whose player has not yet seen the transfer tip shows a one-time message
 * box. Accept then starts a 3-second fade of the content while music and HUD fade away. A win then
 * pops back to the state beneath, and any other outcome reloads scene 1.
 */
using UnityEngine;

public class StateGameOver : IState
{
	public const string Id = "game_over";
	public enum eState
	{
		FadeIn,
		WaitForDialogDismiss,
		WaitingForInput,
		FadeOut
	}

	private ScreenStats _screen;
	private Controller _controller;
	private StateStack _stack;
	private UINavbar _navbar;

	private eState _state;
	/// <summary>
	/// Replaced in WaitingForInput by a fade of the screen content; only that later instance is
	/// ever updated.
	/// </summary>
	private CutSceneOps.FadeControl _fadeOut;

	private eWinCondition _winCondition;
	private Tween _fadeTween;

	private dfControl _parentControl;
	private dfControl _boxControl;
	private UIMessageBox _messageBox;

	public StateGameOver(StateStack stack, ScreenStats screen, Controller controller, eWinCondition condition)
	{
		_screen = screen;
		_controller = controller;
		_stack = stack;
		_navbar = MainScript.Main.Menus.Navbar;
		_winCondition = condition;
	}

	public string IdForCompare
	{
		get { return Id; }
	}

	public void Update()
	{
		switch(_state)
		{
			case eState.FadeIn:
				_fadeTween.Update(Time.deltaTime);
				_screen.ControlToFade.Opacity = _fadeTween.Value;
				if(_fadeTween.IsFinished())
				{
					// The tip appears only after dying, and only until the player has accepted it
					// once.
					if (_winCondition == eWinCondition.Died && !MainScript.Main.UserSettings.SeenTransferTip)
					{
						_parentControl = MainScript.Main.Menus.Control;
						_boxControl = _parentControl.AddPrefab(MainScript.Main.Menus.PrefabTalkBoxSmall.gameObject);
						_boxControl.Pivot = dfPivotPoint.MiddleCenter;
						// Centres the box in the parent with the y term negated; a 1920x1080
						// parent and a 400x200 box give (760, -440).
						_boxControl.Position = new Vector3((_parentControl.Width / 2f) - (_boxControl.Width / 2f), ((_parentControl.Height / 2f) - (_boxControl.Height / 2f)) * -1);
						_messageBox = _boxControl.gameObject.GetComponent<UIMessageBox>();
						_messageBox.Text.gameObject.SetActive(false);
						_messageBox.Text.Text = Localisation.Get("GAME_OVER_TABLET_BONUS_MESSAGE");
						_messageBox.Text.gameObject.SetActive(true);
						_messageBox.TurnOn();
						_messageBox.NextLabel.Text = Localisation.Get("OK");
						_messageBox.Init();

						_state = eState.WaitForDialogDismiss;
					}
					else
					{
						_state = eState.WaitingForInput;
					}
				}
				break;

			case eState.WaitForDialogDismiss:
				_controller.Update();
				// Accept counts only while the box is fully on; after TurnOff the box is destroyed
				// once IsOff reports true, and a frame where neither holds does nothing.
				if (_messageBox.IsOn())
				{
					if (_controller.MenuAccept)
					{
						MainScript.Main.UserSettings.SeenTransferTip = true;
						MainScript.Main.UserSettings.Save();
						_messageBox.PressButton();
						_messageBox.TurnOff();
					}
				}
				else if (_messageBox.IsOff())
				{
					DestroyMessageBox();
					_state = eState.WaitingForInput;
				}
				break;

			case eState.WaitingForInput:
				_controller.Update();
				if(_controller.MenuAccept)
				{
					_navbar.PressButton(0);
					_navbar.TurnOff();
					MainScript.Main.Menus.FadeQuad.gameObject.SetActive(true);
					MainScript.Main.Menus.FadeQuad.enabled = true;
					MainScript.Main.Menus.FadeQuad.Opacity = 0;
					MainScript.Main.Menus.FadeQuad.ZOrder = 104;
					SoundEffectManager.Instance.MusicController.FadeOut();
					_fadeOut = new CutSceneOps.FadeControl(_screen.ControlToFade, CutSceneOps.eFadeType.ToZero, true, 3f);
					_state = eState.FadeOut;
				}
				break;

			case eState.FadeOut:
				// Eases HUD opacity toward 0 by a frame-rate-scaled fraction: at 60 fps each frame
				// removes about 8% (5/60) of what remains.
				MainScript.Main.Menus.HUD.Opacity = Mathf.Lerp(MainScript.Main.Menus.HUD.Opacity, 0, Time.deltaTime * 5f);
				_fadeOut.Update();
				if(_fadeOut.IsFinished)
				{
					// A win hands control back to the state underneath with credits music; any
					// other outcome reloads scene index 1.
					if (_winCondition == eWinCondition.Won)
					{
						SoundEffectManager.Instance.MusicController.FadeIn(eMusicTrack.Credits);
						MainScript.Main.States.Pop();
					}
					else
					{
						Application.LoadLevel(1);
					}
				}
				break;
		}
	}

	private void SetupNavbar()
	{
		_navbar.Reset();
		_navbar.SetLegend("LEGEND_VIEW_STATS");
		_navbar.SetTip(0, eControlIcon.Accept, "OK", true);
		_navbar.TurnOn();
	}

	public void OnEnter(object data = null)
	{
		CutSceneOps.SoftPause.DoPause(true);
		_screen.gameObject.SetActive(true);
		_screen.ControlToFade.Opacity = 0;
		_screen.Backing.Opacity = 1;
		_fadeTween = new Tween(0f, 1f, 0.5f, Tween.EaseInSine);
		_state = eState.FadeIn;
		if (_winCondition == eWinCondition.Died)
		{
			Debug.Log("NUMBER OF ISLANDS PLAYED: " + MainScript.Main.JourneyData.NumberOfIslandsPlayed);
			if(MainScript.Main.JourneyData.NumberOfIslandsPlayed == 1)
			{
				MainScript.TrophyManager.AwardTrophy(eTrophy.FirstIslandDie);
			}

			_screen.SetDeath();
			SetupNavbar();
		}
		else if (_winCondition == eWinCondition.Won)
		{
			_screen.SetWin();
			SetupNavbar();
		}

		_fadeOut = new CutSceneOps.FadeControl(MainScript.Main.Menus.FadeQuad, CutSceneOps.eFadeType.ToOne, true, 3f);

		MainScript.Main.UserSettings.PrevSessionTablets = 0;
		MainScript.Main.UserSettings.PrevSessionTablets = MainScript.Main.TrackSessionTablets;
		MainScript.Main.StatTracking.OnGameFinished();
		// Keeps the navbar panel drawn above the stats screen so its OK tip is visible.
		if (MainScript.Main.Menus.Navbar.Panel.ZOrder < _screen.Control.ZOrder)
		{
			MainScript.Main.Menus.Navbar.Panel.ZOrder = _screen.Control.ZOrder + 1;
		}
	}

	public void OnExit()
	{
		_screen.gameObject.SetActive(false);
		DestroyMessageBox();
	}

	/// <summary>
	/// Does nothing when no box was created, such as after a win or when the tip was already seen.
	/// </summary>
	private void DestroyMessageBox()
	{
		if(_boxControl != null)
		{
			_messageBox = null;
			_parentControl.RemoveControl(_boxControl);
			GameObject.Destroy(_boxControl.gameObject);
		}
	}

	public void OnTop()
	{
	}

	public string DebugInfo
	{
		get { return Id; }
	}
}
