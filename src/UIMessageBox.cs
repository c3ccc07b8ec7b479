using UnityEngine;

/// <summary>
/// A message or talk box: the text, the button to press and the label beside it (next or OK). It
/// fades in on TurnOn and out on TurnOff; the owner destroys it once IsOff.
/// </summary>
public class UIMessageBox : MonoBehaviour
{
	public dfControl Control;
	public dfLabel Text;
	public dfLabel NextLabel;
	public dfSprite Button;
	public float FadeTime = 0.25f;
	/// <summary>Space between the button and the next label.</summary>
	public float Padding = 8f;

	private enum eState { Off, TurningOn, On, TurningOff }

	private eState _state = eState.Off;
	private Tween _fade = new Tween(0, 0, 0);
	private ButtonPressEffect _buttonPress;

	void Update()
	{
		float dt = Time.deltaTime;
		if (_buttonPress != null)
		{
			_buttonPress.Update(dt);
			if (_buttonPress.IsFinished)
			{
				_buttonPress = null;
			}
		}

		if (_state == eState.TurningOn || _state == eState.TurningOff)
		{
			_fade.Update(dt);
			Control.Opacity = _fade.Value;
			if (_fade.IsFinished())
			{
				_state = _state == eState.TurningOn ? eState.On : eState.Off;
			}
		}
	}

	/// <summary>
	/// Sizes the button to its sprite and puts it just left of the next label; called again
	/// whenever the button sprite or the label text changes.
	/// </summary>
	public void Init()
	{
		Button.Invalidate();
		Button.Size = Button.SpriteInfo.sizeInPixels;
		Vector3 pos = Button.RelativePosition;
		pos.x = NextLabel.RelativePosition.x - (Button.Width + Padding);
		Button.RelativePosition = pos;
	}

	public void TurnOn()
	{
		_state = eState.TurningOn;
		Control.Opacity = 0;
		_fade = new Tween(0, 1, FadeTime, Tween.EaseOutCirc);
	}

	public void TurnOff()
	{
		_state = eState.TurningOff;
		_fade = new Tween(Control.Opacity, 0, FadeTime * Control.Opacity, Tween.EaseInCirc);
	}

	public bool IsOn()
	{
		return _state == eState.On;
	}

	public bool IsOff()
	{
		return _state == eState.Off;
	}

	/// <summary>
	/// Pops the button as the player moves on to the next message.
	/// </summary>
	public void PressButton()
	{
		if (_buttonPress != null)
		{
			_buttonPress.Finish();
		}
		_buttonPress = new ButtonPressEffect(Button, 1.1f, 0.2f);
	}
}
