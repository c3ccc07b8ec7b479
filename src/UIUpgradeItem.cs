using UnityEngine;

/// <summary>
/// One upgrade in the upgrade menu grid: its name, a focus highlight, and icons for an upgrade that
/// is owned or whose prerequisites are still unmet (shown as a mystery, without its name).
/// </summary>
public class UIUpgradeItem : MonoBehaviour
{
	public dfControl Control;
	public dfLabel TextLabel;
	public dfControl Focus;
	public dfControl LockIcon;
	public dfControl UnlockedIcon;

	private eUpgradeState _state;

	/// <summary>Only an upgrade that can be unlocked now can be bought.</summary>
	public bool CanUse { get { return _state == eUpgradeState.CanUnlock; } }

	public void SetState(eUpgradeState state)
	{
		_state = state;
		LockIcon.IsVisible = state == eUpgradeState.MysteryLock;
		UnlockedIcon.IsVisible = state == eUpgradeState.Unlocked;
		TextLabel.IsVisible = state != eUpgradeState.MysteryLock;
		TextLabel.Color = state == eUpgradeState.CannotUnlock ? MainScript.Main.ButtonLabelDisabled : MainScript.Main.ButtonLabelDefault;
	}

	public void SetFocus(bool focus)
	{
		Focus.IsVisible = focus;
	}
}
