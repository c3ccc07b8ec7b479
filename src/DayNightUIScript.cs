using UnityEngine;

/// <summary>
/// The day and night clock on the HUD. While playing and while MainScript.DayNightEnabled, it counts
/// through a day of DaySeconds and a night of NightSeconds, turns the dial, and tells the Listener
/// at nightfall and daybreak.
/// </summary>
public class DayNightUIScript : MonoBehaviour
{
	/// <summary>Turns once through a whole day and night.</summary>
	public dfSprite Dial;
	public float DaySeconds = 180.0f;
	public float NightSeconds = 60.0f;
	/// <summary>Length of a night when NextNightIsSlowNight is set.</summary>
	public float SlowNightSeconds = 120.0f;
	/// <summary>How soon night falls after ForceNight.</summary>
	public float ForceNightSeconds = 3.0f;

	public DayNightChanger Listener { get; set; }

	/// <summary>The next night lasts SlowNightSeconds; cleared once that night starts.</summary>
	public bool NextNightIsSlowNight { get; set; }

	private bool _playing;
	private bool _isNight;
	private float _time;
	private float _length;

	void Awake()
	{
		ForceDay();
	}

	void Update()
	{
		if (!_playing || !MainScript.Main.DayNightEnabled)
		{
			return;
		}

		_time += Time.deltaTime;
		if (_time >= _length)
		{
			if (_isNight)
			{
				ForceDay();
				Listener.OnDaybreak();
			}
			else
			{
				StartNight();
				Listener.OnNightfall();
			}
		}
		ShowTime();
	}

	private void StartNight()
	{
		_isNight = true;
		_time = 0.0f;
		_length = NextNightIsSlowNight ? SlowNightSeconds : NightSeconds;
		NextNightIsSlowNight = false;
	}

	private void ShowTime()
	{
		// The day fills the first half of a turn and the night the second half.
		float turn = (_time / _length + (_isNight ? 1.0f : 0.0f)) * 0.5f;
		Dial.transform.localRotation = Quaternion.Euler(0, 0, -360.0f * turn);
	}

	/// <summary>
	/// Starts a new day. The Listener is not told; callers tell it themselves.
	/// </summary>
	public void ForceDay()
	{
		_isNight = false;
		_time = 0.0f;
		_length = DaySeconds;
		ShowTime();
	}

	/// <summary>
	/// Brings nightfall forward to ForceNightSeconds from now, if it is day.
	/// </summary>
	public void ForceNight()
	{
		if (!_isNight)
		{
			_time = Mathf.Max(_time, _length - ForceNightSeconds);
		}
	}

	public void Pause()
	{
		_playing = false;
	}

	public void Play()
	{
		_playing = true;
	}
}
