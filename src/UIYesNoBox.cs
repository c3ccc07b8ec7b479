using UnityEngine;

/// <summary>
/// A question with a yes and a no answer. Left picks yes and right picks no; the box starts on no.
/// It fades in on TurnOn and out on TurnOff, in real time when IgnorePause is set so it still works
/// while the game is paused.
/// </summary>
public class UIYesNoBox : MonoBehaviour
{
	public dfControl Control;
	public dfLabel Text;
	public dfLabel YesLabel;
	public dfLabel NoLabel;
	public float FadeTime = 0.25f;
	public bool IgnorePause;

	private enum eState { Off, TurningOn, On, TurningOff }

	private eState _state = eState.Off;
	private Tween _fade = new Tween(0, 0, 0);

	public bool IsSetToYes { get; private set; }

	void Update()
	{
		float dt = IgnorePause ? Time.unscaledDeltaTime : Time.deltaTime;

		if (_state == eState.TurningOn || _state == eState.TurningOff)
		{
			_fade.Update(dt);
			Control.Opacity = _fade.Value;
			if (_fade.IsFinished())
			{
				_state = _state == eState.TurningOn ? eState.On : eState.Off;
			}
		}

		// The answer can change until the box starts to go, so TurnOff keeps the choice made.
		if (_state == eState.TurningOn || _state == eState.On)
		{
			Controller controller = MainScript.Main.Controller;
			if (controller.MenuLeft && !IsSetToYes)
			{
				IsSetToYes = true;
				SoundEffectManager.Instance.OnMenuNavigate();
			}
			else if (controller.MenuRight && IsSetToYes)
			{
				IsSetToYes = false;
				SoundEffectManager.Instance.OnMenuNavigate();
			}
			ShowChoice();
		}
	}

	private void ShowChoice()
	{
		YesLabel.Color = IsSetToYes ? MainScript.Main.ButtonLabelFocus : MainScript.Main.ButtonLabelDefault;
		NoLabel.Color = IsSetToYes ? MainScript.Main.ButtonLabelDefault : MainScript.Main.ButtonLabelFocus;
	}

	public void TurnOn()
	{
		IsSetToYes = false;
		ShowChoice();
		_state = eState.TurningOn;
		Control.Opacity = 0;
		_fade = new Tween(0, 1, FadeTime, Tween.EaseOutCirc);
	}

	public void TurnOff()
	{
		_state = eState.TurningOff;
		_fade = new Tween(Control.Opacity, 0, FadeTime * Control.Opacity, Tween.EaseInCirc);
	}

	public bool IsOff()
	{
		return _state == eState.Off;
	}
}
