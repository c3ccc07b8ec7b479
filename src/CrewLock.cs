using UnityEngine;

/// <summary>
/// An obstacle only a crew member with the right trait can open: a buried lock or a chest
/// (Buff_OpenLock) or a missing bridge (Buff_Bridge). When the player comes near with such a crew
/// member, that member is sent to ApproachLocator to open it (BSBreakCrewLock).
/// </summary>
public class CrewLock : MonoBehaviour
{
	public eCrewLockType LockType;
	public GameObject ApproachLocator;
	public GameObject HammerSmokeOffset;

	/// <summary>
	/// Hidden when the lock opens (the lock itself, rubble, a chest lid).
	/// </summary>
	public GameObject[] HideOnOpen;

	/// <summary>
	/// Bridge pieces, switched on one after another once a bridge lock opens.
	/// </summary>
	public GameObject[] BridgePiecesList;
	public float SecsPerBridgePiece = 0.5f;

	public bool ShowOnMap = true;
	public bool HasBeenOnScreen { get; set; }
	public bool BeingOpened { get; set; }

	private bool _opened;
	private int _piecesShown;
	private float _pieceTimer;

	public void Start()
	{
		MainScript.Main.Island.MapCache.AddLock(this);
	}

	public void Update()
	{
		if (!HasBeenOnScreen)
		{
			HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap(transform.position);
		}

		if (_opened && LockType == eCrewLockType.Bridge && _piecesShown < BridgePiecesList.Length)
		{
			_pieceTimer -= Time.deltaTime;
			if (_pieceTimer <= 0f)
			{
				BridgePiecesList[_piecesShown].SetActive(true);
				_piecesShown++;
				_pieceTimer = SecsPerBridgePiece;
			}
		}
	}

	private eCrewTrait NeededTrait
	{
		get { return LockType == eCrewLockType.Bridge ? eCrewTrait.Buff_Bridge : eCrewTrait.Buff_OpenLock; }
	}

	public void OnTriggerEnter(Collider other)
	{
		if (_opened || BeingOpened || other.gameObject != MainScript.Main.PlayerObject)
		{
			return;
		}

		CrewStats crew = MainScript.Main.PlayerScript.BuffController.GetCrewWithTrait(NeededTrait);
		if (crew == null)
		{
			return;
		}

		Brain brain = crew.GetComponent<Brain>();
		brain.BreakCrewLock.CrewLock = this;
		brain.BreakCrewLock.ApproachTarget = ApproachLocator.transform.position;
		brain.Tracker.Status = eActorStatus.OpeningCrewLock;
	}

	/// <summary>
	/// Opens the lock once; later calls do nothing. A bridge then lays its pieces in Update.
	/// </summary>
	public void OpenLock()
	{
		if (_opened)
		{
			return;
		}
		_opened = true;
		BeingOpened = false;
		ShowOnMap = false;

		for (int i = 0; i < HideOnOpen.Length; ++i)
		{
			HideOnOpen[i].SetActive(false);
		}

		_piecesShown = 0;
		_pieceTimer = 0f;
		enabled = true;

		IDoorListener room = GetComponentInParent<IDoorListener>();
		if (room != null)
		{
			room.OnOpened();
		}
	}
}
