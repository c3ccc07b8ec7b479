/*
 * Drives the animated entry of the start menu: the logo first, then each menu button with a
 * growing delay, plus forward and reverse staggered animations for the warp buttons. Each of the
 * container, label and button getters returns the "continue" variant when
 * MainScript.Main.ContinueData is non-null and the "normal" one otherwise, so all three always
 * come from the same layout. Awake caches the logo's LogoController, so it must run before
 * Trigger. The trigger methods act on the instance at MainScript.Main.Menus.StartMenu, but they
 * read ButtonInDelay from the instance they are called on.
 */
using UnityEngine;

public class ScreenStart : MonoBehaviour
{
	public dfControl Control;
	public dfControl StartMenuContainerContinue;
	public dfControl StartMenuContainerNormal;
	public dfControl WarpMenuContainer;
	public dfLabel[] StartMenuLabelsNormal;
	public dfLabel[] StartMenuLabelsContinue;
	public dfLabel[] WarpMenuLabels;
	public GameObject Backing;
	public GameObject FrontEndCamera;
	public GameObject CameraTransformStore;
	public dfControl Logo;
	public LogoController[] ButtonsNormal;
	public LogoController[] ButtonsContinue;
	public LogoController[] WarpButtons;
	public float InTransDuration = 0.75f;
	public float ButtonInDelay = 0.1f;

	public dfControl StartMenuContainer
	{
		get
		{
			if (MainScript.Main.ContinueData == null)
			{
				return StartMenuContainerNormal;
			}
			else
			{
				return StartMenuContainerContinue;
			}
		}
	}

	public dfLabel[] StartMenuLabels
	{
		get
		{
			if (MainScript.Main.ContinueData == null)
			{
				return StartMenuLabelsNormal;
			}
			else
			{
				return StartMenuLabelsContinue;
			}
		}
	}

	public LogoController LogoController
	{
		get;
		set;
	}

	public LogoController[] Buttons
	{
		get
		{
			if (MainScript.Main.ContinueData == null)
			{
				return ButtonsNormal;
			}
			else
			{
				return ButtonsContinue;
			}
		}
	}

	public void Awake()
	{
		LogoController = Logo.GetComponent<LogoController>();
	}

	/// <summary>
	/// The logo always starts at delay 0 and so does the first button. With ButtonInDelay 0.1 and
	/// three buttons, the buttons start at 0, 0.1 and 0.2 seconds.
	/// </summary>
	public void Trigger()
	{
		MainScript.Main.Menus.StartMenu.LogoController.Trigger(MainScript.Main.Menus.StartMenu.InTransDuration, 0.0f);

		float delay = 0.0f;
		for (int i = 0; i < MainScript.Main.Menus.StartMenu.Buttons.Length; i++)
		{
			MainScript.Main.Menus.StartMenu.Buttons[i].Trigger(MainScript.Main.Menus.StartMenu.InTransDuration, delay);
			delay += ButtonInDelay;
		}
	}

	/// <summary>
	/// Warp buttons use half the step. With ButtonInDelay 0.1 they start at 0, 0.05, 0.1 and so on.
	/// </summary>
	public void TriggerWarp()
	{
		float delay = 0.0f;
		for (int i = 0; i < MainScript.Main.Menus.StartMenu.WarpButtons.Length; i++)
		{
			MainScript.Main.Menus.StartMenu.WarpButtons[i].Trigger(MainScript.Main.Menus.StartMenu.InTransDuration, delay);
			delay += ButtonInDelay * 0.5f;
		}
	}

	/// <summary>
	/// Runs the warp buttons from the last index down to the first, so the last button starts
	/// reversing first. The half-step stagger matches TriggerWarp.
	/// </summary>
	internal void TriggerWarpReverse()
	{
		float delay = 0.0f;
		for (int i = MainScript.Main.Menus.StartMenu.WarpButtons.Length - 1; i >= 0; i--)
		{
			MainScript.Main.Menus.StartMenu.WarpButtons[i].TriggerReverse(MainScript.Main.Menus.StartMenu.InTransDuration, delay);
			delay += ButtonInDelay * 0.5f;
		}
	}
}
