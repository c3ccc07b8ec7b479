using UnityEngine;

/// <summary>
/// The end of the journey: once switched On (when its island is entered), the player walking into
/// it finishes the game as won.
/// </summary>
public class TriggerOutro : MonoBehaviour
{
	public bool On;

	private bool _triggered;

	public void Awake()
	{
		On = false;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!On || _triggered || other.gameObject != MainScript.Main.PlayerObject)
		{
			return;
		}
		_triggered = true;

		MainScript main = MainScript.Main;
		// As on a final death: menus and play come off the stack before the game-over screen.
		main.PopMenus();
		main.States.Pop();
		main.States.Push(new StateGameOver(main.States, main.Menus.ScreenStats, main.Controller, eWinCondition.Won));
	}
}
