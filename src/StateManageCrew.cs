using System.Collections.Generic;
using UnityEngine;

public class StateManageCrew : IYesNoListener, IState
{
	public const string Id = "hire_crew";
	/// <summary>
	/// Browse loops cover this many cards while the transition loops use _screen.Cards.Length, so
	/// Cards needs at least four entries.
	/// </summary>
	public readonly int CardNumber = 4;

	private MainScript _main;
	private ScreenManageCrew _screen;
	private Controller _controller;

	/// <summary>
	/// Index into _screen.Cards of the focused card, reset to 0 on entry and clamped to
	/// 0..CardNumber-1 by left and right.
	/// </summary>
	public int _cardIndex;

	private Tween _exitTween;
	private bool _exiting;
	private float _exitTime;

	private PlayerScript _player;

	private CutSceneOps.MessageYesNoBox _yesNoDialog;

	private float _cardMoveTime = 0.2f;

	private eSubStates _state;
	private eDetailTransitionSteps _tranStep;
	private Tween _cardMoveTween;

	private Vector3 _cardTransStartPos;
	private Quaternion _cardTransStartRot;
	private Vector3 _cardTransStartScale;

	private Vector3 _cardTransEndPos;
	private Quaternion _cardTransEndRot;
	private Vector3 _cardTransEndScale;

	private eManageEnterMode _enterMode;

	public StateManageCrew(MainScript main, PlayerScript player, eManageEnterMode mode = eManageEnterMode.Normal)
	{
		_main = main;
		_screen = _main.Menus.ScreenManageCrew;
		_controller = _main.Controller;
		_player = player;
		_enterMode = mode;

		_exitTime = _screen.Navbar.MoveTime;

		_screen.TitleTraitH2.Opacity = 0;
	}

	public string IdForCompare
	{
		get { return Id; }
	}

	public UICrewCard2 SelectedCard
	{
		get { return _screen.Cards[_cardIndex]; }
	}


	public void Update()
	{
		_controller.SetVibrateToZero();
		// The navbar advances every frame regardless of sub-state, so its animation keeps running
		// during transitions and the dialog.
		_screen.Navbar.ManualUpdate(Time.deltaTime);
		switch (_state)
		{
			case eSubStates.Browse:
				UpdateBrowseState();
				break;
			case eSubStates.TransitionBrowseToDetail:
				UpdateTransToDetail();
				break;
			case eSubStates.TransitionDetailToBrowse:
				UpdateTransToBrowse();
				break;
			case eSubStates.Detail:
				UpdateDetailState();
				break;
			case eSubStates.WaitForYesNo:
				// Only the dialog reacts to input here; OnYes and OnNo return to Browse, where the
				// cards hidden for the dialog fade back in.
				MainScript.Main.Controller.Update();
				if (_yesNoDialog != null)
				{
					_yesNoDialog.Update();
				}
				break;
		}
	}

	private void UpdateDetailState()
	{
		_controller.Update();
		if(_controller.MenuBack)
		{
			SoundEffectManager.Instance.OnMenuBack();
			ReturnToBrowseState();
		}
	}

	private void UpdateTransToBrowse()
	{
		_cardMoveTween.Update(Time.deltaTime);
		float t = _cardMoveTween.Value;

		_screen.CrewCard.transform.position = Vector3.Lerp(_cardTransStartPos, _cardTransEndPos, t);
		_screen.CrewCard.transform.rotation = Quaternion.Slerp(_cardTransStartRot, _cardTransEndRot, t);
		_screen.CrewCard.transform.localScale = Vector3.Lerp(_cardTransStartScale, _cardTransEndScale, t);
		for (int i = 0; i < _screen.Cards.Length; ++i)
		{
			if(_screen.Cards[i] != SelectedCard)
			{
				_screen.Cards[i].SetOpacity(Mathf.Lerp(_screen.Cards[i].GetOpacity(), 1, t));
				_screen.SetCrewDetailsOpacity(1 - t);
			}
		}

		if(_cardMoveTween.IsFinished())
		{
			SelectedCard.gameObject.SetActive(true);
			_screen.CrewCard.gameObject.SetActive(false);
			_screen.HideTraitDetails();
			_state = eSubStates.Browse;
		}
	}

	private void UpdateTransToDetail()
	{
		_cardMoveTween.Update(Time.deltaTime);
		float t = _cardMoveTween.Value;

		_screen.CrewCard.transform.position = Vector3.Lerp(_cardTransStartPos, _cardTransEndPos, t);
		_screen.CrewCard.transform.rotation = Quaternion.Slerp(_cardTransStartRot, _cardTransEndRot, t);
		_screen.CrewCard.transform.localScale = Vector3.Lerp(_cardTransStartScale, _cardTransEndScale, t);
		for (int i = 0; i < _screen.Cards.Length; ++i)
		{
			if(_screen.Cards[i] != SelectedCard)
			{
				_screen.Cards[i].SetOpacity(Mathf.Lerp(_screen.Cards[i].GetOpacity(), 0, t));
				_screen.SetCrewDetailsOpacity(t);
			}
		}

		if(_cardMoveTween.IsFinished())
		{
			_state = eSubStates.Detail;
		}
	}

	private void UpdateBrowseState()
	{
		UpdateFocus();

		// While exiting, card focus animation and input are skipped; HUD opacity is set from the
		// tween value before it advances, so it trails the screen fade by one frame, and the state
		// pops once the tween ends.
		if (_exiting)
		{
			MainScript.Main.Menus.HUD.Opacity = 1 - _exitTween.Value;

			_exitTween.Update(Time.deltaTime);
			_screen.Control.Opacity = _exitTween.Value;
			for (int i = 0; i < CardNumber; ++i)
			{
				_screen.Cards[i].SetOpacity(_exitTween.Value);
			}
			if (_exitTween.IsFinished())
			{
				_main.States.Pop();
			}

			return;
		}

		int maxIdx = -1;
		float maxScale = -1;
		for (int i = 0; i < CardNumber; ++i)
		{
			_screen.Cards[i].SetOpacity(Mathf.Lerp(_screen.Cards[i].GetOpacity(), 1, Time.deltaTime * _screen.CardScaleSpeed * 2));
			if (i == _cardIndex)
			{
				
				float speed = Time.deltaTime * _screen.CardScaleSpeed;
				// The focused card eases its z rotation toward CardZRotFocus, wrapped into 0..360,
				// and grows toward CardScaleFocus while its focus tint brightens; unfocused cards
				// below ease back 1.5 times faster.
				_screen.Cards[i].gameObject.transform.rotation = Quaternion.Euler(0, 0, Mathf.Repeat(Mathf.Lerp(_screen.Cards[i].gameObject.transform.rotation.eulerAngles.z, _screen.CardZRotFocus, speed), 360));
				_screen.Cards[i].gameObject.transform.localScale = Vector3.Lerp(_screen.Cards[i].gameObject.transform.localScale, Vector3.one * _screen.CardScaleFocus, speed);
				_screen.Cards[i].Focus.color = Color.Lerp(_screen.Cards[i].Focus.color, Color.white, speed);
			}
			else
			{
				float speed = Time.deltaTime * _screen.CardScaleSpeed * 1.5f;
				_screen.Cards[i].gameObject.transform.rotation = Quaternion.Euler(0, 0, Mathf.Repeat(Mathf.Lerp(_screen.Cards[i].gameObject.transform.rotation.eulerAngles.z, _screen.CardScaleDefault, speed), 360));
				_screen.Cards[i].gameObject.transform.localScale = Vector3.Lerp(_screen.Cards[i].gameObject.transform.localScale, Vector3.one * _screen.CardScaleDefault, speed);
				// Snaps the scale once within 0.01, e.g. 1.006 becomes 1 for a default of 1, so
				// the lerp does not creep forever.
				if (U.IsWithIn(_screen.Cards[i].gameObject.transform.localScale.x, _screen.CardScaleDefault, 0.01f))
				{
					_screen.Cards[i].gameObject.transform.localScale = Vector3.one * _screen.CardScaleDefault;
				}
				_screen.Cards[i].Focus.color = Color.Lerp(_screen.Cards[i].Focus.color, Color.clear, speed);

			}

			// The card with the largest x scale goes on the focus layer, the first index winning
			// ties; after a focus change the old card stays on top until the new one outgrows it.
			if (_screen.Cards[i].gameObject.transform.localScale.x > maxScale)
			{
				maxIdx = i;
				maxScale = _screen.Cards[i].gameObject.transform.localScale.x;

			}
		}

		for (int i = 0; i < CardNumber; ++i)
		{
			if (i == maxIdx)
			{
				_screen.Cards[i].MoveToFocusLayer(true);
			}
			else
			{
				_screen.Cards[i].MoveToFocusLayer(false);
			}
		}

		_main.Controller.Update();

		if (_main.Controller.MenuBack)
		{
			_screen.Navbar.PressButton(0);
			_main.Menus.HUD.Opacity = 0;
			_exitTween = new Tween(1, 0, _exitTime);
			_exiting = true;
			SoundEffectManager.Instance.OnMenuBack();
			// Normal mode fades the screen out through the exiting path; FromHire pops at once and
			// clears the exit flag.
			if(_enterMode == eManageEnterMode.Normal)
			{
				_main.Menus.HUD.ControlParent.enabled = true;
				_screen.Navbar.TurnOff();
			}
			else if(_enterMode == eManageEnterMode.FromHire)
			{
				_exiting = false;
				_main.States.Pop();
			}
		}

		// The else-if chain acts on at most one of these inputs per frame.
		if (_main.Controller.MenuLeft)
		{
			// Clamped, so Left at card 0 and Right at card 3 leave the index unchanged but still
			// play the navigate sound.
			_cardIndex = Mathf.Max(0, _cardIndex - 1);
			SoundEffectManager.Instance.OnMenuNavigate();
		}
		else if (_main.Controller.MenuRight)
		{
			_cardIndex = Mathf.Min(CardNumber - 1, _cardIndex + 1);
			SoundEffectManager.Instance.OnMenuNavigate();
		}
		else if (_main.Controller.TrianglePressed)
		{
			if (SelectedCard.HasCrew)
			{
				// All cards and the details are hidden while the dismiss dialog, drawn in the
				// overlay panel with this object as listener, is open.
				for (int i = 0; i < _screen.Cards.Length; ++i)
				{
					_screen.Cards[i].SetOpacity(0);
					_screen.SetCrewDetailsOpacity(0);
				}
				SoundEffectManager.Instance.OnMenuAccept();
				_yesNoDialog = new CutSceneOps.MessageYesNoBox("DIALOG_DISMISS", "DIALOG_DISMISS_ACCEPT", "DIALOG_DISMISS_DECLINE", this, false, _screen.OverlayPanel);
				_yesNoDialog.DontIgnorePress();
				_state = eSubStates.WaitForYesNo;
			}
		}
		else if(_main.Controller.SquarePressed && SelectedCard.HasCrew)
		{
			SoundEffectManager.Instance.OnMenuAccept();
			MoveToCardDetailState();
		}
	}

	private void MoveToCardDetailState()
	{
		_state = eSubStates.TransitionBrowseToDetail;
		_cardTransStartPos = SelectedCard.gameObject.transform.position;
		_cardTransStartRot = SelectedCard.gameObject.transform.rotation;
		_cardTransStartScale = SelectedCard.gameObject.transform.localScale;

		_cardTransEndPos = _screen.CrewCardPos;
		_cardTransEndRot = _screen.CrewCardRot;
		_cardTransEndScale = _screen.CrewCardScale * Vector3.one;

		SelectedCard.gameObject.SetActive(false);
		_screen.CrewCard.gameObject.SetActive(true);

		_screen.CrewCard.gameObject.transform.position = _cardTransStartPos;
		_screen.CrewCard.gameObject.transform.rotation = _cardTransStartRot;
		_screen.CrewCard.gameObject.transform.localScale = _cardTransStartScale;

		_screen.CrewCard.SetCrew(SelectedCard.Crew, false);

		_screen.Navbar.Reset();
		_screen.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
		_screen.Navbar.SetLegend("LEGEND_MANAGE_CREW");
		_screen.FillTraits(SelectedCard.Crew.Traits);

		_cardMoveTween = new Tween(0, 1, _cardMoveTime, Tween.EaseOutCirc);
	}

	/// <summary>
	/// The selected card is still inactive but its transform kept the browse pose, so it serves as
	/// the end point of the reverse move.
	/// </summary>
	private void ReturnToBrowseState()
	{
		_state = eSubStates.TransitionDetailToBrowse;

		_cardTransEndPos = SelectedCard.gameObject.transform.position;
		_cardTransEndRot = SelectedCard.gameObject.transform.rotation;
		_cardTransEndScale = SelectedCard.gameObject.transform.localScale;

		_cardTransStartPos = _screen.CrewCardPos;
		_cardTransStartRot = _screen.CrewCardRot;
		_cardTransStartScale = _screen.CrewCardScale * Vector3.one;

		_screen.CrewCard.gameObject.transform.position = _cardTransStartPos;
		_screen.CrewCard.gameObject.transform.rotation = _cardTransStartRot;
		_screen.CrewCard.gameObject.transform.localScale = _cardTransStartScale;

		_cardMoveTween = new Tween(0, 1, _cardMoveTime, Tween.EaseInCirc);
	}

	/// <summary>
	/// Rebuilt every browse frame so INFO and DISMISS are enabled only while the focused card holds
	/// crew.
	/// </summary>
	private void UpdateFocus()
	{
		_screen.Navbar.Reset();

		_screen.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
		_screen.Navbar.SetTip(1, eControlIcon.Square, "INFO", SelectedCard.HasCrew);
		_screen.Navbar.SetTip(2, eControlIcon.Triangle, "DISMISS", SelectedCard.HasCrew);
		_screen.Navbar.SetLegend("LEGEND_MANAGE_CREW");
	}

	public void OnEnter(object data = null)
	{
		// Only Normal entry soft-pauses and shows the backing; FromHire entry does neither.
		if (_enterMode == eManageEnterMode.Normal)
		{
			CutSceneOps.SoftPause.DoPause(true);
			_screen.BackingPanel.Opacity = 1;
		}

		_screen.gameObject.SetActive(true);
		_screen.Control.Opacity = 1f;

		_screen.Navbar.TurnOn();
		_cardIndex = 0;
		// Every card is first cleared, the second argument true for slots at or beyond
		// PartyCapacity; active crew then fill the first slots in order, so capacity 2 with one
		// crew gives card 0 filled, card 1 empty and cards 2 and 3 flagged.
		for (int i = 0; i < CardNumber; ++i)
		{
			_screen.Cards[i].SetOpacity(0);
			bool active = i < _player.PartyCapacity;
			_screen.Cards[i].SetCrew(null, !active);
		}

		List<CrewStats> crewStats = _player.BuffController.GetActiveCrew();
		for (int i = 0; i < crewStats.Count; ++i)
		{
			Debug.Log("Assigning crew");
			_screen.Cards[i].SetCrew(crewStats[i], false);
		}

		if (MainScript.Main.Menus.Navbar.Panel.ZOrder < _screen.Control.ZOrder)
		{
			MainScript.Main.Menus.Navbar.Panel.ZOrder = _screen.Control.ZOrder + 1;
		}
	}

	/// <summary>
	/// Restores the real card and the Browse sub-state so the next entry starts in Browse, undoes
	/// what the enter mode set up and closes any open dismiss dialog.
	/// </summary>
	public void OnExit()
	{
		SelectedCard.gameObject.SetActive(true);
		_screen.CrewCard.gameObject.SetActive(false);
		_screen.HideTraitDetails();
		_state = eSubStates.Browse;
		if (_enterMode == eManageEnterMode.Normal)
		{
			CutSceneOps.SoftPause.DoPause(false);
			MainScript.Main.TriggerSet.RefreshNavbar();
			_main.Menus.HUD.Opacity = 1;
			_screen.BackingPanel.Opacity = 0;
		}
		else if(_enterMode == eManageEnterMode.FromHire)
		{
			MainScript.Main.Menus.ScreenCrewHire.gameObject.SetActive(true);
		}
		_exiting = false;
		if (_yesNoDialog != null)
		{
			_yesNoDialog.KillDialogbox();
			_yesNoDialog = null;
		}
		_screen.gameObject.SetActive(false);
	}

	public void OnTop()
	{

	}

	public string DebugInfo
	{
		get { return "manage_crew"; }
	}

	public enum eDetailTransitionSteps
	{
		FadeOthers,
		MoveCard
	}

	public enum eSubStates
	{
		Browse,
		TransitionBrowseToDetail,
		TransitionDetailToBrowse,
		Detail,
		WaitForYesNo
	}

	/// <summary>
	/// Dismisses the focused crew member: drops any tablet, puts its AI into the follow state with
	/// Special status standing idle, marks it unhired, moves it to the island's dismiss position
	/// and reactivates its interaction object, then empties the card and refreshes the player's
	/// line.
	/// </summary>
	public void OnYes()
	{
		SoundEffectManager.Instance.OnMenuAccept();
		Vector3 closestWater = _main.Island.FindDismissPosition();
		CrewStats dismissedCrew = SelectedCard.Crew;
		SoundEffectManager.Instance.OnCrewDismiss(dismissedCrew.Gender);
		if (dismissedCrew.IsCarryingTablet)
		{
			dismissedCrew.ForceDropTablet(false);
		}
		Brain b = dismissedCrew.gameObject.GetComponent<Brain>();

		b.Tracker.AIStates.Change("follow", null);
		b.Tracker.Status = eActorStatus.Special;
		b.StandStill();
		b.Animator.Play(AnimatorStateIds.StandIdle[0]);
		SoundEffectManager.Instance.OnCrewDismiss(dismissedCrew.Gender);
		dismissedCrew.gameObject.GetComponent<Brain>().Tracker.Hired = false;
		dismissedCrew.gameObject.transform.position = closestWater;
		dismissedCrew.InteractScript.gameObject.SetActive(true);
		SelectedCard.SetCrew(null, false);
		_yesNoDialog = null;

		_player.Line.ManualUpdate();

		_state = eSubStates.Browse;
	}

	/// <summary>
	/// Declining only closes the dialog and returns to Browse.
	/// </summary>
	public void OnNo()
	{
		Debug.Log("Nope");
		_yesNoDialog = null;
		_state = eSubStates.Browse;
	}

}
