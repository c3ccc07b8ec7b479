using UnityEngine;

/// <summary>
/// The player's ship at the dock: where the player, workbench and crew are placed when landing,
/// the harbour ambience, and the gentle rocking of the hull.
/// </summary>
public class DockScript : MonoBehaviour
{
	public GameObject ShipMesh;
	public GameObject PosPlayerSpawn;
	public GameObject PosWorkbench;
	public GameObject[] CrewSpawnLocators;
	public GameObject[] CrewDismissLocators;
	public AudioSource Ambient;

	/// <summary>
	/// How far out from the embark room's edge the ship is moored.
	/// </summary>
	public float DistanceFromShore = 2f;

	/// <summary>
	/// Horizontal distance from the ship within which the player counts as being at the dock.
	/// </summary>
	public float DockAreaRadius = 12f;

	public float RockAngle = 3f;
	public float RockSpeed = 1f;

	public bool DoRock { get; set; }

	/// <summary>
	/// Whether the island map shows the dock; on the tutorial island it stays hidden until the
	/// guide has pointed it out.
	/// </summary>
	public bool RevealForTutorial { get; set; }

	private Quaternion _meshRotation;
	private float _rockTime;

	public void Awake()
	{
		_meshRotation = ShipMesh.transform.localRotation;
	}

	public void Start()
	{
		RevealForTutorial = !MainScript.Main.JourneyData.IsTutorial;
	}

	public bool IsPlayerInDockArea
	{
		get { return U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, transform.position) <= DockAreaRadius; }
	}

	public void Update()
	{
		if (!DoRock)
		{
			return;
		}
		_rockTime += Time.deltaTime * RockSpeed;
		ShipMesh.transform.localRotation = _meshRotation * Quaternion.AngleAxis(Mathf.Sin(_rockTime) * RockAngle, Vector3.forward);
	}
}
