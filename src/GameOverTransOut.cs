using UnityEngine;

/// <summary>
/// The end of the final boss fight: fades the screen out over FadeTime, hides GoToDeactivate, then
/// clears the menus and play state and shows the game-over screen as won. It starts on Init, or on
/// its first Update once enabled.
/// </summary>
public class GameOverTransOut : MonoBehaviour
{
	public GameObject GoToDeactivate;
	public float FadeTime = 2.0f;

	private Tween _fade;

	public void Init()
	{
		dfPanel fadeQuad = MainScript.Main.Menus.FadeQuad;
		fadeQuad.gameObject.SetActive(true);
		fadeQuad.enabled = true;
		fadeQuad.Opacity = 0.0f;
		fadeQuad.ZOrder = 104;
		_fade = new Tween(0.0f, 1.0f, FadeTime);
	}

	void Update()
	{
		if (_fade == null)
		{
			Init();
		}

		_fade.Update(Time.deltaTime);
		MainScript.Main.Menus.FadeQuad.Opacity = _fade.Value;
		if (!_fade.IsFinished())
		{
			return;
		}

		if (GoToDeactivate != null)
		{
			GoToDeactivate.SetActive(false);
		}
		enabled = false;

		MainScript main = MainScript.Main;
		main.PopMenus();
		main.States.Pop();
		main.States.Push(new StateGameOver(main.States, main.Menus.ScreenStats, main.Controller, eWinCondition.Won));
	}
}
