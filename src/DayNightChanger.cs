using UnityEngine;

/// <summary>
/// Day and night on the island: the DayNightUIScript clock reports daybreak and nightfall here,
/// and Update eases the sun, moon and cloud lights toward the current zone's day or night levels.
/// </summary>
public class DayNightChanger
{
	/// <summary>
	/// Per second rate at which the lights ease toward their target.
	/// </summary>
	public float LightChangeSpeed = 1f;

	public Color AmbientDay = Color.gray;

	public bool IsNight { get; private set; }

	public RoomLight[] RoomLightList { get; set; }

	private ZoneData _zoneData;

	/// <summary>
	/// Takes the light levels of the zone about to be played and sets the lights to them at once.
	/// </summary>
	public void UpdateLightSettings(ZoneData zoneData)
	{
		_zoneData = zoneData;
		SetLights(1f);
	}

	public void Update()
	{
		SetLights(Mathf.Min(1f, Time.deltaTime * LightChangeSpeed));
	}

	private void SetLights(float t)
	{
		if (_zoneData == null)
		{
			return;
		}
		MainScript main = MainScript.Main;
		if (main.Sun != null)
		{
			main.Sun.intensity = Mathf.Lerp(main.Sun.intensity, IsNight ? 0f : _zoneData.IntensityDay, t);
		}
		if (main.Moon != null)
		{
			main.Moon.intensity = Mathf.Lerp(main.Moon.intensity, IsNight ? _zoneData.IntensityNight : 0f, t);
		}
		if (main.Clouds != null)
		{
			main.Clouds.intensity = Mathf.Lerp(main.Clouds.intensity, IsNight ? 0f : _zoneData.IntentityCookie, t);
		}
	}

	public void OnDaybreak()
	{
		IsNight = false;
		if (RoomLightList != null)
		{
			for (int i = 0; i < RoomLightList.Length; ++i)
			{
				if (RoomLightList[i] != null)
				{
					RoomLightList[i].OnDayBreak();
				}
			}
		}
		MainScript.Main.CameraController.IsoCamera.OnDayBreak();
	}

	public void OnNightfall()
	{
		IsNight = true;
		if (RoomLightList != null)
		{
			for (int i = 0; i < RoomLightList.Length; ++i)
			{
				if (RoomLightList[i] != null)
				{
					RoomLightList[i].OnNightfall();
				}
			}
		}
		MainScript.Main.CameraController.IsoCamera.OnNightfall(MainScript.Main.JourneyData.Zone);
	}
}
