using UnityEngine;

/// <summary>
/// A tablet to be carried to the map table. The player picks it up by using it (StateTabletCarry);
/// a crew member can be sent for it with the triangle button (BSCarryTablet).
/// </summary>
public class TabletScript : MonoBehaviour, IPlayerTrigger
{
	public static readonly int TabletMoveId = Animator.StringToHash("tablet_move");
	public static readonly int TabletPickUpId = Animator.StringToHash("tablet_pick_up");
	public static readonly int TabletPutDownId = Animator.StringToHash("tablet_put_down");

	/// <summary>
	/// Rate at which the tablet slides into the carrier's hands or falls to its drop point.
	/// </summary>
	public float SuckSpeed = 8f;

	/// <summary>
	/// How far in front of a carrier the tablet is set down or picked up from.
	/// </summary>
	public float PickUpDistance = 1.2f;

	/// <summary>
	/// True while the tablet still stands where it was placed; it leaves the stand when first
	/// carried.
	/// </summary>
	public bool OnStand = true;

	public bool HasBeenOnScreen { get; set; }
	public Vector3 DropTarget { get; set; }

	private eTabletCarryState _state = eTabletCarryState.Uncarried;
	private bool _triggerOn = true;
	private Animator _animator;

	public int AnimTabletMoveId { get { return TabletMoveId; } }
	public int AnimTabletPickUpId { get { return TabletPickUpId; } }
	public int AnimTabletPutDownId { get { return TabletPutDownId; } }

	public Animator Animator { get { return _animator; } }

	public eTabletCarryState State
	{
		get { return _state; }
		set
		{
			_state = value;
			if (_state == eTabletCarryState.Carried)
			{
				OnStand = false;
			}
		}
	}

	public void Awake()
	{
		_animator = GetComponentInChildren<Animator>();
	}

	public void Update()
	{
		if (!HasBeenOnScreen)
		{
			HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap(transform.position);
		}

		if (_state == eTabletCarryState.Falling)
		{
			transform.position = Vector3.Lerp(transform.position, DropTarget, Time.deltaTime * SuckSpeed);
			if ((transform.position - DropTarget).magnitude < 0.01f)
			{
				transform.position = DropTarget;
				_state = eTabletCarryState.Uncarried;
			}
		}
	}

	/// <summary>
	/// Spot in front of a carrier standing at position and facing forward.
	/// </summary>
	public Vector3 CalculatePickUpPos(Vector3 position, Vector3 forward)
	{
		return position + forward * PickUpDistance;
	}

	public void TurnOnTrigger()
	{
		_triggerOn = true;
	}

	public void TurnOffTrigger()
	{
		_triggerOn = false;
		MainScript.Main.TriggerSet.Remove(gameObject);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (_triggerOn && other.gameObject == MainScript.Main.PlayerObject)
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

	public string AcceptKey { get { return "TABLET_TRIGGER"; } }
	public string TriangleKey { get { return "TABLET_CREW_TRIGGER"; } }
	public bool IsTriangleUsed { get { return MainScript.Main.PlayerScript.BuffController.GetFreeCarrier() != null; } }
	public bool IsAcceptEnabled { get { return true; } }
	public bool IsActive { get { return _triggerOn && _state != eTabletCarryState.Carried && _state != eTabletCarryState.Deposit; } }
	public bool HasPriority { get { return false; } }
	public GameObject GameObject { get { return gameObject; } }
	public Vector3 TriggerPosition { get { return transform.position; } }

	public void OnUse()
	{
		MainScript.Main.PlayState.CarryState.Tablet = this;
		MainScript.Main.PlayState.PlayerAction.Change("carry");
	}
}
