using UnityEngine;

/// <summary>
/// The workbench set up beside the ship on landing. Using it opens the workbench menu; it also
/// drives the map table that takes the tablets.
/// </summary>
public class WorkbenchScript : MonoBehaviour, IPlayerTrigger
{
	public MapTableScript MapTable;
	public GameObject PersonBehindTheDesk;
	public GameObject BonusCrewLocator;

	/// <summary>
	/// The tutorial guide standing at the workbench, shown once the guide has walked there.
	/// </summary>
	public GameObject Fool;

	public MainScript Main { get; set; }

	/// <summary>
	/// Set when the zone's boss is beaten, which lets the player leave without a tablet.
	/// </summary>
	public bool ZoneComplete { get; set; }

	public void Start()
	{
		MapTable.Dock = MainScript.Main.Island.Ship;
	}

	public void Update()
	{
		MapTable.ManualUpdate();
	}

	public void ShowFool()
	{
		Fool.SetActive(true);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == MainScript.Main.PlayerObject)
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

	public string AcceptKey { get { return "WORKBENCH_TRIGGER"; } }
	public string TriangleKey { get { return string.Empty; } }
	public bool IsTriangleUsed { get { return false; } }
	public bool IsAcceptEnabled { get { return true; } }
	public bool IsActive { get { return true; } }
	public bool HasPriority { get { return false; } }
	public GameObject GameObject { get { return gameObject; } }
	public Vector3 TriggerPosition { get { return transform.position; } }

	public void OnUse()
	{
		MainScript.Main.States.Push(new StateMenuWB(MainScript.Main));
	}
}
