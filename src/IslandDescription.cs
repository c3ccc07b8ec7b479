using UnityEngine;

/// <summary>
/// The tutorial island's settings, set in the scene: localisation keys of its tip messages, the
/// two rooms its key door joins, and its day/night and night-spawn switches.
/// </summary>
[System.Serializable]
public class IslandDescription
{
	public string[] WakeUpText;
	public string[] MacheteMessage;
	public string[] BushTipMessage;
	public string[] DoorMessage;
	public string[] LeaveFirstRoom;
	public string[] CritterKillMessage;
	public string[] FoolRepeatMessage;
	public string[] DockTalkOne;
	public string[] TabletPickUpMessage;
	public string[] FindItemMessage;
	public string[] OnHireMessage;
	/// <summary>
	/// Hire tip naming the touchpad, which opens the map on a PS4 pad.
	/// </summary>
	public string[] OnHireMessageTouch;
	/// <summary>
	/// Hire tip for every other controller, naming the map button.
	/// </summary>
	public string[] OnHireMessageMap;
	public string[] OpenMapMessage;
	public string[] CloseMapMessage;
	public string[] WorkbenchUseMessage;
	public string[] SailScreenMessage;

	/// <summary>
	/// When set, a key door is placed between RoomDoor1 and RoomDoor2 (axial coordinates).
	/// </summary>
	public bool SpawnDoor;
	public Vector2 RoomDoor1;
	public Vector2 RoomDoor2;

	public bool NightSpawnEnabled;
	public bool DayNightIsTurnoffBecauseTutorial;

	public string[] GetOnHireMessageTouchCrossPlatform()
	{
		IControlScheme scheme = MainScript.Main.Controller.Scheme;
		if (scheme is SchemePS4 || scheme is SchemePS4True)
		{
			return OnHireMessageTouch;
		}
		return OnHireMessageMap;
	}
}
