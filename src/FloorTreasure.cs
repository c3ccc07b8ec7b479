/*
 * A level pickup that shows one mesh from TreasureMesh by its id; when the player layer enters its
 * trigger it records the find, pushes the treasure-found screen behind a fade and destroys itself.
 */
using UnityEngine;

public class FloorTreasure : MonoBehaviour
{
	private int _tId;
	public GameObject[] TreasureMesh;

	public int TreasureId {
		get { return _tId; }
		set {
			_tId = value;
			RefreshMesh();
		}
	}

	public void Awake() {
		RefreshMesh();
		// Random.Range with int arguments excludes the upper bound, so ids fall in 0 to 17.
		_tId = Random.Range(0, 18);
	}

	public void RefreshMesh() {
		for (int i = 0; i < TreasureMesh.Length; i++) {
			TreasureMesh[i].SetActive(i == _tId);
		}
	}

	public void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == Layer.Player) {
			var state = new StateTreasureFound(MainScript.Main, MainScript.Main.Menus.ScreenTreasureFound);
			Debug.Log("Entering treasure state with treasure id" + TreasureId);
			state.TreasureToReveal = TreasureId;
			MainScript.Main.TreasureTracker.DiscoverTreasure(TreasureId);
			MainScript.Main.States.Push(new StateFadeOut(state));
			Destroy(gameObject);
		}
	}
}
