/*
 * Works like the coin counter but follows Stats.XP and has no coin-full state. The label text
 * changes only when the integer value changes, which _prevXPCounterAsInt tracks. When counting
 * resumes from WaitBeforeSlideBack, that tracker is reset to int.MinValue so the first frame
 * always rewrites the label.
 */
using UnityEngine;

public class UIElementXP : MonoBehaviour
{
	private const string NumberFormat = "{0:n0}";
	public dfLabel Label;
	PlayerScript _player;
	private float _prevIntCounter;
	private float _xpCounter;
	private float _waitCounter;
	public dfControl Control;
	public float CountSpeed = 1.0f;
	public float WaitTime = 1.0f;
	private eState _state;

	public void Start()
	{
		_player = MainScript.Main.PlayerScript;

		_xpCounter = (float)_player.Stats.XP;
		_prevIntCounter = Mathf.FloorToInt(_xpCounter);

		Label.Text = string.Format(NumberFormat, 0);
	}

	private int _prevXPCounterAsInt = int.MinValue;

	public void Update()
	{
		switch (_state)
		{
			case eState.OffScreen:
				if (_player.Stats.XP != Mathf.Floor(_xpCounter))
				{
					_state = eState.Count;
				}
				else if( Control.Opacity > 0.0f)
				{
					Control.Opacity = Mathf.Lerp(Control.Opacity, 0.0f, Time.deltaTime * 5.0f);
				}
				break;
			case eState.WaitForOut:
				break;
			case eState.Count:
				if (Control.Opacity < 1.0f)
				{
					Control.Opacity = Mathf.Lerp(Control.Opacity, 1.0f, Time.deltaTime * 5.0f);
				}

				// The boost matches the coin counter. For a gap of 50, floor(log10 50) is 1,
				// adding 0.75 × CountSpeed per frame. Gaps below 10 add nothing.
				float magntiude = Mathf.Max(0.0f, CountSpeed * 0.75f * Mathf.Floor(Mathf.Log10(Mathf.Abs(_player.Stats.XP - _xpCounter))));
				_xpCounter = Mathf.MoveTowards(_xpCounter, (float)_player.Stats.XP, (Time.deltaTime * CountSpeed) + magntiude);
				int asInt = Mathf.FloorToInt(_xpCounter);

				if (asInt != _prevXPCounterAsInt)
				{
					Label.Text = asInt.ToString();
					_prevXPCounterAsInt = asInt;
				}

				// Count ends once the floored counter equals the XP total, then waits WaitTime
				// before fading out in OffScreen.
				if (asInt == _player.Stats.XP)
				{

					_state = eState.WaitBeforeSlideBack;
				}

				_prevIntCounter = asInt;
				break;
			case eState.WaitBeforeSlideBack:
				_waitCounter += Time.deltaTime;
				if (_player.Stats.XP != Mathf.Floor(_xpCounter))
				{
					_prevXPCounterAsInt = int.MinValue;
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
	}
}
