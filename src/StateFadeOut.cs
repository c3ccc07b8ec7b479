/*
 * State that fades the HUD out from opacity 1 to 0 over 0.35 seconds while holding camera controls
 * still, then swaps itself on the state stack for the target state given to its constructor.
 * OnExit disables the HUD component.
 */
using UnityEngine;

public class StateFadeOut : IState
{
	private IState _target;
	private UIHUD _hud;

	private float _time = 0.35f;

	private Tween _hudOut;
	private bool _hasEntered;

	public StateFadeOut(IState target)
	{
		_target = target;
		_hud = MainScript.Main.Menus.HUD;
	}

	public string IdForCompare
	{
		get { return "fade_out"; }
	}

	public void Update()
	{
		MainScript.Main.CameraController.UpdateCameraControls(false, false, false);
		_hudOut.Update(Time.deltaTime);
		if (_hudOut.IsFinished())
		{
			MainScript.Main.States.Pop();
			// The target is pushed without the stack's enter step; its OnEnter is called here
			// instead.
			MainScript.Main.States.PushSkipEnter(_target);
			if (!_hasEntered)
			{
				_target.OnEnter();
			}
		}

		_hud.Opacity = _hudOut.Value;
	}

	public void OnEnter(object data = null)
	{
		_hasEntered = false;
		_hudOut = new Tween(1, 0, _time, Tween.EaseInExpo);
	}

	public void OnExit()
	{
		_hud.enabled = false;
	}

	public void OnTop()
	{
	}

	public string DebugInfo
	{
		get { return "fade out"; }
	}
}
