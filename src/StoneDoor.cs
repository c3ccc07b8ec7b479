/*
 * Registers with the map cache on start and marks itself revealed once the player is close enough.
 * While it is closed and the player stands in its trigger volume, it offers itself in the shared
 * trigger set. Using it with the key hands the door to the open-door state. OpenDoor then runs
 * only once: it drops the door from the trigger set, plays the open animation, disables every
 * child collider, notifies the parent room and calls DoorOpenShake.
 */
using UnityEngine;

/// <summary>
/// A locked stone door between two rooms. A player holding the key can use it, which plays the
/// open-door scene (StateOpenDoor) and then OpenDoor.
/// </summary>
public class StoneDoor : MonoBehaviour, IPlayerTrigger
{
	public GameObject KeyAttachLocator;
	public GameObject KeyAttachLocatorBack;

	public eLockType Lock;

	public bool IsOpen { get; private set; }
	public bool HasBeenOnScreen { get; set; }

	public void Start()
	{
		MainScript.Main.Island.MapCache.AddDoor(this);
	}

	public void Update()
	{
		// The check stops once it passes, so a door that has been seen stays revealed.
		if (!HasBeenOnScreen)
		{
			HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap(transform.position);
		}
	}

	/// <summary>
	/// Swings the door open, stops it blocking, and tells the room it belongs to.
	/// </summary>
	public void OpenDoor()
	{
		// A second call would replay the animation, notify the room again and shake again.
		if (IsOpen)
		{
			return;
		}
		IsOpen = true;
		MainScript.Main.TriggerSet.Remove(gameObject);

		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.Play(AnimatorParamIds.OpenId);
		}

		Collider[] colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; ++i)
		{
			// This includes trigger colliders, so the door stops blocking and can no longer add
			// itself to the trigger set.
			colliders[i].enabled = false;
		}

		IDoorListener room = GetComponentInParent<IDoorListener>();
		if (room != null)
		{
			room.OnOpened();
		}
		MainScript.Main.DoorOpenShake();
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only a closed door offers itself, but leaving the volume removes the door whether it is
		// open or not.
		if (!IsOpen && other.gameObject == MainScript.Main.PlayerObject)
		{
			MainScript.Main.TriggerSet.Add(this);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.gameObject == MainScript.Main.PlayerObject)
		{
			MainScript.Main.TriggerSet.Remove(gameObject);
		}
	}

	// IPlayerTrigger

	public string AcceptKey { get { return "OPEN_DOOR_TRIGGER"; } }
	public string TriangleKey { get { return string.Empty; } }
	public bool IsTriangleUsed { get { return false; } }
	public bool IsAcceptEnabled { get { return MainScript.Main.PlayerScript.HasKey; } }
	public bool IsActive { get { return !IsOpen; } }
	public bool HasPriority { get { return false; } }
	public GameObject GameObject { get { return gameObject; } }
	public Vector3 TriggerPosition { get { return transform.position; } }

	public void OnUse()
	{
		// The key and open state are checked again here, so the open scene never starts for an
		// open door or a player without the key.
		if (IsOpen || !MainScript.Main.PlayerScript.HasKey)
		{
			return;
		}
		// The door is stored before the state change so the open-door state knows which door it is
		// handling.
		MainScript.Main.PlayState.StateOpenDoor.DoorScript = this;
		MainScript.Main.PlayState.PlayerAction.Change(StateOpenDoor.Id);
	}
}
