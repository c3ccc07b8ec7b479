/*
 * Modal dialog state, kept on a StateStack, that shows localized text with accept and decline
 * buttons. OnEnter fades the box in over 0.5 s. Update applies the tween to the box's opacity. On
 * MenuAccept or MenuBack it records the choice, starts a press effect on that button and fades
 * out. When the fade-out finishes it pops itself and invokes the matching Accept or Decline
 * callback if one is set.
 */
using System;
using UnityEngine;

public class StateDialogbox : IState
{
	public delegate void Action();

	public enum ChosenAction
	{
		Accept,
		Decline
	}

	private ChosenAction _action;
	private Controller _controller;
	private UIDialogbox _dialogBox;
	private Tween _tween = new Tween(0f, 0f, 0f);
	private float _tweenTime = 0.5f;
	private bool _exiting;
	private StateStack _stack;
	private ButtonPressEffect _buttonPressEffect;

	public StateDialogbox(Controller controller, UIDialogbox box, StateStack stack, string textKey, string acceptKey, string declineKey)
	{
		_dialogBox = box;
		_controller = controller;
		_stack = stack;
		_dialogBox.DialogText.Text = Localisation.Get(textKey);
		_dialogBox.AcceptText.Text = Localisation.Get(acceptKey);
		_dialogBox.DeclineText.Text = Localisation.Get(declineKey);
	}

	public string IdForCompare { get { return "dgl_box"; } }

	public Action Accept { get; set; }
	public Action Decline { get; set; }

	public void Update()
	{
		_controller.Update();
		_tween.Update(Time.deltaTime);
		_dialogBox.Control.Opacity = _tween.Value;
		if (_buttonPressEffect != null)
		{
			_buttonPressEffect.Update(Time.deltaTime);
		}

		// While exiting, input is ignored, so a second press cannot restart the fade or change the
		// choice.
		if (_exiting)
		{
			if (_tween.IsFinished())
			{
				// The pop comes before the callback, so the callback runs after the dialog has
				// been removed from the stack.
				_stack.Pop();
				switch (_action)
				{
					case ChosenAction.Accept:
						if (Accept != null)
							Accept();
						break;
					
					case ChosenAction.Decline:
						if (Decline != null)
							Decline();
						break;
				}
			}
		}
		else
		{
			if (_controller.MenuAccept)
			{
				Debug.Log("Accept pressed");
				_action = ChosenAction.Accept;
				
				_buttonPressEffect = new ButtonPressEffect(_dialogBox.AcceptButton, 1.1f, 0.2f);
				DoExit();
			}
			else if (_controller.MenuBack)
			{
				Debug.Log("Decline pressed");
				_buttonPressEffect = new ButtonPressEffect(_dialogBox.DeclineButton, 1.1f, 0.2f);
				_action = ChosenAction.Decline;
				DoExit();
			}
		}
	}

	private void DoExit()
	{
		_exiting = true;
		// Fades from full opacity to zero over _tweenTime, which is 0.5 s, easing with EaseInCirc.
		_tween = new Tween(1f, 0f, _tweenTime, Tween.EaseInCirc);
	}

	public void OnEnter(object data = null)
	{
		_exiting = false;
		_tween = new Tween(0f, 1f, _tweenTime, Tween.EaseOutCirc);
		_dialogBox.Control.IsVisible = true;
		_dialogBox.Control.Opacity = 0f;
	}

	public void OnExit()
	{
		_dialogBox.Control.IsVisible = false;
		// The press effect is finished here so the button is not left mid-animation when the box
		// is hidden.
		if (_buttonPressEffect != null)
		{
			_buttonPressEffect.Finish();
			_buttonPressEffect = null;
		}
	}

	public void OnTop()
	{
	}

	public string DebugInfo { get{ return "Dialog Box"; } }
}
