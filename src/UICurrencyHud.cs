/*
 * Shows the player's coin and XP totals as four-digit numbers, for example 42 shown as "0042".
 * Labels are only reformatted when a value differs from the last one written. Because the stored
 * values start at 0, a zero balance never writes its label. In Start, a nonzero GetLanguageHack
 * moves both labels to a fixed world Y.
 */
using System;
using UnityEngine;

public class UICurrencyHud : MonoBehaviour
{
	public dfLabel CoinLabel;
	public dfLabel XPLabel;

	private int _prevCoinAmount;
	private int _prevXPAmount;

	public void Start()
	{
		if (MainScript.Main.GetLanguageHack() != 0)
		{
			var pos = CoinLabel.gameObject.transform.position;
			var pos2 = XPLabel.gameObject.transform.position;
			pos.y = 100.8714f;
			pos2.y = 100.8714f;

			CoinLabel.gameObject.transform.position = pos;
			XPLabel.gameObject.transform.position = pos2;
		}
	}

	public void Update()
	{
		if (_prevCoinAmount != MainScript.Main.PlayerScript.Coins)
		{
			CoinLabel.Text = String.Format("{0:0000}", MainScript.Main.PlayerScript.Coins);
			_prevCoinAmount = MainScript.Main.PlayerScript.Coins;
		}

		if (_prevXPAmount != MainScript.Main.PlayerScript.Stats.XP)
		{
			XPLabel.Text = String.Format("{0:0000}", MainScript.Main.PlayerScript.Stats.XP);
			_prevXPAmount = MainScript.Main.PlayerScript.Stats.XP;
		}
	}
}
