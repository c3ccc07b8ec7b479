/*
 * State that fades the HUD in from opacity 0 to 1 over 0.35 seconds on an ease-out curve, then
 * pops itself off the state stack; OnExit forces full opacity.
 */
using UnityEngine;

public class StateFadeIn : IState
{
	private UIHUD _hud;

	private float _time = 0.35f;

	private Tween _hudIn;

	public StateFadeIn()
	{
		_hud = MainScript.Main.Menus.HUD;
	}

	public string IdForCompare
	{
		get { return "fade_in"; }
	}

	public void Update()
	{
		_hudIn.Update(Time.deltaTime);

		if (_hudIn.IsFinished())
		{
			MainScript.Main.States.Pop();
		}

		_hud.Opacity = _hudIn.Value;
	}

	public void OnEnter(object data = null)
	{
		_hudIn = new Tween(0, 1, _time, Tween.EaseOutExpo);
	}

	public void OnExit()
	{
		_hud.Opacity = 1;
	}

	public void OnTop()
	{
	}

	public string DebugInfo
	{
		get { return "fade in"; }
	}
}
