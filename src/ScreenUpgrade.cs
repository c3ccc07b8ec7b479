/*
 * Handles the upgrade screen's cost display and currency icons, while panel rebuilding is handed
 * to the StateMenuUpgrades set through SetState. OnFocus either hides the cost container or passes
 * cost and currency to SetCost. ManualUpdate then redraws every frame from the stored _cost and
 * _playerCurrency. SetCurrencyType decides whether coin or XP icons are active. ManualUpdate reads
 * that same coin icon's active flag to choose which player balance to print.
 */
using UnityEngine;

public class ScreenUpgrade : MonoBehaviour
{
	public UINavbar Navbar;
	public GameObject PrefabUpgradeItem;
	public dfScrollPanel IconContainer;
	public dfPanel MenuOptions;
	public dfLabel UpgradeDescription;
	public float ThumbTop = 117.0f;
	public float ThumbBottom = 581.0f;

	public UpgradeData[] ShipUpgrades;
	public UpgradeData[] PlayerUpgrades;
	private StateMenuUpgrades _upgradeState;

	public static bool FirstTimeEntered = true;
	public static float CostLabelPosY;

	public int UpgradesPerRow = 4;
	public int OffsetX = 64;
	public int OffsetY = 64;
	public int SpacingY = 32;
	public float ScrollSpeed = 5.0f;
	public int MaxScrollTarget = 220;

	public dfLabel TitleDescription;
	public dfLabel TitleUpgrades;
	public dfLabel CostAmountLabel;
	public dfSprite Thumb;
	public dfPanel DebugPanel;
	public dfProgressBar CostProgressBar;
	public dfControl CostContainer;
	public dfSprite CostXPIcon;
	public dfSprite CostCoinIcon;
	public dfLabel ResourceAmountLabel;
	public dfSprite ResourceIconXP;
	public dfSprite ResourceIconCoin;
	public int PadX;
	public int PadY;
	private float _playerCurrency;

	internal void SetState(StateMenuUpgrades state)
	{
		_upgradeState = state;
	}

	/// <summary>
	/// SetState must have been called first; otherwise _upgradeState is null.
	/// </summary>
	public void RebuildPanel()
	{
		_upgradeState.RebuildPanel();
	}

	private float _displayAmount;
	private float _cost;


	/// <summary>
	/// The shown amount is capped at the cost. For cost 200 and currency 50, the label reads
	/// "050/200" and the bar aims at 0.25. Perc stays 0 unless the amount is positive, and a
	/// positive min implies a positive cost, so the division never divides by zero.
	/// </summary>
	public void ManualUpdate(float dt)
	{
		_displayAmount = Mathf.Min(_cost, _playerCurrency);


		float perc = 0.0f;
		if (_displayAmount > 0.0f)
		{
			perc = _displayAmount / _cost;
		}

		CostAmountLabel.Text = string.Format("{0:000}/{1:000}", Mathf.FloorToInt(_displayAmount), _cost);

		// The bar moves toward the target by at most 30 × dt per call rather than snapping.
		CostProgressBar.Value = Mathf.MoveTowards(CostProgressBar.Value, perc, dt * 30.0f);

		if (ResourceIconCoin.gameObject.activeSelf)
		{
			ResourceAmountLabel.Text = MainScript.Main.PlayerScript.Coins.ToString("0000");
		}
		else
		{
			ResourceAmountLabel.Text = MainScript.Main.PlayerScript.Stats.XP.ToString("0000");
		}
	}

	/// <summary>
	/// _displayAmount is only lowered here, never raised, so switching to a cheaper or unaffordable
	/// item does not show a stale higher amount. ManualUpdate recomputes it on the next call.
	/// </summary>
	public void SetCost(int cost, int playerCurrencyAmount, eUpgradeType upgradeType)
	{
		_cost = cost;
		_playerCurrency = playerCurrencyAmount;

		_displayAmount = Mathf.Min(playerCurrencyAmount, _displayAmount);

		CostAmountLabel.Text = string.Format("{0:000}/{1:000}", Mathf.FloorToInt(_displayAmount), cost);

		// The label is tinted only for player-type upgrades while the player owns
		// Ship_Training_Room. Every other case resets it to white.
		if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Training_Room) && upgradeType == eUpgradeType.Player)
		{
			// A bit hard-coded, but if it's the player's currency, apply the discount
			CostAmountLabel.Color = MainScript.Main.PlayerScript.UpgradeData.DiscountColor;
		}
		else
		{
			CostAmountLabel.Color = Color.white;
		}
	}

	public string DescriptionText
	{
		set
		{
			UpgradeDescription.Text = value;
		}
	}

	public int TargetCoinCost
	{
		get;
		set;
	}

	/// <summary>
	/// For unlocked items the container is hidden and SetCost is skipped, so _cost and
	/// _playerCurrency keep the previous item's values.
	/// </summary>
	internal void OnFocus(int cost, int playerCurrency, bool isUnlocked, eUpgradeType upgradeType)
	{
		if (isUnlocked)
		{
			CostContainer.Opacity = 0.0f;
			return;
		}

		CostContainer.Opacity = 1.0f;
		SetCost(cost, playerCurrency, upgradeType);
	}

	/// <summary>
	/// Player upgrades show XP icons and ship upgrades show coin icons. Any other type leaves the
	/// icons as they were.
	/// </summary>
	internal void SetCurrencyType(eUpgradeType upgradeType)
	{
		if (upgradeType == eUpgradeType.Player)
		{
			CostXPIcon.gameObject.SetActive(true);
			CostCoinIcon.gameObject.SetActive(false);
			ResourceIconCoin.gameObject.SetActive(false);
			ResourceIconXP.gameObject.SetActive(true);
		}
		else if (upgradeType == eUpgradeType.Ship)
		{
			CostXPIcon.gameObject.SetActive(false);
			CostCoinIcon.gameObject.SetActive(true);

			ResourceIconCoin.gameObject.SetActive(true);
			ResourceIconXP.gameObject.SetActive(false);
		}
	}
}
