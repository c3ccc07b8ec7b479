/*
 * Shows or hides the workbench menu by switching the navbar's GameObject and the MenuOptions panel
 * component together.
 */
using UnityEngine;

public class ScreenWorkbench : MonoBehaviour
{
	public UINavbar Navbar;
	public dfPanel BackingPanel;
	public dfPanel MenuOptions;
	public dfControl WorkbenchElementsParent;
	public bool FlashColor;
	public int MenuSpacing = 128;
	public float TextScaleSpeed = 6.0f;
	public float TextScaleIncrease = 0.05f;
	public Color LeaveIslandColor = Color.green;

	internal void TurnOn()
	{
		this.Navbar.gameObject.SetActive(true);
		this.MenuOptions.enabled = true;
	}

	internal void TurnOff()
	{
		this.Navbar.gameObject.SetActive(false);
		this.MenuOptions.enabled = false;
	}
}
