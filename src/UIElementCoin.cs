/*
 * Animates a coin counter that fades in, counts toward the player's coin total, waits, and fades
 * out again; it also shows a red "coins full" display. The counter starts at the current total, so
 * only later changes set it counting. OffScreen moves to Count when the floored counter differs
 * from the coins; Count moves to WaitBeforeSlideBack once the integer matches; after WaitTime that
 * state returns to OffScreen, or goes back to Count if coins change again. The CoinFullMessage
 * state counts down the player's own CoinFullMessageTime field.
 */
using UnityEngine;

public class UIElementCoin : MonoBehaviour
{
	private const string NumberFormat = "{0:n0000000}";
	public dfLabel Label;
	PlayerScript _player;
	private float _prevIntCounter;
	private float _coinCounter;
	private float _waitCounter;
	public dfControl Control;
	public float CountSpeed = 1.0f;
	public float WaitTime = 1.0f;
	private eState _state;

	public void Start()
	{
		_player = MainScript.Main.PlayerScript;

		_coinCounter = _player.Coins;
		_prevIntCounter = Mathf.FloorToInt(_coinCounter);

		Label.Text = string.Format(NumberFormat, 0);
	}

	public void Update()
	{
		switch (_state)
		{
			case eState.OffScreen:
				// This can switch to the coin-full state, but a coin mismatch checked just after
				// overrides it to Count in the same frame.
				if (_player.CoinFullMessageTime > 0.0f)
				{
					_state = eState.CoinFullMessage;
				}
				if (_player.Coins != Mathf.Floor(_coinCounter))
				{

					_state = eState.Count;
				}
				else if (Control.Opacity > 0.0f)
				{
					Control.Opacity = Mathf.Lerp(Control.Opacity, 0.0f, Time.deltaTime * 5.0f);
				}
				break;
			case eState.WaitForOut:
				break;
			case eState.CoinFullMessage:
				// Leaving because CoinFull is false does not break out of the case, so the timer,
				// fade-in and red colour still apply for this frame.
				if (!_player.CoinFull)
				{
					_state = eState.OffScreen;
				}
				_player.CoinFullMessageTime -= Time.deltaTime;
				if (_player.CoinFullMessageTime <= 0.0f)
				{
					_state = eState.OffScreen;
					break;
				}

				Control.Opacity = Mathf.Lerp(Control.Opacity, 1.0f, Time.deltaTime * 5.0f);
				Label.Color = Color.red;
				break;
			case eState.Count:
				if (Control.Opacity < 1.0f)
				{
					Control.Opacity = Mathf.Lerp(Control.Opacity, 1.0f, Time.deltaTime * 5.0f);
				}

				// Larger gaps add a speed boost. With CountSpeed 1 and a gap of 500, floor(log10
				// 500) is 2, giving 1.5 extra units per frame. Gaps below 10, including 0 where
				// log10 gives negative infinity, add nothing.
				float magntiude = Mathf.Max(0.0f, CountSpeed * 0.75f * Mathf.Floor(Mathf.Log10(Mathf.Abs(_player.Coins - _coinCounter))));
				_coinCounter = Mathf.MoveTowards(_coinCounter, _player.Coins, (Time.deltaTime * CountSpeed) + magntiude);
				int asInt = Mathf.FloorToInt(_coinCounter);
				Label.Text = asInt.ToString();

				if (asInt == _player.Coins)
				{
					_state = eState.WaitBeforeSlideBack;
				}

				Label.Color = Color.white;
				_prevIntCounter = asInt;
				break;
			case eState.WaitBeforeSlideBack:
				_waitCounter += Time.deltaTime;
				if (_player.Coins != Mathf.Floor(_coinCounter))
				{
					_state = eState.Count;
					_waitCounter = 0.0f;
					break;
				}
				if (_waitCounter > WaitTime)
				{
					_state = eState.OffScreen;
					_waitCounter = 0.0f;
				}
				break;

		}

	}

	public void OnWaitFinished()
	{
	}

	private enum eState
	{
		OffScreen,
		WaitForOut,
		Count,
		WaitBeforeSlideBack,
		CoinFullMessage,
	}
}
