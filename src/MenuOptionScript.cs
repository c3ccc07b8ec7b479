using UnityEngine;

/// <summary>
/// One option button in the workbench menu.
/// </summary>
public class MenuOptionScript : MonoBehaviour
{
	public dfControl Control;
	public dfLabel Label;

	public string Text
	{
		get { return Label.Text; }
		set { Label.Text = value; }
	}

	/// <summary>
	/// A disabled option is greyed out whether or not it has focus.
	/// </summary>
	public void SetState(bool enabled, bool focused)
	{
		if (!enabled)
		{
			Label.Color = MainScript.Main.ButtonLabelDisabled;
		}
		else if (focused)
		{
			Label.Color = MainScript.Main.ButtonLabelFocus;
		}
		else
		{
			Label.Color = MainScript.Main.ButtonLabelDefault;
		}
	}
}
